using Alchemy;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Buzzsaw : Entity, IFollower
{
    [Space(10)][Header("IFollower")]
    [SerializeField]
    private List<Waypoint> _waypoints = new List<Waypoint>();
    
    public bool _canMove;
    private Waypoint _currentWaypoint;

    #region IFollower
    /// <summary>
    /// Falls back to the first waypoint when none is set. This is null when the list is empty.
    /// </summary>
    public Waypoint currentWaypoint
    {
        get
        {
            if (!_currentWaypoint && waypoints.Count > 0)
                _currentWaypoint = waypoints[0];

            return _currentWaypoint;
        }
        set => _currentWaypoint = value;
    }
    public List<Waypoint> waypoints { get => _waypoints; set => _waypoints = value; }
    public bool canMove { get => _canMove; set => _canMove = value; }

    /// <summary>
    /// Stops buzzsaw and starts next waypoint coroutine with wait time if waypoint is in waypoints list.
    /// </summary>
    /// <param name="wp">Waypoint to compare to</param>
    public void WaypointReached(Waypoint wp)
    {
        // Waypoints outside this list are ignored.
        if (waypoints.Contains(wp))
        {
            canMove = false;
            // With only one waypoint the buzzsaw stops there and stays stopped until Reset.
            if (waypoints.Count > 1)
                StartCoroutine(NextWaypointCoroutine(wp));
        }
    }
    
    /// <summary>
    /// Waits for waypoint wait time and reactivates buzzsaw.
    /// </summary>
    /// <param name="wp">Waypoint to wait for</param>
    private IEnumerator NextWaypointCoroutine(Waypoint wp)
    {
        // The target moves on before the wait starts, and wraps to 0 after the last one. With 3
        // waypoints, reaching index 2 targets index 0.
        var currentWpIndex = waypoints.IndexOf(wp) + 1;
        currentWaypoint = currentWpIndex < waypoints.Count ? waypoints[currentWpIndex] : waypoints[0];
        yield return new WaitForSeconds(wp.waitTime);
        canMove = true;
    }
    #endregion

    /// <summary>
    /// This empty override keeps the base Start from running.
    /// </summary>
    public override void Start() { }

    /// <summary>
    /// Buzzsaws take no damage.
    /// </summary>
    public override void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false)
    {
        //do nothing
    }

    public override void Reset()
    {
        base.Reset();
        canMove = true;
    }

    private void Update()
    {
        if (canMove && currentWaypoint)
        {
            //normalize input if not 0
            moveInput = (currentWaypoint.transform.position - transform.position).normalized;

            //make input 1 if axis - remove leftovers
            moveInput.x *= Mathf.Abs(moveInput.x) < 0.01f ? 0 : 1;
            moveInput.y *= Mathf.Abs(moveInput.y) < 0.01f ? 0 : 1;

            //if axis is 0 we should NOT switch to 1

            if (moveInput.x != 0)
                moveInput.x = moveInput.x < 0.01f ? -1 : 1;
            // Each axis is snapped to -1, 0 or 1, so movement is 8-directional at full input.
            // (0.6, -0.8) becomes (1, -1), and (0.005, 1) becomes (0, 1).
            if (moveInput.y != 0)
                moveInput.y = moveInput.y < 0.01f ? -1 : 1;

            if (debug) Debug.DrawLine(transform.position, transform.position + new Vector3(moveInput.x, moveInput.y));
        }
        else
        {
            // A dead buzzsaw keeps its last input.
            if (health > 0)
            {
                moveInput = Vector2.zero;
            }
        }
    }
}
