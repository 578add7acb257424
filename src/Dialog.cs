/*
 * Collectible message pickup that also takes part in resetting as an IResetable. When an allowed
 * player enters while it is active, it stops the player and optionally translates the message. It
 * fills numbered placeholders with the listed keys' sprite IDs and shows the result with the image
 * through UIManager. Then it goes inactive, records progress and raises entryUnlocked. Set stores
 * the GameObject's active state, and Reset restores it and raises entryLocked or entryUnlocked to
 * match.
 */
using Alchemy;
using UnityEngine;

/// <summary>
/// Dialog itself.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class Dialog : MonoBehaviour, IResetable
{
    public int id;

    [Space(10)]
    public  Sprite   dialogImage;
    [TextArea(10, 50)]
    public  string      message;

    public  KeyType[]      keys;

    private SpriteRenderer spriteRend;

    private AudioSource source;
    public  AudioClip   pickupSound;

    public bool useTranslation = false;

    #region Resettables
    private bool _active;
    public bool active
    {
        get
        {
            return _active;
        }
        set
        {
            _active = value;

            // The SpriteRenderer is fetched only while none is cached, so active can be set before
            // Start. Only the renderer is toggled, so the trigger still fires and has to check
            // active itself.
            if (spriteRend || Utils.SetComponent(out spriteRend, transform, true))
                spriteRend.enabled = value;
        }
    }

    public bool canReset
    {
        get
        {
            // Always false, and the setter only logs a warning.
            return false;
        }
        set
        {
            Debug.LogWarning("Cannot set canReset variable in " + name);
        }
    }
    #endregion

    public bool saved { get; set; }

    Transform IResetable.objTransform => transform;

    private void Start()
    {
        Utils.SetComponent(out source, transform, false);
    }

    public void Reset()
    {
        gameObject.SetActive(active);
        if (active)
            GameManager.Instance.entryLocked.Invoke(id);
        else
            GameManager.Instance.entryUnlocked.Invoke(id);
    }

    public void Set()
    {
        active = gameObject.activeSelf;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        var player = collision.GetComponent<Player>();

        if (player && player.canTrig && active)
        {
            player.Stop();
            string msg = message;

            if (useTranslation)
                msg = Localizer.Instance.GetCurrent(msg);

            source.PlayOneShot(pickupSound);

            if (keys != null && keys.Length > 0)
            {
                var keysIds = new object[keys.Length];
                for (int i = 0; i < keys.Length; i++)
                    keysIds[i] = Controller.Instance.GetKeyID(keys[i]);

                // Each sprite ID fills the matching placeholder, {0} for keys[0], {1} for keys[1]
                // and so on.
                msg = string.Format(msg, keysIds);
            }

            UIManager.SetMessage(msg, dialogImage);
            active = false;
            Tracker.Instance.RegisterProgress(gameObject);
            GameManager.Instance.entryUnlocked.Invoke(id);
        }
    }
}
