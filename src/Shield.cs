/*
 * An enemy that ignores every hit and can only be lowered for a time with Down. The up flag
 * controls a looping step sound in Update. While the shield is down the controller is pushed; it
 * returns to up only after the hit sound has finished. Reset restores the raised state.
 */
using System.Collections;
using UnityEngine;

public class Shield : Enemy
{
    public void Down(float time)
    {
        StartCoroutine(DownCoroutine(time));
    }

    bool up = true;

    /// <summary>
    /// All hits are ignored.
    /// </summary>
    public override void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false)
    {
        return;
    }

    public override void Reset()
    {
        base.Reset();
        controller.Push(false);
        up = true;
    }
    IEnumerator DownCoroutine(float time)
    {
        up = false;
        controller.PlayDieSound();
        controller.Push(true);
        yield return new WaitForSeconds(time);
        controller.Push(false);
        controller.PlayHitSound();
        // up stays false until the hit sound ends, so the step loop does not start over it.
        while(controller.PlayingSound())
            yield return null;
        up = true;
    }

    protected override void Update()
    {
        if(debug && Input.GetKeyDown(KeyCode.F4))
            Down(5);
        
        if(up && !controller.PlayingSound())
            controller.PlayStepSound();
    }
}
