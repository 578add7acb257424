/*
 * Central switch for the game's UI panels. Awake fills static fields for each panel and the video
 * player through Utils.SetObject, so the static helpers depend on Awake having run first. SetPanel
 * activates only the panel matching the request and hides the others, then raises uiChangedAction
 * with the old and new panel before recording the new one. Other static helpers route dialog
 * messages, ending text and ending video, and Fade forwards to the fade panel unless a fade is
 * already in progress.
 */
using Alchemy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Identifiers for SetPanel; None matches no panel, so it hides all of them, and Update treats it
/// as the state where the action key returns to the main menu.
/// </summary>
public enum Panel
{
    InGame,
    MainMenu,
    Pause,
    Dead,
    Options,
    Dialog,
    Credits,
    KeyBindings,
    Journal,
    Difficulty,
    Ending,
    None
}

public class UIManager : Singleton<UIManager>
{
    /// <summary>
    /// Updated at the end of SetPanel, so uiChangedAction handlers still read the previous panel
    /// here.
    /// </summary>
    public static Panel currentPanel = Panel.MainMenu;

    /// <summary>
    /// Static so static helpers such as SetPanel can reach the panels without the singleton
    /// instance.
    /// </summary>
    private static InGamePanel inGamePanel;
    private static FadePanel fadePanel;
    private static MainMenuPanel mainMenuPanel;
    private static PauseMenuPanel pauseMenuPanel;
    private static DeadPanel deadPanel;
    private static OptionsPanel optionsPanel;
    private static DialogPanel dialogPanel;
    private static CreditsPanel creditsPanel;
    private static KeyBindingsPanel keyBindingsPanel;
    private static JournalPanel journalPanel;
    private static DifficultyPanel difficultyPanel;
    private static EndingPanel endingPanel;
    private EventSystem _sys;
    private static VideoPlayer videoPlayer;

    /// <summary>
    /// Invoked with (previous, new) on every SetPanel call, including when the panel stays the
    /// same.
    /// </summary>
    public static UnityEngine.Events.UnityAction<Panel, Panel> uiChangedAction;

    public EventSystem sys
    {
        get
        {
            // Refetched from EventSystem.current whenever the cached one is missing or destroyed,
            // since Unity's object check treats destroyed objects as false.
            if (!_sys) { _sys = EventSystem.current; }
            return _sys;
        }
    }

