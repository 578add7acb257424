/*
 * Enemy that patrols waypoints and sprints at the player once it sees it ahead. Colliding with
 * anything, or finding anything on its mask just ahead, makes it explode. Update picks speed and
 * direction, then, while alive, hands moveInput to the controller and checks for a trigger. Die
 * spawns the explosion once, and Reset re-arms it.
 */
using UnityEngine;

public class Rat : Enemy
{
    [SerializeField, Space(10), Header("Rat")]
    LayerMask mask;
    [SerializeField]
    Transform playerCheck;
    [SerializeField]
    float sight = 5,sprintSpeed = 0.25f;
    float defaultSpeed;
    bool seeingPlayer;
    [SerializeField]
    bool defaultMove;
    [SerializeField]
    GameObject explosion;
    [SerializeField]
    AudioSource scratchSource;
    [SerializeField]
    AudioClip moveSound;


    [SerializeField]
    float triggerDistance = 0.1f;
    bool exploded;

    public override void Start()
    {
        base.Start();
        defaultSpeed = speed;
        if (defaultMove)
        {
            // Rats with defaultMove turn toward the player at start and then only run that way.
            transform.localScale = new Vector3((player.transform.position.x - transform.position.x) < 0 ? -1 : 1,1,1);
        }
    }

    /// <summary>
    /// Replaces Enemy's trigger-stay handler with an empty one.
    /// </summary>
    protected override void OnTriggerStay2D(Collider2D collision)
    {

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (debug)
        {
            Debug.Log(collision.gameObject.name);
        }
        // Any collision detonates the rat.
        Die();
    }

    public override void Die()
    {
        // The first call explodes and dies whatever health the hit left; repeat calls do nothing,
        // so only one explosion spawns even if several collisions arrive.
        if (!exploded)
        {
            exploded = true;
            if (explosion)
            {
                Instantiate(explosion, transform.position, Quaternion.identity);
            }
            base.Die();
        }
    }

    bool PlayerInSight()
    {
        RaycastHit2D ray = Physics2D.Raycast(playerCheck.position + Vector3.up / 5,
            transform.right * transform.localScale.x, sight,mask);
        if (ray && ray.transform.GetComponent<Player>())
        {
            return true;
        }
        return false;
    }

    void CheckForTrigger()
    {
        if (debug)
        {
            Debug.DrawLine(playerCheck.position, playerCheck.position + transform.right * transform.localScale.x * triggerDistance, Color.red);
        }
        RaycastHit2D ray = Physics2D.Raycast(playerCheck.position,
    transform.right * transform.localScale.x, triggerDistance,mask);
        // Anything on the mask within triggerDistance ahead detonates the rat; only a Player also
        // takes a hit.
        if (ray)
        {
            Player player = ray.collider.GetComponent<Player>();
            if (player)
            {
                player.Hit(transform.position);
            }
            Die();
        }
        
    }


    /// <summary>
    /// Heads for currentWaypoint: x snaps to -1 or 1, or 0 when the heading is nearly vertical,
    /// while y keeps its normalized value. Example: an offset of (3, 4) normalizes to (0.6, 0.8),
    /// so x becomes 1. Once dead, moveInput is left alone.
    /// </summary>
    void RatMove()
    {
        if (canMove && currentWaypoint != null && health > 0)
        {
            moveInput = (currentWaypoint.transform.position - transform.position).normalized;
            moveInput.x *= Mathf.Abs(moveInput.x) < 0.01f ? 0 : 1;
            if (moveInput.x != 0)
            {
                moveInput.x = moveInput.x < 0.01f ? -1 : 1;
            }
        }
        else if (health > 0)
        {
            moveInput.x = 0;
        }

    }

    public override void Reset()
    {
        base.Reset();
        enabled = true;
        // Clearing exploded lets the rat explode again after a reset.
        exploded = false;
    }

    protected override void Update()
    {
        if (!defaultMove)
        {
            if (!PlayerInSight())
            {
                seeingPlayer = false;
                speed = defaultSpeed;
                RatMove();
            }
            else
            {
                // seeingPlayer limits the alert sound to the first frame of each sighting.
                if (!seeingPlayer)
                {
                    seeingPlayer = true;
                    controller.PlayShotSound();
                }
                // In sight, it runs the facing way at sprintSpeed; out of sight, it walks at the
                // speed recorded in Start.
                speed = sprintSpeed;
                moveInput.x = transform.localScale.x;
            }
        }
        else
        {
            moveInput.x = transform.localScale.x;
        }
        if (health > 0)
        {
            controller.SetSpeed(moveInput);
            CheckForTrigger();
        }


        if(moveInput.x != 0 && moveInput.y == 0 && !scratchSource.isPlaying)
        {
            scratchSource.PlayOneShot(moveSound);
        }
        else if ((moveInput.x == 0 || moveInput.y != 0) && scratchSource.isPlaying)
        {
            scratchSource.Stop();
        }


    }
}
