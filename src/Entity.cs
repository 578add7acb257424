/*
 * Moves a 2D character with raycasts rather than physics bodies. Every FixedUpdate passes
 * moveInput by reference into Move. Move asks Fall for the highest ground below, Top for a
 * ceiling, and Push and Forward for anything ahead, then shifts the transform, so fall speed built
 * up under gravity carries into the next step. Forward can shove other entities, and Fall can
 * carry this one on an entity beneath it; both read the toBeMoved each entity leaves after moving.
 * Hit lowers health under a cooldown and may call Die, while Set and Reset save and restore the
 * entity's state.
 */
using Alchemy;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Serializable UnityEvent subclasses, so the got-hit and died events can be wired in the
/// inspector; each passes the affected entity.
/// </summary>
[System.Serializable]
public class GotHitEvent : UnityEvent<Entity> { }
[System.Serializable]
public class DiedEvent : UnityEvent<Entity> { }


public class Entity : MonoBehaviour, IResetable
{
    /// <summary>
    /// Origins for the ground, forward, ceiling and push raycasts. With an empty array, Fall finds
    /// no ground, Top and Forward report clear, and Push reports nothing.
    /// </summary>
    [Header("Entity Assignables")]
    [SerializeField]
    Transform[] groundCheck;
    [SerializeField]
    Transform[] forwardCheck;
    [SerializeField]
    Transform[] topCheck;
    [SerializeField]
    Transform[] pushCheck;
    /// <summary>
    /// Captured from hitCooldown in Start; Hit reloads the cooldown from it and uses it as the
    /// blink length.
    /// </summary>
    protected float defaultHitCooldown;
    [SerializeField]
    LayerMask fallMask, forwardMask, upMask;
    public bool beingPushed;
    protected bool pushing;
    protected SpriteRenderer rend;
    /// <summary>
    /// Set by Move when horizontal motion must stop this step, which makes Forward refuse.
    /// </summary>
    bool blockForward;
    [Header("Events")]
    public UnityEvent hitTheGroundEvent;

    [Header("Debug")]
    public bool debug;
    protected bool quitting;
    [HideInInspector]
    protected bool cantJump;
    /// <summary>
    /// Counts consecutive idle Move steps; shoving or being carried resets it.
    /// </summary>
    int moveCount = 0;

    [Header("Entity Attributes")]
    public bool useGravity = true;
    public bool horizontalMovement = true;
    public bool airControl = true;
    public float gravity = -10;
    public float speed = 5;
    public int health = 1;
    public float hitCooldown = 1;
    public bool canPush = true;
    [HideInInspector]
    public Vector2 toBeMoved = Vector2.zero;
    [Header("Entity Constants")]
    [SerializeField]
    float terminalVelocity = 1;

    public Vector2 moveInput = Vector2.zero;

    public GotHitEvent gotHitEvent = new GotHitEvent();

    public DiedEvent diedEvent = new DiedEvent();

    [Header("Savable")]
    public bool _canReset = true;
    /// <summary>
    /// The setter discards its value, so only _canReset changes this.
    /// </summary>
    public bool canReset { get => _canReset; set { } }
    public bool saved { get; set; }

    /// <summary>
    /// Snapshot written by Set and restored by Reset.
    /// </summary>
    Vector2 defaultPos;
    int defaultHealth;
    bool defaultEnabled;
    bool defaultUseGravity;
    public Transform objTransform { get => transform; }



