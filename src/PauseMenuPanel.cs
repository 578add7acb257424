/*
 * Drives the pause screen. Its buttons open confirmation dialogs for quitting to the main menu or
 * restarting from the checkpoint, open the journal, or resume. Each time the panel is enabled it
 * refreshes the completion percentage and upgrade counts from the tracker and the player, then a
 * coroutine moves selection onto the resume button. Pressing pause again while the panel is active
 * resumes the game.
 */
using Alchemy;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuPanel : MonoBehaviour
{
    [SerializeField]
    private Button mainMenuButton;
    [SerializeField]
    private Button checkpointButton;
    [SerializeField]
    private Button resumeButton;
    [SerializeField]
    private Button journalButton;

    [SerializeField]
    private Text progress;
    [SerializeField]
    private Text jumpProgress;
    [SerializeField]
    private Text pushProgress;
    [SerializeField]
    private Text explosiveProgress;
    [SerializeField]
    private Text sprintProgress;
    [SerializeField]
    private Text healthProgress;

    public bool debug;

    private void OnGUI()
    {
        if (debug)
        {
            GUI.Box(new Rect(Screen.width / 2 - 100, 50, 200, 30), GameManager.Instance.lvlName);
        }
    }

    private void Start()
    {
        mainMenuButton.onClick.AddListener(MainMenuRequest);
        checkpointButton.onClick.AddListener(RestartFromCheckpoint);
        journalButton.onClick.AddListener(JournalPressed);
        resumeButton.onClick.AddListener(GameManager.Instance.Resume);
    }

    private void MainMenuRequest()
    {
        // The second callback is empty, so only the first choice has an effect.
        ModalPanel.Instance.Register(new Message(Localizer.Instance.Get("quit to main menu"),
            () =>
            {
                GameManager.Instance.QuitToMainMenu();
            }, () =>
            {

            }, null, null));
    }

    private void RestartFromCheckpoint()
    {
        ModalPanel.Instance.Register(new Message(Localizer.Instance.Get("restart checkpoint"),
            () =>
            {
                // LoadGame and Resume are handed to the fade as step callbacks with no final
                // callback; if a fade is already running, Fade returns false and nothing is
                // loaded.
                UIManager.Instance.Fade(null, () =>
                {
                    GameManager.Instance.LoadGame();
                }, () =>
                {
                    GameManager.Instance.Resume();
                });
            }, () =>
            {

            }, null, null));
    }

    private void JournalPressed()
    {
        UIManager.SetPanel(Panel.Journal);
    }

    private void OnEnable()
    {
        if (GameManager.Instance.inGame)
        {
            // Progress is recalculated only during play; outside a game the last computed value is
            // shown.
            Tracker.Instance.CalculateProgress();
        }
        // The ".0" format keeps one decimal, so 0.4567 shows "45.7", and values under 1 percent
        // have no leading zero, such as ".5".
        progress.text = (Tracker.Instance.progress * 100f).ToString(".0");
        // With no player, the upgrade texts keep whatever they showed before.
        if (GameManager.Instance.player)
        {
            jumpProgress.text = GameManager.Instance.player.defaultJumpCount.ToString();
            pushProgress.text = GameManager.Instance.player.canPush ? "1" : "0";
            explosiveProgress.text = GameManager.Instance.player.canShoot ? GameManager.Instance.player.gun.hitPoint.ToString() : "0";
            // Shows maxHealth minus 3; for example, a maxHealth of 5 displays "2".
            healthProgress.text = (GameManager.Instance.player.maxHealth - 3).ToString();
            sprintProgress.text = GameManager.Instance.player.canSprint ? "1" : "0";
        }

        StartCoroutine(Enable());
    }

    private IEnumerator Enable()
    {
        // Selection is cleared first, then the resume button is selected only after the frame
        // ends.
        if (UIManager.Instance.sys)
        {
            UIManager.Instance.sys.SetSelectedGameObject(null);
        }
        yield return new WaitForEndOfFrame();

        resumeButton.Select();
    }

    private void Update()
    {
        // Whenever nothing is selected, the resume button is reselected; a new coroutine can start
        // on each frame until the delayed Select runs.
        if (!UIManager.Instance.sys.currentSelectedGameObject)
        {
            StartCoroutine(Enable());
        }

        if (Controller.Instance.pause.down)
        {
            GameManager.Instance.Resume();
        }
    }
}
