/*
 * For a player with a gun, doubles the gun's bulletLifetime after the base pickup handling. It
 * then shows its sprite as the held pickup and hides itself.
 */
using UnityEngine;

public class WeaponRangePowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p = collision.GetComponent<Player>();

        if (p && p.gun) {
            p.PickUp(1);
            p.SetPickup(GetComponent<SpriteRenderer>().sprite);
            p.gun.bulletLifetime *= 2;

            gameObject.SetActive(false);
            active = false;
        }
    }
}
