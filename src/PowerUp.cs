/*
 * Base pickup for collectibles. When a Player enters the trigger it plays the pickup sound and
 * registers progress with Tracker. When pickupMessage is set, it also shows a localized message
 * with key IDs from Controller filled in and unlocks the journal entry with this id. Subclasses
 * call it first, then apply their effect, hide the object and clear active, the flag that Reset
 * and Set use.
 */
using UnityEngine;
using Alchemy;

[RequireComponent(typeof(AudioSource))]
public class PowerUp : MonoBehaviour, IResetable {
    #region Variables
    #region Public Vars
    public int id;
    #endregion

    #region Private Vars
    #region Serialized
    #region Audio
    [SerializeField] private AudioSource source;
    [SerializeField] private AudioClip pickupSound;
    #endregion
    #endregion
    #endregion

    #region Other
    public KeyType[] keys;
    public bool active = true;

    [TextArea(5, 25)]
    public string pickupMessage = string.Empty;
    #endregion
    #endregion

    #region IResetable
    #region Properties
    public Transform objTransform { get { return transform; } }
    public bool canReset { get; set; }
    #endregion

    #region Functions
    public void Reset() {
        // An item still active reappears and relocks its entry, while a collected one stays hidden
        // with its entry unlocked.
        gameObject.SetActive(active);

        if (active) {
            Singleton<GameManager>.Instance.entryLocked.Invoke(id);
        } else {
            Singleton<GameManager>.Instance.entryUnlocked.Invoke(id);
        }
    }

    #region Unused
    public bool saved { get; set; }

    /// <summary>
    /// Stores the current visibility as the state Reset restores.
    /// </summary>
    public void Set() {
        active = gameObject.activeSelf;
    }
    #endregion
    #endregion
    #endregion

    #region Functions
    private void SetSource() {
        source.transform.SetParent(transform);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision) {
        // Only the player collects; anything else entering the trigger is ignored.
        if (!collision.GetComponent<Player>()) {
            return;
        }

        if (source && pickupSound) {
            // Unparented, the source keeps playing when the subclass then deactivates this object,
            // and Invoker re-parents it after the clip's length.
            source.transform.SetParent(null);
            source.PlayOneShot(pickupSound);
            Singleton<Invoker>.Instance.RegisterForCallback(pickupSound.length, SetSource);
        }

        Singleton<Tracker>.Instance.RegisterProgress(gameObject);

        if (!string.IsNullOrEmpty(pickupMessage) && collision.GetComponent<Player>()) {
            string msg = Singleton<Localizer>.Instance.GetCurrent(pickupMessage);

            if (keys != null && keys.Length > 0) {
                object[] keyIDs = new object[keys.Length];

                for (int a = 0; a < keys.Length; a++) {
                    // The key IDs fill {0}, {1} and so on in the localized text, in the order of
                    // keys.
                    keyIDs[a] = Singleton<Controller>.Instance.GetKeyID(keys[a]);
                }

                msg = string.Format(msg, keyIDs);
            }
            
            UIManager.SetMessage(msg);
            Singleton<GameManager>.Instance.entryUnlocked.Invoke(id);
        }
    }
    #endregion
}
