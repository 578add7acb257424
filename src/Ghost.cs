/*
 * Enemy that patrols waypoints until a raycast finds the player within sight. It then faces the
 * player and calls controller.Shoot at most once per shootInterval. ShootNow fires the gun toward
 * a point half a unit above the player. With no waypoint it flies straight at the player. Only
 * Explosion hits reach the base Hit.
 */
using UnityEngine;

public class Ghost : Enemy
{
    [Header("Ghost")]
    [SerializeField]
    private float sight = 5;
    [SerializeField]
    private float shootInterval = 2;
    [SerializeField]
    private LayerMask mask;
    [SerializeField]
    private Gun gun;
    private float defaultShootInterval;

    /// <summary>
    /// A squared distance of 0.05, about 0.22 units, inside which the chase input is zero.
    /// </summary>
    private float minDistSqrd = 0.05f;

    public override void Start()
    {
        base.Start();
        defaultShootInterval = shootInterval;
    }

    public override void Reset()
    {
        base.Reset();
        enabled = true;
    }

    private float PlayerInSight()
    {
        if (debug)
            Debug.DrawRay(transform.position + (Vector3.up / 5), transform.right * transform.localScale.x);

        // Aims half a unit above the player. It counts only if the first mask collider hit is the
        // Player, so other colliders in the mask block sight.
        var ray = Physics2D.Raycast(transform.position, player.transform.position - transform.position + (Vector3.up / 2), sight, mask);

        if (ray && ray.transform.GetComponent<Player>())
            return ray.distance;

        return -1;
    }

    protected override void Update()
    {
        if (shootInterval > 0)
            shootInterval -= Time.deltaTime;

        // While the player is in sight the patrol Update is skipped, so moveInput keeps its last
        // patrol value.
        if (currentWaypoint)
        {
            if (PlayerInSight() > 0)
            {
                transform.localScale = new Vector3((transform.position.x < player.transform.position.x ? 1 : -1), 1, 1);

                if (shootInterval <= 0)
                {
                    shootInterval = defaultShootInterval;

                    controller.Shoot();
                }
            }
            else
                base.Update();
        }
        else if (canMove && player && health > 0)
        { moveInput = (player.transform.position - transform.position).normalized * (Vector3.SqrMagnitude(player.transform.position - transform.position) > minDistSqrd ? 1 : 0); }
        else if (health <= 0)
            moveInput = Vector2.zero;
    }

    private void ShootNow()
    {
        if (!gun)
        {
            Debug.LogError(name + " cannot shoot because gun is not set!");
            return;
        }

        controller.PlayShotSound();

        gun.Shoot((player.transform.position - transform.position + (Vector3.up / 2)).normalized);
    }

    public override void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false)
    {
        if (hitter && hitter is Explosion)
            base.Hit(hitterPos, hitPoint, hitter, overrideCooldown);
    }
}
