/*
 * Platform hazard. Activate triggers its controller's Shoot, and FallDown disables the collider
 * and runs the base activation. Die schedules Reset after resetTimer seconds, which resurrects the
 * controller if active and re-enables the collider.
 */
using Alchemy;
using UnityEngine;

/// <summary>
/// Platform that falls down when player walks on it
/// </summary>
public class DroppingPlatform : ActiveHazard
{
    [Header("Dropping Platform")]
    [SerializeField]
    private float resetTimer = 3;

    public override void Activate()
    {
        controller.Shoot();
    }

    public override void Die()
    {
        base.Die();
        useGravity = false;
        Invoker.Instance.RegisterForCallback(resetTimer, Reset);
    }

    public override void Reset()
    {
        rend = null;
        base.Reset();
        if (isActiveAndEnabled)
            controller.Resurrect();

        GetComponent<BoxCollider2D>().enabled = true;
    }

    public void FallDown()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        base.Activate();
    }
}
