/*
 * Rigidbody2D projectile: Init points it along its launch velocity, FixedUpdate adds gravity each
 * physics step, and the first collision ends it. On that collision it damages an Entity if canHit
 * is set, spawns the optional destroy effect at the contact point facing along the contact normal,
 * and destroys itself.
 */
using UnityEngine;
using Alchemy;

[RequireComponent(typeof(Rigidbody2D))]
public class Bullet : MonoBehaviour
{
    [Header("Assignables")]
    [SerializeField]
    private GameObject destroyEffect;
    [SerializeField]
    private bool canHit;

    [Header("Attributes")]
    public int       hitPoint = 1;
    [SerializeField] private float terminalVelocity = -0.5f;
    [SerializeField] private float gravity = -0.3f;

    private Rigidbody2D rigid;

    private bool destroyed;

    public void Init(Vector2 speed, int _hitPoint = 1, float _gravity = -0.3f)
    {
        Utils.SetComponent(out rigid, transform, false);
        transform.right = speed;
        rigid.velocity  = speed;
        gravity         = _gravity;
        hitPoint        = _hitPoint;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (destroyed)
            return;

        // Set before any other work so a second contact, reported before the deferred Destroy
        // takes effect, is ignored.
        destroyed = true;

        if (canHit)
        {
            var entity = collision.gameObject.GetComponent<Entity>();

            if (entity)
                entity.Hit(transform.position, hitPoint);
        }

        if (destroyEffect)
        {
            var explosion = Instantiate(destroyEffect, collision.contacts[0].point, Quaternion.identity).GetComponent<Explosion>();
            explosion.transform.up = collision.contacts[0].normal;
            explosion.hitPonint = hitPoint;
        }

        Destroy(gameObject);
    }

    private void FixedUpdate()
    {
        // With the default gravity -0.3 and terminalVelocity -0.5, velocity.y goes 0 → -0.3 → -0.6
        // and then stops changing, because -0.6 is below the limit.
        rigid.velocity += new Vector2(0, rigid.velocity.y >= terminalVelocity ? gravity : 0);
    }
}
