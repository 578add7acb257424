/*
 * Doubles the bullet speed of the touching player's gun after the base pickup handling, so two
 * pickups quadruple it, then hides itself.
 */
using UnityEngine;

public class BulletSpeedPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p = collision.GetComponent<Player>();

        if (p && p.gun) {
            p.PickUp(1);
            p.gun.bulletSpeed *= 2;

            gameObject.SetActive(false);
            active = false;
        }
    }
}
