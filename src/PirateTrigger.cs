/*
 * Freezes game time by setting Time.timeScale to zero when anything enters its trigger.
 */
using UnityEngine;

public class PirateTrigger : MonoBehaviour {
    private void OnTriggerEnter2D() {
        Time.timeScale = 0f;
    }
}