    private void Awake()
    {
        Utils.SetObject(out inGamePanel);
        Utils.SetObject(out fadePanel);
        Utils.SetObject(out mainMenuPanel);
        Utils.SetObject(out pauseMenuPanel);
        Utils.SetObject(out deadPanel);
        Utils.SetObject(out optionsPanel);
        Utils.SetObject(out dialogPanel);
        Utils.SetObject(out creditsPanel);
        Utils.SetObject(out keyBindingsPanel);
        Utils.SetObject(out journalPanel);
        Utils.SetObject(out difficultyPanel);
        Utils.SetObject(out endingPanel);

        Utils.SetObject(out videoPlayer);

        // The cursor stays hidden and locked, so the menus rely on keyboard or controller
        // selection.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    [SerializeField]
    private bool debug;

    private GameObject lastSelectedObject;

    /// <summary>
    /// Runs after every Awake, so resolution and language are applied before the main menu is first
    /// shown.
    /// </summary>
    private void Start()
    {
        optionsPanel.SetResolution();
        optionsPanel.ChangeLanguage();

        SetPanel(Panel.MainMenu);
    }

    /// <summary>
    /// Returns true when a new fade starts and false when one is already running, in which case no
    /// callback runs.
    /// </summary>
    public bool Fade(System.Action finalCallback, params System.Action[] callback)
    {
        if (!fadePanel.inProgress)
        {
            StartCoroutine(fadePanel.Fade(finalCallback, callback));
            return true;
        }
        else
        {
            return false;
        }
    }

    public static void SetMessage(string message, Sprite image = null)
    {
        // The dialog panel is made active before its message is set.
        SetPanel(Panel.Dialog);
        dialogPanel.SetMessage(message, image);
    }

    public static void SetEndingMessage(string message)
    {
        // Only sets the text; showing it needs a separate SetPanel(Panel.Ending).
        endingPanel.SetText(message);
    }

    public static void SetEndingVideo(VideoClip clip)
    {
        // The player is enabled just before Play, and StopVideo disables it again after stopping.
        videoPlayer.clip = clip;
        videoPlayer.enabled = true;
        videoPlayer.Play();
    }

    public static void StopVideo()
    {
        videoPlayer.Stop();
        videoPlayer.enabled = false;
    }

    public static void SetGunButton()
    {
        // Guards against the in-game panel not having been found.
        if (inGamePanel)
        {
            inGamePanel.UpdateGun();
        }
    }

    public static void SetPanel(Panel type)
    {
        // Each panel is active only when its value matches the request; the fade panel is never
        // toggled here, so it stays independent of panel changes.
        inGamePanel.gameObject.SetActive(type == Panel.InGame);
        mainMenuPanel.gameObject.SetActive(type == Panel.MainMenu);
        pauseMenuPanel.gameObject.SetActive(type == Panel.Pause);
        deadPanel.gameObject.SetActive(type == Panel.Dead);
        optionsPanel.gameObject.SetActive(type == Panel.Options);
        dialogPanel.gameObject.SetActive(type == Panel.Dialog);
        creditsPanel.gameObject.SetActive(type == Panel.Credits);
        keyBindingsPanel.gameObject.SetActive(type == Panel.KeyBindings);
        journalPanel.gameObject.SetActive(type == Panel.Journal);
        difficultyPanel.gameObject.SetActive(type == Panel.Difficulty);
        endingPanel.gameObject.SetActive(type == Panel.Ending);

        // The event is optional and skipped when nothing has subscribed.
        if (uiChangedAction != null)
        {
            uiChangedAction.Invoke(currentPanel, type);
        }

        currentPanel = type;
    }

    private void Update()
    {
        // Only when every panel is hidden does the action key quit to the main menu.
        if (currentPanel == Panel.None && Controller.Instance.action.down)
        {
            GameManager.Instance.QuitToMainMenu();
        }

        // Debug shortcut: M shows a long sample text in the dialog panel.
        if (Input.GetKeyDown(KeyCode.M) && debug)
        {
            SetMessage(@"Lorem ipsum dolor sit amet, no vim ferri nihil, solum assum tation ad per. Diam feugait postulant eum eu, his ei laudem putent timeam, vim ea saperet detraxit. Ad nam error postea volumus. Ei pri soleat scaevola. Mea te nulla maiestatis. Vocent suscipiantur ne vim, everti scaevola ea mel.Iusto phaedrum delicata ne qui. Doming aperiri gubergren eu mea, et utroque detraxit torquatos per. Dolor tollit nostrud ea quo, ea possit option sententiae eam, ad vel laudem vulputate. Eirmod adipisci comprehensam per an, ad habemus epicuri ius, mel et brute urbanitas.Ex accumsan splendide moderatius pri, ex tale clita nostrum his.Consulatu disputationi ut eos, ne nam euismod mandamus, eu eum possim convenire efficiantur. Id nec posse congue dissentias.Autem altera tamquam sit te, falli tempor essent no cum, quidam viderer omnesque vel ut. Aeterno fastidii appellantur ad sit, brute posse antiopam usu no, at pertinax sadipscing vel.Duo oratio similique ea, vide copiosae expetendis has ea.Tota reprehendunt at mel, vix solet option id, eu quando invenire adolescens eum.Per feugait instructior at. In mea accusam sapientem expetendis.At agam mutat augue has.Adolescens efficiendi eos ut, mel sanctus democritum rationibus an.An his possim aliquip tacimates. Admodum scribentur mel cu.");
        }

        // Debug shortcut: P logs the currently selected UI object.
        if (debug && Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log(sys.currentSelectedGameObject);
        }
    }
}
