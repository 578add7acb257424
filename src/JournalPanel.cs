/*
 * Shows one journal entry at a time, stepping with left and right input and scrolling long text
 * with the vertical axis. GameManager's unlock and lock events flip the entries' active flags, and
 * any unlock that leaves every entry active reports JournalComplete progress. Each enable restarts
 * at entry 1; a frame later it selects the back button, writes the entry and scrolls to the top.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Alchemy;

public class JournalPanel : MonoBehaviour {
    #region Variables
    #region Private Vars
    #region Serialized
    #region Buttons
    [SerializeField] private Button backButton;
    #endregion

    #region TextMeshProUGUI
    [SerializeField] private TextMeshProUGUI entryNo;
    [SerializeField] private TextMeshProUGUI entry;
    #endregion

    #region ScrollRect
    [SerializeField] private ScrollRect scrollRect;
    private Scrollbar scroll;
    #endregion

    #region Journal Entry
    [SerializeField] private JournalEntry[] journal;
    #endregion

    #region RectTransform
    private RectTransform textRect;
    #endregion

    #region Other
    [SerializeField] private bool debug = false;
    #endregion
    #endregion

    #region Other
    /// <summary>
    /// Navigation keeps this within 1..journal.Length, while lookups match each entry's id field,
    /// so stepping reaches an entry only if its id lies in that range.
    /// </summary>
    private int currentEntryId = 1;
    #endregion
    #endregion
    #endregion

    #region Functions
    #region MonoFunctions
    private void Awake() {
        Singleton<GameManager>.Instance.entryUnlocked.AddListener(UnlockEntry);
        Singleton<GameManager>.Instance.entryLocked.AddListener(LockEntry);
    }

    private void Start() {
        backButton.onClick.AddListener(BackButtonPressed);
        Alchemy.Utils.SetComponent(out textRect, entry.transform.parent, true);
        scroll = scrollRect.verticalScrollbar;
    }

    private void OnEnable() {
        currentEntryId = 1;
        StartCoroutine(Enable());
    }
    #endregion

    /// <summary>
    /// Also started from Update whenever nothing is selected, which re-selects the back button,
    /// rewrites the entry and scrolls back to the top.
    /// </summary>
    private IEnumerator Enable() {
        yield return new WaitForEndOfFrame();

        backButton.Select();
        WriteEntry(currentEntryId);

        if (scroll) {
            scroll.value = 1;
        }
    }

    #region Navigation
    public void NextEntry() {
        // With 5 entries, stepping on from 5 gives 6, which is >= 6, so it wraps to 1.
        if (++currentEntryId >= (journal.Length + 1)) {
            currentEntryId = 1;
        }

        WriteEntry(currentEntryId);
    }

    public void PreviousEntry() {
        // With 5 entries, stepping back from 1 gives 0, so it wraps to 5.
        if (--currentEntryId < 1) {
            currentEntryId = journal.Length;
        }

        WriteEntry(currentEntryId);
    }
    #endregion

    #region Actions
    /// <summary>
    /// Negative ids return silently, and an unmatched id logs an error but still checks completion.
    /// Only the first entry with the id changes.
    /// </summary>
    public void UnlockEntry(int id) {
        if (id < 0) {
            return;
        }

        bool found = false;

        for (int i = 0; i < journal.Length; i++) {
            if (journal[i].id == id) {
                if (debug) {
                    Debug.Log("Unlocking journal entry with id " + id);
                }

                journal[i].active = true;
                found = true;
                break;
            }
        }

        CheckForCompletion();

        if (!found) {
            Debug.LogError("Could not find an entry with id: " + id);
        }
    }

    public void LockEntry(int id) {
        if (id < 0) {
            return;
        }

        bool found = false;

        for (int i = 0; i < journal.Length; i++) {
            if (journal[i].id == id) {
                journal[i].active = false;
                found = true;
                break;
            }
        }

        if (!found) {
            Debug.LogError("Could not find an entry with id: " + id);
        }
    }

    /// <summary>
    /// Unlocked entries pass their text through the Localizer with "-" as the second argument, and
    /// locked ones show defaultLockedText as it is.
    /// </summary>
    public void WriteEntry(int id) {
        if (id < 0) {
            return;
        }

        bool found = false;

        for (int i = 0; i < journal.Length; i++) {
            if (journal[i].id == id) {
                entryNo.text = journal[i].name;
                string txt = journal[i].active ? Singleton<Localizer>.Instance.Get(journal[i].text, "-") : journal[i].defaultLockedText;

                if (journal[i].active && txt.Contains("]")) {
                    // Localized text holding a ']' shows the part after the first ']'; text
                    // without one is shown whole.
                    txt = txt.Split(']')[1];
                }
                // Cuts from the first '(' on, for locked and unlocked text alike: "abc (d)"
                // becomes "abc ".
                if (txt.Contains("(")) {
                    txt = txt.Split('(')[0];
                }

                entry.text = txt;
                found = true;
                StartCoroutine(FitText());
                break;
            }
        }

        if (!found) {
            Debug.LogError("Could not find an entry with id: " + id);
        }
    }
    #endregion

    /// <summary>
    /// Returns at the first locked entry, so the achievement fires only when all entries are
    /// active, which an empty journal also satisfies.
    /// </summary>
    private void CheckForCompletion() {
        for (int a = 0; a < journal.Length; a++) {
            if (!journal[a].active) {
                return;
            }
        }

        EventTracker.achievementProgress.Invoke(AchievementType.JournalComplete);
    }

    private IEnumerator FitText() {
        yield return new WaitForEndOfFrame();

        if (textRect) {
            // Keeps the width and sets the height to the preferred height plus two font sizes: 400
            // + 2 * 36 = 472.
            textRect.sizeDelta = new Vector2(textRect.sizeDelta.x, entry.preferredHeight + entry.fontSize * 2f);
        }
    }

    private void Update() {
        if (!Singleton<UIManager>.Instance.sys.currentSelectedGameObject) {
            StartCoroutine(Enable());
        }

        if (Singleton<Controller>.Instance.left.down) { PreviousEntry(); }
        if (Singleton<Controller>.Instance.right.down) { NextEntry(); }

        // Scrolls only at full deflection, exactly 1 or -1, at 2 scrollbar units per second.
        if (scroll && Input.GetAxis("Vertical") == 1) {
            scroll.value += Time.deltaTime * 2f;
        } else if (scroll && Input.GetAxis("Vertical") == -1) {
            scroll.value -= Time.deltaTime * 2f;
        }

        // Debug F9 unlocks every entry without calling CheckForCompletion, so it reports no
        // progress.
        if (debug && Input.GetKeyDown(KeyCode.F9)) {
            for (int a = 0; a < journal.Length; a++) {
                journal[a].active = true;
            }

            WriteEntry(currentEntryId);
        }
    }

    private void BackButtonPressed() {
        UIManager.SetPanel(Panel.Pause);
    }
    #endregion
}
