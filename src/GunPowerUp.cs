/*
 * Lets the touching player shoot. After the base pickup handling, the canShoot setter activates
 * the gun object and refreshes the gun button, then this item hides itself and reports progress.
 */
using UnityEngine;

public class GunPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p = collision.GetComponent<Player>();

        if (p) {
            p.PickUp(1);
            p.SetPickup(GetComponent<SpriteRenderer>().sprite);
            p.canShoot = true;

            gameObject.SetActive(false);
            active = false;

            EventTracker.achievementProgress.Invoke(AchievementType.BombPowerUp);
        }
    }
}
