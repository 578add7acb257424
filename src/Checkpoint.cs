/*
 * Checkpoint trigger. When a player that may trigger enters, it plays a sound, saves through the
 * GameManager unless debug is on, refills the player's health and sets the animator's Checked
 * flag.
 */
using Alchemy;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animator),typeof(AudioSource))]
public class Checkpoint : MonoBehaviour
{
    private GameManager manager;
    private Animator    anim;
    public  bool        debug;

    public  Room currentRoom;

    private AudioSource source;
    [SerializeField]
    private AudioClip   sound;

    private int   checkedHash = Animator.StringToHash("Checked");

    private void Start()
    {
        manager = GameManager.Instance;
        Utils.SetComponent(out anim, transform, false);
        Utils.SetComponent(out source, transform, false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var player = collision.GetComponent<Player>();

        if (player && player.canTrig)
        {
            source.PlayOneShot(sound);

            Save();

            player.SetHealth(player.maxHealth);
            StartCoroutine(RaiseCoroutine());
        }
    }

    private IEnumerator RaiseCoroutine()
    {
        // On a revisit the flag is cleared for 0.1 seconds before being set again, so it goes
        // false then true rather than just staying true.
        if (anim.GetBool(checkedHash))
        {
            anim.SetBool(checkedHash, false);        
            yield return new WaitForSeconds(0.1f);
        }

        anim.SetBool(checkedHash, true);
    }

    private void Save()
    {
        if (!debug)
            manager.SaveGame(this);
    }
}