    /// <summary>
    /// Ignored while the cooldown runs (unless overridden) or once health is zero or below. Die
    /// runs before gotHitEvent fires. Example: health 3 and hitPoint 1 leaves 2 and blinks for
    /// defaultHitCooldown, while hitPoint 5 leaves -2, calls Die and skips the blink. Because
    /// hitCooldown keeps its inspector value after Start, early hits are ignored until FixedUpdate
    /// counts it down.
    /// </summary>
    public virtual void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false)
    {
        if ((hitCooldown > 0 && !overrideCooldown) || health <= 0)
        {
            return;
        }
        if (debug)
        {
            Debug.Log($"{name} is hit! {hitPoint}");
        }
        
        hitCooldown = defaultHitCooldown;
        health -= hitPoint;
        if(health <= 0)
        {
            Die();
        }
        if(gotHitEvent != null)
            gotHitEvent.Invoke(this);
        if (isActiveAndEnabled && health > 0)
        {
            StartCoroutine(BlinkCoroutine(defaultHitCooldown,0.1f));
        }
    }

    //Flashes back and forth on hit
    protected virtual IEnumerator BlinkCoroutine(float blinkTime, float deltaBlink = 0.1f)
    {
        // Toggles between white and clear every deltaBlink; blinkTime 1 with deltaBlink 0.1 gives
        // ten toggles, then it ends white.
        while(blinkTime > 0)
        {
            
            rend.color = rend.color == Color.white ? Color.clear : Color.white;
            blinkTime -= deltaBlink;
            yield return new WaitForSeconds(deltaBlink);
        }
        rend.color = Color.white;
    }

    /// <summary>
    /// When canReset is false, Set records the current state, but only if nothing was saved yet.
    /// </summary>
    public virtual void Die()
    {
        if (diedEvent != null)
        {
            diedEvent.Invoke(this);
        } 
        
        if (debug)
        {
            Debug.LogError($"{name} is dead...");
        }
        if (!canReset)
        {
            Set();
        }
    }

    /// <summary>
    /// Works in per-step units: the final shift is move times deltaTime times 50, which equals move
    /// at a 0.02 s fixed step.
    /// </summary>
    public void Move(ref Vector2 move)
    {
        blockForward = false;
        if (useGravity)
        {
            // newY falls back to 10 + terminalVelocity below the entity when nothing is hit, so
            // distToGround stays negative while ground lies below.
            float newY = Fall();
            float distToGround = newY - transform.position.y;

            // Landing: the ground is nearer than this step's fall, or within 0.05 of (or above)
            // the feet while not rising. Example: move.y -0.3 with ground 0.2 below gives -0.2 >
            // -0.3, so it lands and, with no ceiling, snaps onto the ground.
            if (distToGround < 0 && distToGround > move.y || (distToGround > -0.05f && move.y <= 0))
            {
                // Only a real downward speed counts, so standing still never fires the event.
                if (move.y < -0.01f && hitTheGroundEvent != null || move.y > 0 && distToGround > 0)
                {
                    hitTheGroundEvent.Invoke();
                }
                distToGround = 0;
                move.y = 0;
                if (Top())
                {
                   transform.position = new Vector3(transform.position.x, newY);
                }
            }
            else if ((distToGround < move.y) || (distToGround < -0.01f && move.y == 0))
            {
                // Free fall: with gravity -10 and a 0.02 s step, move.y drops 0.2 per step and
                // reaches the -1 cap of terminalVelocity 1 after about five steps.
                if(distToGround < 0 || Mathf.RoundToInt(distToGround) == Mathf.RoundToInt(10.0f + terminalVelocity))
                {
                    move.y += (move.y > -terminalVelocity) ? gravity * Time.deltaTime : 0;
                }
            }
            else if (distToGround == 0 && move.y < 0)
            {
                if(move.y < -0.01f &&  hitTheGroundEvent != null)
                {
                    hitTheGroundEvent.Invoke();
                }
                move.y = 0;
            }
            else if (distToGround > 0 && distToGround < 10 && move.y <= 0)
            {
                transform.position += new Vector3(0, distToGround);
                move = Vector2.zero;
                blockForward = true;
            }
        }
        else
        {
            //If it's not using gravity we are treating this entity like it wants a free vertical movement
            move.y *= speed;
        }
        // A ceiling cancels upward motion and marks the entity unable to jump.
        if (move.y > 0 && !Top())
        {
            cantJump = true;
            move.y = 0;
        }
        // Without airControl, any vertical motion locks horizontal motion.
        if (!horizontalMovement || (move.y != 0 && !airControl))
        {
            blockForward = true;
            move.x = 0;
        }
        if (horizontalMovement &&  move.x != 0)
        {
            // Push runs first and Forward may also set pushing, so it ends true if either sees
            // something. A false Forward result zeroes x.
            pushing = Push(move.x);
            move.x *= speed * (Forward(move * speed, this) ? 1 : 0);
        }
        else
        {
            pushing = false;
        }
        transform.position += new Vector3(move.x, move.y,0) * Time.deltaTime * 50;
        // A moving step is stored; idle steps count 0, 1, 2, and the third clears toBeMoved.
        if (move.x != 0 || move.y != 0)
        {
            toBeMoved = move;
        }else if(moveCount >= 2)
        {
            moveCount = 0;
            toBeMoved = Vector2.zero;
        }
        else
        {
            moveCount++;
        }

        if (toBeMoved.x == 0)
        {
            beingPushed = false;
        }
    }

    public virtual void Start()
    {
        // Hit and BlinkCoroutine depend on both values, so overriding Start must call base.Start.
        defaultHitCooldown = hitCooldown;
        Utils.SetComponent(out rend, transform);
    }
    public virtual void FixedUpdate()
    {
        Move(ref moveInput);

        if (hitCooldown > 0)
        {
            // Inside FixedUpdate, deltaTime is the fixed step, so the cooldown counts down in
            // seconds.
            hitCooldown -= Time.deltaTime;
        }
    }
    /// <summary>
    /// Answers whether this entity may move by dir, and turns it toward dir.x. ent is the pusher,
    /// so it is never pushed back. A blocking Entity that can itself move (checked recursively) is
    /// shoved by dir instead; enemies and buzzsaws never are.
    /// </summary>
    public bool Forward(Vector2 dir, Entity ent)
    {
        if (!horizontalMovement || (!airControl && dir.y != 0) || blockForward)
        {
            return false;
        }
        if (dir.x != 0)
        {
            transform.localScale = new Vector3(dir.x < 0 ? -1 : 1, 1, 1);
        }

        foreach (Transform check in forwardCheck)
        {
            if (debug)
            {
                Debug.DrawLine(check.position, check.position + transform.right * (dir.x < 0 ? -1 : 1) * 0.1f, Color.blue);
            }
            RaycastHit2D[] hits = Physics2D.RaycastAll(check.position, transform.right * (dir.x < 0 ? -1 : 1), 0.1f, forwardMask);
            foreach (RaycastHit2D ray in hits)
            {
                if (ray && ray.collider.gameObject != gameObject)
                {
                    pushing = true;


                    Entity other = ray.collider.GetComponent<Entity>();
                    if(canPush && other && other != this && other != ent && !(other is Enemy) && !(other is Buzzsaw) && other.Forward(dir, this))
                    {
                        if (this is Player)
                        {
                            other.beingPushed = true;
                        }
                        other.transform.Translate(dir);
                        other.toBeMoved = dir;
                        other.moveCount = 0;
                        moveCount = 0;
                        // One shove ends this check point's hits; the other points are still
                        // tested.
                        break;
                    }else if (ray.distance == 0)
                    {
                        // A hit at distance 0 overlaps the ray origin and blocks.
                        return false;
                    }
                    else if(ray.distance * 2 < Mathf.Abs(dir.x))
                    {
                        // Blocks when the gap is under half the step. The ray is 0.1 long, so with
                        // dir.x 0.25 any hit blocks, while with dir.x 0.1 a hit 0.06 away still
                        // allows the move.
                        return false;
                    }

                }
            }


        }
        return true;
    }
    /// <summary>
    /// Returns the highest non-self hit within 0.5 below any ground check. Standing without
    /// vertical input on a non-player Entity, it is carried by that entity's toBeMoved, and lifted
    /// to its top while it rises under a clear ceiling.
    /// </summary>
    public float Fall()
    {
        float y = -terminalVelocity - 10 + transform.position.y;
        bool hitEnt = false;
        foreach (Transform check in groundCheck)
        {
            if (debug)
            {
                Debug.DrawLine(check.position, check.position + Vector3.down * 0.5f, Color.blue);
            }
            bool topCheck = Top();
            RaycastHit2D[] hits = Physics2D.RaycastAll(check.position, Vector2.down, 0.5f, fallMask);
            foreach (RaycastHit2D ray in hits)
            {
                if (ray && ray.collider.gameObject != gameObject)
                {
                    Entity ent = ray.collider.GetComponent<Entity>();
                    // hitEnt limits carrying to one entity per call, even when several checks hit.
                    if (ent && moveInput.y == 0 && !hitEnt && !(ent is Player))
                    {
                        if (Forward(ent.toBeMoved, this))
                        {
                            transform.Translate(ent.toBeMoved);
                            toBeMoved = ent.toBeMoved;
                            moveCount = 0;
                        }
                        if (ent.moveInput.y > 0 && topCheck)
                        {
                            transform.position = new Vector3(transform.position.x, ray.collider.bounds.max.y);
                        }
                        hitEnt = true;
                    }
                    if (ray.point.y > y)
                    {
                        y = ray.point.y;
                    }
                }

            }
        }
        return y;
    }

    /// <summary>
    /// Any hit also sets cantJump.
    /// </summary>
    public bool Top()
    {
        foreach (Transform check in topCheck)
        {
            if (debug)
            {
                Debug.DrawLine(check.position, check.position + Vector3.up * 0.1f, Color.blue);
            }
            RaycastHit2D ray = Physics2D.Raycast(check.position, Vector2.up, 0.01f, upMask);
            if (ray)
            {
                cantJump = true;
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Only detects things within 0.3 along dir; it moves nothing.
    /// </summary>
    public bool Push(float dir)
    {
        bool _pushing = false;
        foreach (Transform check in pushCheck)
        {
            if (debug)
            {
                Debug.DrawLine(check.position, check.position + transform.right * 0.3f * dir, Color.green);
            }
            RaycastHit2D[] hits = Physics2D.RaycastAll(check.position, transform.right * dir, 0.3f, forwardMask);
            foreach (RaycastHit2D ray in hits)
            {
                if (ray && ray.collider.gameObject != gameObject)
                {
                    _pushing = true; break;
                }
            }
        }
        return _pushing;
    }

    /// <summary>
    /// Without a snapshot it takes one instead of restoring.
    /// </summary>
    public virtual void Reset()
    {
        if (!saved)
        {
            Set();
            return;
        }
        transform.position = defaultPos;
        health = defaultHealth;
        useGravity = defaultUseGravity;
        gameObject.SetActive(defaultEnabled);
    }

    /// <summary>
    /// While saved is true, later calls keep the first snapshot.
    /// </summary>
    public virtual void Set()
    {
        if (saved)
        {
            return;
        }
        saved = true;
        defaultPos = transform.position;
        defaultHealth = health;
        defaultUseGravity = useGravity;
        defaultEnabled = gameObject.activeSelf;
    }

    private void OnApplicationQuit()
    {
        quitting = true;
    }
}
