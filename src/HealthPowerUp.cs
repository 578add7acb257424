/*
 * Raises the touching player's maximum health by one. Through UpdateMaxHealth this refills health
 * to the new maximum and fires the health event, then the item hides itself and reports progress.
 */
using UnityEngine;

public class HealthPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p = collision.GetComponent<Player>();

        if (p) {
            p.PickUp(1);
            p.SetPickup(GetComponent<SpriteRenderer>().sprite);
            p.UpdateMaxHealth(1);

            gameObject.SetActive(false);
            active = false;

            EventTracker.achievementProgress.Invoke(AchievementType.LifeUpgradesComplete);
        }
    }
}
