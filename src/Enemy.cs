/*
 * Base enemy that follows IFollower waypoints, damages Entities touching its trigger while alive,
 * and can face the player when it has no waypoint. On arrival the next waypoint, wrapping to the
 * first, becomes current and movement pauses for that waypoint's waitTime. Die stops movement,
 * plays the death animation and runs the base death after dieTime.
 */
using System.Collections;
using System.Collections.Generic;
using Alchemy;
using UnityEngine;

[RequireComponent(typeof(AnimationController))]
public class Enemy : Entity, IFollower
{
    public bool lookAtPlayer;
    protected Player player;
    private   AnimationController _controller;

    [Space(10)][Header("Enemy")]
    public int maxHealth = 1;
    public int hitPoint  = 1;
    public  float   dieTime = 1;

    [Space(10)][Header("IFollower")]
    [SerializeField]
    private List<Waypoint> _waypoints = new List<Waypoint>();
    [SerializeField]
    private bool _canMove = true;
    private Waypoint _currentWaypoint;

    #region Getters/Setters
    /// <summary>
    /// Fetched on first access and cached, so it works before Start has run.
    /// </summary>
    protected AnimationController controller
    {
        get
        {
            if (!_controller)
                Utils.SetComponent(out _controller, transform, false);

            return _controller;
        }
    }
    #endregion


    public virtual void Awake() { }

    public override void Start()
    {
        base.Start();
        health = maxHealth;
        Utils.SetObject(out player);
    }

    public override void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false)
    {
        base.Hit(hitterPos, hitPoint, hitter, overrideCooldown);
        controller.PlayHitSound(1, 1);
    }

    protected virtual void OnTriggerStay2D(Collider2D collision)
    {
        // Dead enemies deal no contact damage while their body lingers for dieTime.
        if (health <= 0)
            return;

        var entity = collision.GetComponent<Entity>();

        if (entity)
            entity.Hit(transform.position, hitPoint);
    }

    public override void Reset()
    {
        base.Reset();
        if (waypoints.Count > 0)
            currentWaypoint = waypoints[0];

        if (rend)
            rend.color = Color.white;

        canMove = true;
    }

    public override void Die()
    {
        // Does not call base.Die yet; RemoveTimer does that after the delay.
        health = 0;
        controller.Die();
        canMove = false;
        StartCoroutine(RemoveTimer(dieTime));
    }

    protected IEnumerator RemoveTimer(float timer)
    {
        yield return new WaitForSeconds(timer);
        // Inside this iterator base.Die binds to Entity.Die, even when a subclass such as Bat
        // overrides Die.
        gameObject.SetActive(false);
        base.Die();
    }

    #region IFollower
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
    /// Stops enemy and starts next waypoint coroutine with wait time if waypoint is in waypoints list.
    /// </summary>
    /// <param name="wp">Waypoint to compare to</param>
    public void WaypointReached(Waypoint wp)
    {
        if (waypoints.Contains(wp))
        {
            canMove = false;
            if (waypoints.Count > 0)
            {
                // With three waypoints, reaching index 1 makes index 2 current, and reaching index
                // 2 wraps to index 0.
                var currentWpIndex = waypoints.IndexOf(wp) + 1;
                currentWaypoint = currentWpIndex < waypoints.Count ? waypoints[currentWpIndex] : waypoints[0];
                StartCoroutine(NextWaypointCoroutine(wp));
            }
        }
    }
    
    /// <summary>
    /// Waits for waypoint wait time and reactivates agent.
    /// </summary>
    /// <param name="wp">Waypoint to wait for</param>
    private IEnumerator NextWaypointCoroutine(Waypoint wp)
    {
        if (debug)
            Debug.Log(name + " reached waypoint. Waiting " + wp.waitTime + " seconds...");
        // canMove stays false for waitTime seconds; the next waypoint is already current, so
        // Update resumes toward it.
        yield return new WaitForSeconds(wp.waitTime);
        canMove = true;
        if (debug)
            Debug.Log("Waiting is over.");
    }
    #endregion


    protected virtual void Update()
    {
        // Components under 0.01 in magnitude are zeroed, then each remaining one becomes -1 or 1
        // by sign. For example, (0.6, 0.8) gives (1, 1) and (0.005, -1) gives (0, -1).
        if (canMove && currentWaypoint && health > 0)
        {
            //normalize input if not 0
            moveInput = (currentWaypoint.transform.position - transform.position).normalized;

            //make input 1 if axis - remove leftovers
            moveInput.x *= Mathf.Abs(moveInput.x) < 0.01f ? 0 : 1;
            moveInput.y *= Mathf.Abs(moveInput.y) < 0.01f ? 0 : 1;

            //if axis is 0 we should NOT switch to 1

            if (moveInput.x != 0)
                moveInput.x = moveInput.x < 0.01f ? -1 : 1;
            if (moveInput.y != 0)
                moveInput.y = moveInput.y < 0.01f ? -1 : 1;
        }
        else if (lookAtPlayer && !currentWaypoint)
        {
            // Scale x 1 when the player is to the right, otherwise -1; applies only to enemies
            // with no waypoint.
            transform.localScale = new Vector3((transform.position.x - player.transform.position.x < 0 ? 1 : -1), 1, 1);
        }
        else
        {
            if (health > 0)
            {
                // Only horizontal input is cleared, so vertical input keeps its last patrol value.
                moveInput.x = 0;
            }
        }
    }
}
