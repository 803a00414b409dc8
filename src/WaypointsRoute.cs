using UnityEngine;

/// <summary>
/// A ghost's patrol route: the waypoints in order and how long it waits at each.
/// </summary>
public class WaypointsRoute : MonoBehaviour
{
    public Transform[] waypoints;
    public float timeToWait = 3f;
}
