/*
 * Contract for an object that travels a waypoint list, can be halted, and is notified on each
 * arrival.
 */
using System.Collections.Generic;

using UnityEngine;

public interface IFollower
{
    List<Waypoint> waypoints { get; set; }
    Waypoint currentWaypoint { get; set; }
    bool canMove { get; set; }

    void WaypointReached(Waypoint wp);
}
