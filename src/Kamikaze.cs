/*
 * An entity that runs along x toward its target and explodes once it is within
 * explosionkDistanceThreshold horizontally, spawning the explosion prefab and destroying itself.
 * Start is overridden to do nothing, so the base Start does not run.
 */
using UnityEngine;

public class Kamikaze : Entity
{
    [Header("Props")]
    public bool canJump;
    public Transform target;
    public GameObject explosion;
    public int maxHealth = 1;
    public int hitPoint = 1;
    public float dieTime = 1;
    public float explosionkDistanceThreshold = 0.2f;

    public override void Start()
    {
        
    }

    private void Explode()
    {
        Instantiate(explosion, transform.position, transform.rotation);
        Destroy(gameObject);
    }

    void Update()
    {
        // The x input becomes -1, 0 or 1. A gap under 0.01 counts as 0, and otherwise only the
        // sign is kept, so a target 3 units left gives -1.
        moveInput.x = target.position.x - transform.position.x;

        moveInput.x *= Mathf.Abs(moveInput.x) < 0.01f ? 0 : 1;

        if(moveInput.x != 0)
        {
            moveInput.x = (moveInput.x < 0.01f) ? -1 : 1;
        }

        if(Mathf.Abs(target.transform.position.x - transform.position.x) < explosionkDistanceThreshold)
            Explode();
    }
}
