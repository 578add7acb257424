/*
 * A hazard that plays a splash sound at a randomly varied pitch whenever something enters its
 * trigger, then applies the base hazard handling.
 */
using Alchemy;

using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Water : Hazard
{
    private AudioSource source;

    [SerializeField]
    private AudioClip waterSplash;

    private void Start()
    {
        Utils.SetComponent(out source, transform, false);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        // Each splash picks a pitch between 0.8 and 1 so repeated splashes sound less uniform.
        source.pitch = Random.Range(.8f, 1);
        source.PlayOneShot(waterSplash);
        base.OnTriggerEnter2D(collision);
    }
}
