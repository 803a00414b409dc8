/*
 * Marks this object's position in the editor with a small blue sphere.
 */
using UnityEngine;

public class GizmosFlag : MonoBehaviour {

	// Gizmos
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere (this.transform.position, 0.2f);
	}
}
