/*
 * Pushable, breakable crate. Hits below damageTreshold are ignored, and so are hazard hits when
 * affectedByHazards is off. On death it plays the break sound from a detached audio source and
 * hides the crate after destroyTime. Update keeps the drag sound going while the crate is pushed.
 */
using Alchemy;
using System.Collections;
using UnityEngine;

public class Crate : Entity
{
    [Space(10)][Header("Crate")]
    public      int         damageTreshold = 2;
    [SerializeField]
    private     bool        affectedByHazards;
    [SerializeField]
    private     float       destroyTime = 1f;

    private     AudioSource source;
    [SerializeField]
    private     AudioSource dieSource;
    [SerializeField]
    private     AudioClip   dragSound;
    [SerializeField]
    private     AudioClip   breakSound;
    [SerializeField]
    private     AudioClip   hitTheGroundSound;

    private     AnimationController controller;

    public override void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false)
    {
        // With the default threshold 2, a 1-point hit is dropped and a 2-point hit reaches the
        // base Hit.
        if (hitPoint < damageTreshold || (!affectedByHazards && hitter is Hazard))
            return;
        else
            base.Hit(hitterPos, hitPoint);
    }
    
    public override void Reset()
    {
        base.Reset();
        enabled = true;
    }

    public override void Start()
    {
        base.Start();
        Utils.SetComponent(out controller, transform, false);
        Utils.SetComponent(out source, transform, false);
        hitTheGroundEvent.AddListener(HitTheGround);
    }

    private void HitTheGround()
    {
        dieSource.PlayOneShot(hitTheGroundSound);
    }

    public override void Die()
    {
        base.Die();
        controller.Die();
        // Detached so the break sound keeps playing after DestroyCrate deactivates the crate; it
        // is reattached after the clip's length.
        dieSource.transform.SetParent(null);
        dieSource.PlayOneShot(breakSound);
        Invoker.Instance.RegisterForCallback(breakSound.length, () => dieSource.transform.SetParent(transform));
        StartCoroutine(DestroyCrate(destroyTime));
    }

    private IEnumerator DestroyCrate(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // PlayOneShot restarts the drag clip each time it ends during a push, and Stop cuts it as
        // soon as pushing ends.
        if (beingPushed && !source.isPlaying)
            source.PlayOneShot(dragSound);
        else if (source.isPlaying && !beingPushed)
            source.Stop();
    }
}
