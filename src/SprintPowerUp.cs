/*
 * Enables sprinting on the touching player after the base pickup handling. It shows its sprite as
 * the held pickup, hides itself and reports sprint power-up progress.
 */
using UnityEngine;

public class SprintPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p = collision.GetComponent<Player>();

        if (p) {
            p.PickUp(1);
            p.SetPickup(GetComponent<SpriteRenderer>().sprite);
            p.canSprint = true;

            gameObject.SetActive(false);
            active = false;

            EventTracker.achievementProgress.Invoke(AchievementType.SprintPowerUp);
        }
    }
}
