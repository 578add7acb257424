/*
 * Enemy that patrols until it sees the player straight ahead, then spits from range on a timer or
 * attacks up close through the controller. Each frame Update acts on the distance PlayerInSight
 * returns, and it keeps a move sound playing only while walking horizontally.
 */
using UnityEngine;

public class Ooze : Enemy
{
    [SerializeField, Space(10), Header("Ooze")]
    LayerMask mask;
    [SerializeField]
    Transform playerCheck;
    [SerializeField]
    float sight = 5, spitInterval = 2;
    [SerializeField]
    AudioSource moveSource;
    [SerializeField,]
    AudioClip moveSound;
    float defaultSpitInterval;
    [SerializeField]
    Gun gun;

    public override void Start()
    {
        base.Start();
        defaultSpitInterval = spitInterval; 
    }


    /// <summary>
    /// Casts from playerCheck raised 0.2 along the facing side and returns the distance, or -1.
    /// Only the first mask hit counts, so anything in between hides the player.
    /// </summary>
    float PlayerInSight()
    {
        if (debug)
        {
            Debug.DrawRay(transform.position + Vector3.up / 5, 
                transform.right  * transform.localScale.x);
        }
        RaycastHit2D ray = Physics2D.Raycast(playerCheck.position + Vector3.up / 5,
            transform.right * transform.localScale.x, sight, mask);
        if(ray && ray.transform.GetComponent<Player>())
        {
            return ray.distance;
        }
        return -1;
    }

    void Spit()
    {
        gun.Shoot((int)transform.localScale.x);
    }

    public override void Reset()
    {
        base.Reset();
        // Re-enables the component after restoring the saved state.
        enabled = true;
    }

    protected override void Update()
    {
        float dist = PlayerInSight();
        if(spitInterval > 0)
        {
            spitInterval -= Time.deltaTime;
        }
        // Within 0.2 (distance 0 included) it attacks every frame. Beyond that it spits once the
        // timer ends, so defaultSpitInterval 2 allows one spit per 2 s; otherwise no speed is
        // passed to the controller that frame.
        if (dist < 0)
        {
            base.Update();
            controller.SetSpeed(moveInput);
        }
        else if (dist > 0.2f && spitInterval <= 0)
        {
            spitInterval = defaultSpitInterval;
            controller.Shoot();
        }else if (dist <= 0.2f)
        {
            controller.Hit();
        }
        if (debug && Input.GetKeyDown(KeyCode.S))
        {
            controller.Shoot();
        }
        if(moveInput.x != 0 && moveInput.y == 0 && !moveSource.isPlaying)
        {
            moveSource.PlayOneShot(moveSound);
        }else if((moveInput.x == 0 || moveInput.y != 0) && moveSource.isPlaying)
        {
            moveSource.Stop();
        }
    }
}
