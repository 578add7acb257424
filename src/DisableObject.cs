/*
 * Deactivates its GameObject after timer seconds, and restarts the countdown from the inspector
 * value each time it is enabled again.
 */
using UnityEngine;

public class DisableObject : MonoBehaviour
{
    public float timer;
    private float defaultTimer;

    private bool inited = false;

    private void Start()
    {
        defaultTimer = timer;
        inited = true;
    }

    private void OnEnable()
    {
        if (inited)
            timer = defaultTimer;
    }

    private void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
            gameObject.SetActive(false);
    }
}
