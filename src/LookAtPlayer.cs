/*
 * Turns the object toward the main camera each physics step; LookAt already faces it there, so the
 * Slerp then starts from that facing.
 */
using UnityEngine;

public class LookAtPlayer : MonoBehaviour
{
    private void FixedUpdate()
    {
        transform.LookAt(Camera.main.transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Camera.main.transform.position - transform.position), 10 * Time.deltaTime);
    }
}
