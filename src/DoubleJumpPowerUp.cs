/*
 * Gives the touching player one more jump per airborne run by raising its default jump count,
 * after the base pickup handling. It shows its sprite as the held pickup, hides itself and reports
 * jump power-up progress.
 */
using UnityEngine;
using Alchemy;

public class DoubleJumpPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p;

        if (Utils.SetComponent(out p, collision.transform, false)) {
            p.PickUp(1);
            p.SetPickup(GetComponent<SpriteRenderer>().sprite);
            p.UpdateJumpCount(1);

            gameObject.SetActive(false);
            active = false;

            EventTracker.achievementProgress.Invoke(AchievementType.JumpPowerUp);
        }
    }
}
