/*
 * An enemy that ignores hits and death and instead makes its controller shoot on a timer. When
 * periodic is set, the countdown starts at hitInterval and fires and resets each time it reaches
 * zero. Activate fires once on demand and is also bound to F2 in debug mode.
 */
using UnityEngine;

public class PeriodicHazard : Enemy {
    [Space(10f), Header("PeriodicHazard"), SerializeField] private float hitInterval;
    private float timer;
    [SerializeField] private bool periodic = true;

    public override void Start() {
        base.Start();
        timer = hitInterval;
    }

    public override void Hit(Vector3 hitterPos, int hitPoint = 1, Component hitter = null, bool overrideCooldown = false) {
        return;
    }

    public override void Die() {
        return;
    }

    public virtual void Activate() {
        controller.Shoot();
    }

    protected override void Update() {
        if (periodic) {
            timer -= Time.deltaTime;

            if (timer <= 0) {
                timer = hitInterval;
                controller.Shoot();
            }
        }

        if (Input.GetKeyDown(KeyCode.F2) && debug) {
            Activate();
        }
    }
}
