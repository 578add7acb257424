using UnityEngine;

/// <summary>
/// Adds one wall jump to the default and refills the current count.
/// </summary>
public class WallJumpPowerUp : PowerUp {
    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);

        Player P = collision.GetComponent<Player>();

        if (P) {
            P.PickUp(1);
            P.SetPickup(GetComponent<SpriteRenderer>().sprite);
            P.UpdateWallJumpCount(1);

            gameObject.SetActive(false);
            // Gives no achievement progress.
            active = false;
        }
    }
}
