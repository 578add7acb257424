/*
 * Adds one to the touching player's default wall-jump count and refills the live count, after the
 * base pickup handling. The item then shows its sprite and hides itself.
 */
using UnityEngine;

public class WallJumpPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player p = collision.GetComponent<Player>();

        if (p) {
            p.PickUp(1);
            p.SetPickup(GetComponent<SpriteRenderer>().sprite);
            p.UpdateWallJumpCount(1);

            gameObject.SetActive(false);
            active = false;
        }
    }
}
