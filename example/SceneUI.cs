/*
 * Builds the UI canvas and every panel, wiring each panel component to the buttons, labels,
 * sliders and images made beneath it. Panel makes a RectTransform object under the canvas by
 * default, so BuildUI creates the canvas first. The label, button, slider, toggle and dropdown
 * helpers all build on Panel. Labels are localization keys with a Local component unless local is
 * false. BuildUI also stores the dialog text in dialogText and leaves the map panel empty for
 * BuildManagers to fill with one image per room.
 */
using System.Collections.Generic;
using Alchemy;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// Public so other code can reach the dialog panel's text directly.
    /// </summary>
    public static TextMeshProUGUI dialogText;
    private static Transform canvas;
    /// <summary>
    /// The map panel inside the pause menu, empty until BuildManagers adds the room images.
    /// </summary>
    private static GameObject map;

    #region UI helpers
    private static GameObject Panel(string name, Transform parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // A null parent falls back to the canvas; while canvas is still null, the object becomes a
        // root.
        go.transform.SetParent(parent ?? canvas, false);
        return go;
    }

    /// <summary>A label; with local set its text is a Localization.xml name that Local translates.</summary>
    private static Text Label(Transform parent, string text, bool local = true, string name = "Text")
    {
        var t = Add<Text>(Panel(name, parent));
        t.text = text;
        // Without local the text shows as written; with it, a Local component is added to the
        // label.
        if (local)
            Add<Local>(t.gameObject);
        return t;
    }

    private static Button Btn(Transform parent, string name, string label, bool local = true)
    {
        var go = Panel(name, parent);
        Add<Image>(go);
        var b = Add<Button>(go);
        // The label is a child of the button's own panel, named Text.
        Label(go.transform, label, local);
        return b;
    }

    private static Slider NewSlider(Transform parent, string name, string label)
    {
        // Each control gets a sibling label named name + Label, created just before it under the
        // same parent.
        Label(parent, label, true, name + "Label");
        var s = Add<Slider>(Panel(name, parent));
        // The sliders run from -80 to 0, and the mixer's three parameters start at that top value
        // of 0.
        s.minValue = -80;
        s.maxValue = 0;
        return s;
    }

    private static Toggle NewToggle(Transform parent, string name, string label, bool on)
    {
        Label(parent, label, true, name + "Label");
        var t = Add<Toggle>(Panel(name, parent));
        t.isOn = on;
        return t;
    }

    private static Dropdown NewDropdown(Transform parent, string name, string label, params string[] options)
    {
        Label(parent, label, true, name + "Label");
        var d = Add<Dropdown>(Panel(name, parent));
        // Options keep the order given, so the option index follows the argument order.
        d.AddOptions(new List<string>(options));
        return d;
    }

    private static TextMeshProUGUI Tmp(Transform parent, string name)
    {
        return Add<TextMeshProUGUI>(Panel(name, parent));
    }
    #endregion

    private static void BuildUI()
    {
        canvas = Panel("Canvas", null).transform;
        // One full and one empty heart sprite, shared by all the heart images.
        var sprites = new Dictionary<string, Sprite> { { "full", Art("Full heart") }, { "empty", Art("Empty heart") } };

        var inGame = Panel("InGamePanel");
        // Six heart slots are built, while the player starts with 3 health.
        var hearts = new Image[6];
        for (int i = 0; i < hearts.Length; i++)
            hearts[i] = Add<Image>(Panel("Heart" + i, inGame.transform));
        // The pause and shoot buttons show raw symbols rather than keys, and the mobile button
        // list is empty.
        Add<InGamePanel>(inGame, ("hearts", hearts), ("fullHeart", sprites["full"]), ("emptyHeart", sprites["empty"]),
            ("pauseButton", Btn(inGame.transform, "Pause", "||", false)), ("shootButton", Btn(inGame.transform, "Shoot", "*", false)),
            ("mobileButtons", new GameObject[0]));

        var menu = Panel("MainMenuPanel");
        // The RemoveAds, Feedback, Social and Store labels are raw text; the other labels are
        // localization keys.
        Add<MainMenuPanel>(menu, ("newGameButton", Btn(menu.transform, "NewGame", "new game")),
            ("continueButton", Btn(menu.transform, "Continue", "continue")),
            ("optionsButton", Btn(menu.transform, "Options", "options")),
            ("creditsButton", Btn(menu.transform, "Credits", "credits")),
            ("removeAdsButton", Btn(menu.transform, "RemoveAds", "Remove ads", false)),
            ("quitButton", Btn(menu.transform, "Quit", "quit")),
            ("feedbackButton", Btn(menu.transform, "Feedback", "Feedback", false)),
            ("twitterButton", Btn(menu.transform, "Social", "Social", false)),
            ("itchButton", Btn(menu.transform, "Store", "Store", false)));

        var pause = Panel("PauseMenuPanel");
        Label(pause.transform, "paused");
        // The progress counters start as the raw text 0.
        Add<PauseMenuPanel>(pause, ("mainMenuButton", Btn(pause.transform, "MainMenu", "main menu")),
            ("checkpointButton", Btn(pause.transform, "Checkpoint", "checkpoint")),
            ("resumeButton", Btn(pause.transform, "Resume", "resume")),
            ("journalButton", Btn(pause.transform, "Journal", "journal")),
            ("progress", Label(pause.transform, "0", false, "Progress")),
            ("jumpProgress", Label(pause.transform, "0", false, "JumpProgress")),
            ("pushProgress", Label(pause.transform, "0", false, "PushProgress")),
            ("explosiveProgress", Label(pause.transform, "0", false, "ExplosiveProgress")),
            ("sprintProgress", Label(pause.transform, "0", false, "SprintProgress")),
            ("healthProgress", Label(pause.transform, "0", false, "HealthProgress")));
        // Built under the pause panel so the map shows inside the pause menu.
        map = Panel("Map", pause.transform);

        var dead = Panel("DeadPanel");
        Label(dead.transform, "you died");
        Add<DeadPanel>(dead, ("restartButton", Btn(dead.transform, "Restart", "restart")), ("mainMenuButton", Btn(dead.transform, "MainMenu", "main menu")));

        var options = Panel("OptionsPanel");
        // The mixer holds master, music and sfx parameters, all at 0, alongside the three sliders.
        var mixer = new AudioMixer(new Dictionary<string, float> { { "masterVol", 0 }, { "musicVol", 0 }, { "sfxVol", 0 } }) { name = "Mixer" };
        Add<OptionsPanel>(options, ("mainMenuButton", Btn(options.transform, "MainMenu", "main menu")),
            ("deleteSaveGameButton", Btn(options.transform, "DeleteSave", "delete save label")),
            ("keyBindingsButton", Btn(options.transform, "KeyBindings", "key bindings")),
            ("masterSlider", NewSlider(options.transform, "Master", "master")),
            ("musicSlider", NewSlider(options.transform, "Music", "music")),
            ("sfxSlider", NewSlider(options.transform, "Sfx", "sfx")),
            ("mixer", mixer),
            ("resolutionDrop", NewDropdown(options.transform, "Resolution", "resolution", "1024x768", "1152x864", "1280x720", "1280x800", "1280x960",
                "1360x768", "1366x768", "1400x1050", "1440x900", "1600x900", "1680x1050", "1920x1080")),
            ("languageDrop", NewDropdown(options.transform, "Language", "language", "En", "Ru", "Tr")),
            ("windowToggle", NewToggle(options.transform, "Window", "window", false)),
            ("bloomToggle", NewToggle(options.transform, "Bloom", "bloom", true)));

        var dialog = Panel("DialogPanel");
        var dialogImage = Add<Image>(Panel("Image", dialog.transform));
        dialogText = Tmp(dialog.transform, "Text");
        // The Next control is a TextMeshPro text rather than a Button.
        Add<DialogPanel>(dialog, ("image", dialogImage), ("text", dialogText), ("nextButton", Tmp(dialog.transform, "Next")));

        var credits = Panel("CreditsPanel");
        Label(credits.transform, "credits text");
        Add<CreditsPanel>(credits, ("mainMenuButton", Btn(credits.transform, "MainMenu", "main menu")));

        var bindings = Panel("KeyBindingsPanel");
        var setKeyPanel = Panel("SetKeyPanel", bindings.transform);
        Label(setKeyPanel.transform, "Press a key", false);
        // The bindings panel is made before the rows because each KeyPanel refers back to it.
        var bindingsPanel = Add<KeyBindingsPanel>(bindings, ("backButton", Btn(bindings.transform, "Back", "back")),
            ("resetButton", Btn(bindings.transform, "Reset", "reset")), ("setKeyPanel", setKeyPanel));
        // One row per KeyType value, with two slot buttons named type + 1 and type + 2, both
        // showing -.
        foreach (KeyType type in System.Enum.GetValues(typeof(KeyType)))
        {
            var row = Panel(type + "Keys", bindings.transform);
            Add<KeyPanel>(row, ("type", type), ("keyBindinsPanel", bindingsPanel),
                ("b1", Btn(row.transform, type + "1", "-", false)), ("b2", Btn(row.transform, type + "2", "-", false)));
        }

        var journal = Panel("JournalPanel");
        var scroll = Panel("Scroll", journal.transform);
        var content = Panel("Content", scroll.transform);
        // The scrollbar lives under the scroll object, and the entry text sits under Content.
        Add<ScrollRect>(scroll, ("verticalScrollbar", Add<Scrollbar>(Panel("Scrollbar", scroll.transform))));
        // The ScrollRect is read back from the scroll object because the Add result was not kept.
        Add<JournalPanel>(journal, ("backButton", Btn(journal.transform, "Back", "back")),
            ("entryNo", Tmp(journal.transform, "EntryNo")), ("entry", Tmp(content.transform, "Entry")),
            ("scrollRect", scroll.GetComponent<ScrollRect>()), ("journal", JournalEntries()));

        var difficulty = Panel("DifficultyPanel");
        Add<DifficultyPanel>(difficulty, ("casualButton", Btn(difficulty.transform, "Casual", "casual")),
            ("normalButton", Btn(difficulty.transform, "Normal", "normal")),
            ("hardcoreButton", Btn(difficulty.transform, "Hardcore", "hardcore")),
            ("backButton", Btn(difficulty.transform, "Back", "back")));

        var ending = Panel("EndingPanel");
        Add<EndingPanel>(ending, ("ending", Label(ending.transform, "", false, "Ending")));

        var fade = Panel("FadePanel");
        // The fade panel starts fully transparent through its CanvasGroup.
        Add<FadePanel>(fade).GetComponent<CanvasGroup>().alpha = 0;

        var modal = Panel("ModalPanel");
        var window = Panel("Window", modal.transform);
        // The question and icon start empty, and all four answer buttons are always built.
        Add<ModalPanel>(modal, ("window", window), ("questionText", Label(window.transform, "", false, "Question")),
            ("iconImage", Add<Image>(Panel("Icon", window.transform))),
            ("yesButton", Btn(window.transform, "Yes", "yes")), ("noButton", Btn(window.transform, "No", "no")),
            ("cancelButton", Btn(window.transform, "Cancel", "cancel")), ("okButton", Btn(window.transform, "Ok", "ok")));
    }

    /// <summary>Journal pages 1 to 12: a power-up's or a dialog's id unlocks its page.</summary>
    private static JournalEntry[] JournalEntries()
    {
        // Names are in page order, so entry i + 1 gets names[i]: id 4 is "journal range", matching
        // the Scope power-up's id 4.
        string[] names = { "gun", "bullet", "bullet speed", "range", "double jump", "wall jump", "health", "glove", "sprint", "debuff", "stone", "old stone" };
        var entries = new JournalEntry[names.Length];
        // Ids start at 1, and every page shares the locked text "...".
        for (int i = 0; i < names.Length; i++)
            entries[i] = new JournalEntry { id = i + 1, name = "Entry #" + (i + 1), text = "journal " + names[i], defaultLockedText = "..." };
        return entries;
    }
}
