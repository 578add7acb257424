/*
 * Enemy whose death turns on gravity and turns off air control and horizontal movement; Reset
 * restores both and re-enables the component.
 */
using UnityEngine;

[RequireComponent(typeof(AnimationController))]
public class Bat : Enemy
{
    public override void Die()
    {
        base.Die();
        useGravity = true;
        airControl = false;
        horizontalMovement = false;
    }

    public override void Reset()
    {
        base.Reset();
        airControl = true;
        horizontalMovement = true;
        enabled = true;
    }
}
