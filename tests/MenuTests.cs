/*
 * Starts the example with Play.Start and drives the menus through host commands that click named
 * buttons, press keys, set controls and wait, then checks panels, selection, music, saves and
 * settings. Tests that restart with Play.Start(keepSave: true) check that what the first run
 * stored, such as the save, options and key bindings, is read back; a plain Play.Start is expected
 * to have no save. Private fields are read with Runtime.Get.
 */
using System.Linq;
using Alchemy;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs of the start and the menus, driven from the example as a user would.</summary>
public class MenuTests
{
    private static T On<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().Single(name);
    }

    /// <summary>
    /// Clip name on AudioManager's private musicSource, used to check which music is playing.
    /// </summary>
    private static string Music()
    {
        return ((AudioSource)Runtime.Get(AudioManager.Instance, "musicSource")).clip.name;
    }

    /// <summary>
    /// The map's private room images: Casual leaves room 1 clear, while Normal shows room 2 white.
    /// </summary>
    private static Image MapRoom(int index)
    {
        return ((Image[])Runtime.Get(Map.Instance, "mapRooms"))[index];
    }

    private static Host NewGame(string difficulty)
    {
        Host host = Play.Start();
        host.Do("click NewGame");
        host.Do("click " + difficulty);
        host.Do("wait 2");
        return host;
    }

    [Fact]
    public void StartShowsMainMenuWithNewGameSelectedAndContinueOffWithoutSave()
    {
        Play.Start();

        // With no save and no input: main menu, NewGame selected, Continue off, a screen 1920 wide
        // and the menu music.
        Assert.Equal(Panel.MainMenu, UIManager.currentPanel);
        Assert.Equal("NewGame", EventSystem.current.currentSelectedGameObject.name);
        Assert.False(On<Button>("Continue").IsInteractable());
        Assert.Equal(1920, Screen.width);
        Assert.Equal("Menu theme", Music());
    }

    [Fact]
    public void NewGameEntersFirstRoomLocksTheMapAndWritesTheSave()
    {
        Host host = NewGame("Casual");

        // A Casual start gives play in Hall, the player enabled at health 3, a save with Saved 1
        // and Checkpoint -1, room 1 clear on the map and the castle music.
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
        Assert.Equal("Hall", GameManager.Instance.currentRoom.name);
        Assert.True(GameManager.Instance.player.enabled);
        Assert.Equal(3, GameManager.Instance.player.health);
        Assert.Equal(1, PlayerPrefs.GetInt("Saved"));
        Assert.Equal(-1, PlayerPrefs.GetInt("Checkpoint"));
        Assert.Equal(Color.clear, MapRoom(1).color);
        Assert.Equal("Castle theme", Music());
    }

    [Fact]
    public void NewGameOnNormalShowsTheWholeMapAndAsksFirstOverASave()
    {
        NewGame("Normal");
        Assert.Equal(Color.white, MapRoom(2).color);

        // With the save kept, Continue is on and New Game asks first: No stays on the main menu,
        // while Yes opens the difficulty panel with Back selected.
        Host host = Play.Start(keepSave: true);
        Assert.True(On<Button>("Continue").IsInteractable());
        host.Do("click NewGame");
        Assert.StartsWith("Start a new game?", ModalPanel.Instance.question);
        host.Do("click No");
        Assert.Equal(Panel.MainMenu, UIManager.currentPanel);
        host.Do("click NewGame");
        host.Do("click Yes");
        Assert.Equal(Panel.Difficulty, UIManager.currentPanel);
        Assert.Equal("Back", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void ContinueAfterRestartLoadsDifficultyCheckpointRoomAndStats()
    {
        Host host = NewGame("Hardcore");
        Player player = GameManager.Instance.player;
        // Extra max health and shooting are saved at the single Checkpoint. Difficulty is set to
        // Casual after the restart, so Continue is seen to restore Hardcore.
        player.UpdateMaxHealth(2);
        player.canShoot = true;
        GameManager.Instance.SaveGame(Object.FindObjectsOfType<Checkpoint>().Single());

        host = Play.Start(keepSave: true);
        Settings.difficulty = Difficulty.Casual;
        host.Do("click Continue");
        host.Do("wait 2");

        player = GameManager.Instance.player;
        Assert.Equal(Difficulty.Hardcore, Settings.difficulty);
        Assert.Equal("Hall", GameManager.Instance.currentRoom.name);
        // The player returns at x -8, to one decimal, with health 5 and both canShoot and canTrig
        // on.
        Assert.Equal(-8, player.transform.position.x, 1);
        Assert.Equal(5, player.health);
        Assert.True(player.canShoot);
        Assert.True(player.canTrig);
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
    }

    [Fact]
    public void PauseFreezesPlayShowsProgressAndResumesWithTheKey()
    {
        Host host = NewGame("Casual");
        host.Do("Escape");

        Assert.Equal(Panel.Pause, UIManager.currentPanel);
        Assert.False(GameManager.Instance.player.enabled);
        // Pausing disables the player. Progress is 100 over the number of tracked objects,
        // formatted ".0", so with four it would read 25.0.
        Assert.Equal((100f / Tracker.Instance.trackedObjects.Length).ToString(".0"), On<Text>("Progress").text);
        Assert.Equal("1", On<Text>("JumpProgress").text);
        host.Do("Escape");
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
        Assert.True(GameManager.Instance.player.enabled);

        // Loading the checkpoint from the pause menu asks first; after Yes, play resumes within 3
        // with Hall loaded.
        host.Do("click Pause");
        host.Do("click Checkpoint");
        host.Do("click Yes");
        host.Do("wait 3");
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
        Assert.Contains("Loaded Hall", Play.log);

        // Leaving to the main menu also asks, then ends inGame and brings back the menu music.
        host.Do("Escape");
        host.Do("click MainMenu");
        host.Do("click Yes");
        host.Do("wait 2");
        Assert.Equal(Panel.MainMenu, UIManager.currentPanel);
        Assert.False(GameManager.Instance.inGame);
        Assert.Equal("Menu theme", Music());
    }

    [Fact]
    public void JournalBrowsesWrapsAndShowsUnlockedEntriesTranslated()
    {
        Host host = NewGame("Normal");
        // Entry 1, unlocked through entryUnlocked, opens first. RightArrow shows a locked entry as
        // "...", and two LeftArrows wrap from the first entry to #12.
        GameManager.Instance.entryUnlocked.Invoke(1);
        host.Do("Escape");
        host.Do("click Journal");
        var entry = On<TMPro.TextMeshProUGUI>("Entry");
        var journal = (JournalEntry[])Runtime.Get(Object.FindObjectsOfType<JournalPanel>().Single(), "journal");

        Assert.StartsWith(" An old alchemist's gun", entry.text);
        host.Do("RightArrow");
        Assert.Equal("...", entry.text);
        host.Do("LeftArrow");
        host.Do("LeftArrow");
        Assert.Equal("Entry #12", On<TMPro.TextMeshProUGUI>("EntryNo").text);
        // Ten DownArrow presses scroll the text, so the Scrollbar leaves its top value of 1.
        host.Do("DownArrow 10");
        Assert.True(On<Scrollbar>("Scrollbar").value < 1);
        host.Do("click Back");
        Assert.Equal(Panel.Pause, UIManager.currentPanel);

        // Unlocking ids 2 to 12 completes the journal, and JournalComplete is set within 0.02.
        for (int id = 2; id <= 12; id++)
            GameManager.Instance.entryUnlocked.Invoke(id);
        host.Do("wait 0.02");
        Steamworks.SteamUserStats.GetAchievement("JournalComplete", out bool scholar);
        Assert.True(scholar);

        // Text with no ']', here a key with no localization entry, is shown whole.
        journal[0].text = "lost page";
        host.Do("click Journal");
        Assert.Equal("lost page", entry.text);
        Assert.Empty(Runtime.exceptions);
    }

    [Fact]
    public void OptionsSetMixerScreenBloomAndLanguageAndKeepThemForTheNextStart()
    {
        Host host = Play.Start();
        host.Do("click Options");
        // Controls are set by name: master -20, resolution 1280x720, windowed, bloom off, language
        // Ru.
        host.Do("set Master -20");
        host.Do("set Resolution 1280x720");
        host.Do("set Window on");
        host.Do("set Bloom off");
        host.Do("set Language Ru");

        // The -20 reaches the mixer's masterVol, bloom is off on the main camera's
        // PostProcessingBehaviour, and the labels turn Russian.
        var mixer = (AudioMixer)Runtime.Get(Object.FindObjectsOfType<OptionsPanel>().Single(), "mixer");
        mixer.GetFloat("masterVol", out float master);
        Assert.Equal(-20, master);
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.False(Camera.main.GetComponent<PostProcessingBehaviour>().enabled);
        Assert.Equal("Главное меню", On<Button>("MainMenu").GetComponentInChildren<Text>().text);

        // After a restart the resolution and language hold, and the Master slider and Bloom toggle
        // are read back.
        host = Play.Start(keepSave: true);
        Assert.Equal(1280, Screen.width);
        Assert.Equal("Новая игра", On<Button>("NewGame").GetComponentInChildren<Text>().text);
        host.Do("click Options");
        Assert.Equal(-20, On<Slider>("Master").value);
        Assert.False(On<Toggle>("Bloom").isOn);
    }

    [Fact]
    public void DeleteSaveAsksThenClearsTheSave()
    {
        NewGame("Normal");
        Host host = Play.Start(keepSave: true);
        host.Do("click Options");
        // Deleting the save asks first; after Yes, Saved is 0 and Continue is off again.
        host.Do("click DeleteSave");
        host.Do("click Yes");
        host.Do("click MainMenu");

        Assert.Equal(0, PlayerPrefs.GetInt("Saved"));
        Assert.False(On<Button>("Continue").IsInteractable());
    }

    [Fact]
    public void KeyBindingsRebindResetAndAreReadBackAtTheNextStart()
    {
        Host host = Play.Start();
        host.Do("click Options");
        host.Do("click KeyBindings");
        // A binding button takes the next key pressed: W goes to the first jump slot and is shown
        // on its label, then K goes to the second right slot.
        host.Do("click Jump1");
        host.Do("W");
        Assert.Equal("W", On<Button>("Jump1").GetComponentInChildren<Text>().text);
        host.Do("click Right2");
        host.Do("K");
        host.Do("click Back");

        // Both bindings are read back after a restart. Reset with Yes restores Space for the first
        // jump and RightArrow for the second right slot.
        host = Play.Start(keepSave: true);
        Assert.Equal(KeyCode.W, Controller.Instance.jump.key[0]);
        Assert.Equal(KeyCode.K, Controller.Instance.right.key[1]);
        host.Do("click Options");
        host.Do("click KeyBindings");
        host.Do("click Reset");
        host.Do("click Yes");
        Assert.Equal("Space", On<Button>("Jump1").GetComponentInChildren<Text>().text);
        Assert.Equal(KeyCode.RightArrow, Controller.Instance.right.key[1]);
    }

    [Fact]
    public void CreditsReturnLinksOpenAndQuitAsksThenEnds()
    {
        Host host = Play.Start();
        host.Do("click Credits");
        Assert.Equal(Panel.Credits, UIManager.currentPanel);
        host.Do("click MainMenu");
        // Each of the three link buttons logs one line starting with Opening.
        host.Do("click Feedback");
        host.Do("click Social");
        host.Do("click Store");
        Assert.Equal(3, Play.log.Count(l => l.StartsWith("Opening https://")));

        // Quit asks first: No leaves quitRequested false with NewGame selected again, and Yes sets
        // it.
        host.Do("click Quit");
        host.Do("click No");
        Assert.False(Runtime.quitRequested);
        Assert.Equal("NewGame", EventSystem.current.currentSelectedGameObject.name);
        host.Do("click Quit");
        host.Do("click Yes");
        Assert.True(Runtime.quitRequested);
    }
}
