/*
 * Rewards a player who carries a gun. After the base pickup handling it starts the pickup pose,
 * shows this sprite as the held pickup, raises gun.hitPoint by one, hides itself and reports
 * achievement progress.
 */
using UnityEngine;

public class BulletPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p = collision.GetComponent<Player>();

        if (p && p.gun) {
            p.PickUp(1);
            p.SetPickup(GetComponent<SpriteRenderer>().sprite);
            p.gun.hitPoint++;

            gameObject.SetActive(false);
            active = false;

            EventTracker.achievementProgress.Invoke(AchievementType.BombPowerUp);
        }
    }
}
