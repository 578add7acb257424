/*
 * Moves an Entity around a looped list of waypoints by setting moveInput each frame to a per-axis
 * -1, 0 or 1 toward the current waypoint. When a listed waypoint reports arrival, movement pauses
 * and the next waypoint is chosen. Movement resumes after the reached waypoint's waitTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Platform : Entity, IFollower {
    #region Variables
    #region Private Vars
    [Space(10f), Header("IFollower")]
    [SerializeField] private List<Waypoint> _waypoints = new List<Waypoint>();
    [SerializeField] private bool _canMove = true;
    private Waypoint _currentWaypoint;
    #endregion
    #endregion
    #region Properties
    /// <summary>
    /// Falls back to the first waypoint when none is set. On an empty list it stays null, and
    /// Update then zeroes moveInput while health is above zero.
    /// </summary>
    public Waypoint currentWaypoint {
        get {
            if (!_currentWaypoint && waypoints.Count > 0) {
                _currentWaypoint = waypoints[0];
            }

            return _currentWaypoint;
        }

        set {
            _currentWaypoint = value;
        }
    }

    public List<Waypoint> waypoints {
        get {
            return _waypoints;
        }

        set {
            _waypoints = value;
        }
    }

    public bool canMove {
        get {
            return _canMove;
        }

        set {
            _canMove = value;
        }
    }
    #endregion
    #region Functions
    public override void Reset() {
        base.Reset();
        canMove = true;
        enabled = true;
    }

    #region IFollower
    public void WaypointReached(Waypoint wp) {
        if (waypoints.Contains(wp)) {
            canMove = false;

            if (waypoints.Count > 0) {
                StartCoroutine(NextWaypointCoroutine(wp));
            }
        }
    }

    private IEnumerator NextWaypointCoroutine(Waypoint wp) {
        // With 3 waypoints, arriving at index 2 gives 3, which wraps to the first.
        int currentWpIndex = waypoints.IndexOf(wp) + 1;
        currentWaypoint = currentWpIndex < waypoints.Count ? waypoints[currentWpIndex] : waypoints[0];

        yield return new WaitForSeconds(wp.waitTime);
        canMove = true;
    }
    #endregion

    private void Update() {
        if (canMove && currentWaypoint) {
            moveInput = (currentWaypoint.transform.position - transform.position).normalized;

            // Components under 0.01 become 0 and the rest snap to ±1, so a direction of (0.995,
            // 0.0998) moves as (1, 1).
            moveInput.x *= Mathf.Abs(moveInput.x) < 0.01f ? 0 : 1;
            moveInput.y *= Mathf.Abs(moveInput.y) < 0.01f ? 0 : 1;

            if (moveInput.x != 0) {
                moveInput.x = moveInput.x < 0.01f ? -1 : 1;
            }

            if (moveInput.y != 0) {
                moveInput.y = moveInput.y < 0.01f ? -1 : 1;
            }
        } else if (health > 0) {
            moveInput = Vector2.zero;
        }
    }
    #endregion
}
