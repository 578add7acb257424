/*
 * Hazard that fires its gun toward the local left and plays the shot sound on each controller
 * shoot event.
 */
using UnityEngine;

public class Turret : PeriodicHazard
{
    [SerializeField] private Gun gun;

    public override void Start()
    {
        base.Start();
        controller.shootEvent.AddListener(Shoot);
    }

    private void Shoot()
    {
        gun.Shoot(-transform.right);
        controller.PlayShotSound();
    }
}
