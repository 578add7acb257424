/*
 * Short-lived explosion: on Start it plays its sound at a pitch between minPitch and maxPitch,
 * shakes the camera if a CameraShake is found, and destroys itself after explosionTime. Every
 * Entity it touches, by collision or trigger, gets Hit for hitPonint damage, and that Entity's
 * cooldown decides whether the hit counts.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public AudioClip sound;
    public AudioSource source;
    public int hitPonint = 1;
    public float explosionTime = 0.25f;
    public float shakeAmount = 0.1f, shakeTime = 0.005f;
    private CameraShake shake;
    public float minPitch = 0.8f, maxPitch = 0.9f;

    private void Start()
    {
        if (source)
        {
            source.pitch = Random.Range(minPitch, maxPitch);
            source.PlayOneShot(sound);
        }
        Destroy(gameObject,explosionTime);
        Alchemy.Utils.SetObject(out shake);
        if (shake)
        {
            shake.ShakeCamera(shakeAmount, shakeTime);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Entity entity = collision.gameObject.GetComponent<Entity>();
        if (entity)
        {
            entity.Hit(transform.position,hitPonint,this);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Entity entity = collision.GetComponent<Entity>();
        if (entity)
        {
            entity.Hit(transform.position, hitPonint, this);
        }
    }
}
