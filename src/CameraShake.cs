using System.Collections;
using UnityEngine;

/// <summary>
/// Sits on the main camera. Cam moves the same transform, so each shake step takes back only the
/// offset it added, never a saved position.
/// </summary>
public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// Offsets the camera at random within amount for time seconds, at least one frame.
    /// </summary>
    public void ShakeCamera(float amount, float time)
    {
        StartCoroutine(Shake(amount, time));
    }

    private IEnumerator Shake(float amount, float time)
    {
        float end = Time.time + time;
        do
        {
            Vector3 offset = new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), 0);
            transform.position += offset;
            yield return null;
            transform.position -= offset;
        } while (Time.time < end);
    }
}
