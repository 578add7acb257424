using UnityEngine;

/// <summary>
/// A point on an IFollower's path. An IFollower whose collider enters this trigger is told it
/// reached it; waitTime is how many seconds it stays.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public float waitTime;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        IFollower follower = collision.GetComponent<IFollower>();
        if (follower != null)
            follower.WaypointReached(this);
    }
}
