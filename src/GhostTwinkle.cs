/*
 * Flickers a ghost object while the player is farther than twinkleDistance from the EnemyAI on
 * this object. It alternates twinkling and steady phases of random length, 2 to 5 seconds by
 * default, and while twinkling toggles visibility every 0.5 to 1 second.
 */
using UnityEngine;

public class GhostTwinkle : MonoBehaviour {

	public GameObject ghost;
	public bool isTwinkle;
	public bool isHide;
	public float twinkleFrequency;
	public float frequency;
	public bool canTwinkle = true;
	public float twinkleDistance = 5f;

	public float maxTwinkleFrequency = 5f;
	public float minTwinkleFrequency = 2f;
	public float maxFrequency = 1f;
	public float minFrequency = 0.5f;

	float twinkleLastTime;
	float lastTime;
	EnemyAI enemyAi;

	private void Start () {
		enemyAi = GetComponent<EnemyAI> ();
	}
	
	// Update is called once per frame
	private void Update () {

		// Near the player the ghost always stays visible.
		if (enemyAi.playerActualDistance < twinkleDistance) {
			canTwinkle = false;
		} else {
			canTwinkle = true;
		}

		if (canTwinkle) {
			if (twinkleLastTime + twinkleFrequency <= Time.time) {
				twinkleLastTime = Time.time;
				twinkleFrequency = Random.Range (minTwinkleFrequency, maxTwinkleFrequency);
				isTwinkle = !isTwinkle;
				lastTime = Time.time;
			}

			if (isTwinkle) {
				if (lastTime + frequency <= Time.time) {
					lastTime = Time.time;
					frequency = Random.Range (minFrequency, maxFrequency);
					isHide = !isHide;
				}

				if (isHide) {
					ghost.SetActive (false);
				} else {
					ghost.SetActive (true);
				}
			} else {
				ghost.SetActive (true);
			}
		} else {
			ghost.SetActive (true);
		}
	}
}
