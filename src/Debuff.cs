/*
 * When Utils.SetComponent yields a Player, this takes 50 from its default jump count, which
 * UpdateJumpCount clamps at zero. It then hides itself and calls Initialize on the
 * AchievementTracker singleton.
 */
using UnityEngine;
using Alchemy;

public class Debuff : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p;

        if (Utils.SetComponent(out p, collision.transform, false)) {
            p.UpdateJumpCount(-50);

            gameObject.SetActive(false);
            active = false;

            Singleton<AchievementTracker>.Instance.Initialize();
        }
    }
}
