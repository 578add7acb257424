/*
 * Runs the game session: starting a new game, continuing a saved one, saving and loading through
 * PlayerPrefs, moving between rooms, pausing, and playing the ending. Start finds the Player,
 * disables it, closes every room and loads the key bindings, then hooks ShowEnding to messageOver.
 * Save and load share one key scheme: each power-up and dialog is stored under its name plus "_"
 * plus its position, the player and gun stats under fixed Player_ and Gun_ keys, and "Checkpoint"
 * holds an index into rooms, or -1 for firstRoom. The ending has two steps: End sets ended and
 * shows a message, and the next time messageOver fires, ShowEnding plays the good or the bad
 * video.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;
using Alchemy;

public class GameManager : Singleton<GameManager>
{
    public Room[] rooms;
    [Space(10)]
    public Room firstRoom;
    [Space(10)]
    public bool inGame;
    [HideInInspector]
    public Player player;
    private Controller controller;

    public bool debug;

    public ResolutionChanged resolutionChanged = new ResolutionChanged();
    public MessageOver messageOver = new MessageOver();
    public JournalEntryUnlocked entryUnlocked = new JournalEntryUnlocked();
    public JournalEntryLocked entryLocked = new JournalEntryLocked();

    [SerializeField]
    private VideoClip goodEndVid;
    [SerializeField]
    private VideoClip badEndVid;

    [HideInInspector]
    public string lvlName = string.Empty;

    private bool ended;

    [Space(10)]
    [Header("Ending")]
    [SerializeField]
    private string badEnding = ":(";
    [SerializeField]
    private string goodEnding = ":D";

    private bool showGoodEnding = true;

    private Map map;

    [HideInInspector]
    public Room currentRoom;


    /// <summary>
    /// Awake caches the Controller and Map singletons before any Start runs, so GetKeys in Start
    /// can already use controller. It also fixes physics at 50 steps a second and applies a saved
    /// "Language" value when there is one.
    /// </summary>
    private void Awake()
    {
        Time.fixedDeltaTime = 0.02f;
        Settings.adsRemoved = true;

        if (PlayerPrefs.HasKey("Language"))
            Settings.language = PlayerPrefs.GetInt("Language");

        controller = Controller.Instance;
        map = Map.Instance;
    }

    private void Start()
    {
        Utils.SetObject<Player>(out player);

        // A player death only switches to the Dead panel; the Entity argument is ignored.
        player.diedEvent.AddListener((Entity) => {
            UIManager.SetPanel(Panel.Dead);
        });

        // The player stays disabled while the main menu is up; ContinueGame enables it again
        // during its fade.
        player.enabled = false;

        if (!firstRoom)
        {
            Debug.LogWarning("firstRoom is not assigned to GameManager! Searching for one...");
            Utils.SetObject<Room>(out firstRoom);
        }

        // With setRooms true, every active room gets SetRoom before it is disabled.
        CloseAllRooms(true);
        // Saved bindings replace the controller defaults before any input is read.
        GetKeys();
        messageOver.AddListener(ShowEnding);
    }

    /// <summary>
    /// If a save exists ("Saved" is 1), a modal asks for confirmation: confirming opens the
    /// Difficulty panel and declining does nothing. With no save it opens the Difficulty panel at
    /// once.
    /// </summary>
    public void NewGameRequest()
    {
        if (PlayerPrefs.HasKey("Saved") && PlayerPrefs.GetInt("Saved") == 1)
        {
            Message m = new Message(
                        Localizer.Instance.Get("start new game", "-"),
                        () => { UIManager.SetPanel(Panel.Difficulty); },
                        () => { }, null, null
                );
            ModalPanel.Instance.Register(m);
        }
        else
        {
            UIManager.SetPanel(Panel.Difficulty);
        }
    }

    /// <summary>
    /// ClearSave must come first, because it resets stats and marks every power-up and dialog
    /// active. The closing SaveGame is called with no checkpoint, so it writes "Saved" 1 and
    /// "Checkpoint" -1 for the new game.
    /// </summary>
    public void NewGame()
    {
        ClearSave();
        ended = false;

        // Only Normal unlocks the whole map; every other difficulty starts with it locked.
        if (Settings.difficulty != Difficulty.Normal)
            map.LockAll();
        else
            map.UnlockAll();

        player.Resurrect();
        AchievementTracker.Instance.Initialize();
        GoToRoom(firstRoom, 0);
        inGame = true;
        SaveGame();
    }

    public void QuitToMainMenu()
    {
        // Entities are enabled again first, which undoes a Pause, before the fade steps close the
        // rooms, disable the player and show the main menu.
        Entity[] entities = FindObjectsOfType<Entity>();
        foreach(Entity ent in entities)
        { ent.enabled = true; }


        UIManager.Instance.Fade(
            delegate ()
            {
                CloseAllRooms(true);
            },
            delegate () { player.enabled = false; },
            delegate () { UIManager.SetPanel(Panel.MainMenu); },
            delegate () { inGame = false; }
        );
    }

    /// <summary>
    /// Disables every active room and leaves rooms on inactive GameObjects as they are. Null
    /// entries are logged and skipped, and a null or empty array only clears currentRoom.
    /// </summary>
    public void CloseAllRooms(bool setRooms = false)
    {
        if (rooms != null && rooms.Length > 0)
        {
            foreach (Room ro in rooms)
            {
                if (!ro)
                {
                    Debug.LogWarning("Room is null!");
                    continue;
                }

                if (ro.gameObject.activeSelf)
                {
                    if (setRooms)
                        ro.SetRoom();
                    ro.enabled = false;
                }
            }
        }
        currentRoom = null;
    }

    /// <summary>
    /// Closing all rooms first means the target is the only enabled room. entranceIndex goes to
    /// SetPlayer, and lvlName takes the room name, which the debug overlay in OnGUI shows.
    /// </summary>
    public void GoToRoom(Room room, int entranceIndex = 0)
    {
        CloseAllRooms();        
        room.enabled = true;
        room.SetPlayer(entranceIndex);
        Tracker.Instance.RegisterProgress(room.gameObject);
        lvlName = room.name;
        currentRoom = room;
    }

    public void Pause()
    {
        // FindObjectsOfType only returns components on active objects, so an entity activated
        // while paused stays enabled.
        Entity[] entities = FindObjectsOfType<Entity>();
        foreach(Entity ent in entities)
        { ent.enabled = false; }

        UIManager.SetPanel(Panel.Pause);
    }

    public void Resume()
    {
        UIManager.SetPanel(Panel.InGame);

        Entity[] entities = FindObjectsOfType<Entity>();
        foreach(Entity ent in entities)
        { ent.enabled = true; }
    }

    /// <summary>
    /// The fade steps enable and revive the player, start the load coroutine and switch to the
    /// in-game panel; the load itself finishes later inside LoadGameCoroutine.
    /// </summary>
    public void ContinueGame()
    {
        UIManager.Instance.Fade(
            delegate () { player.enabled = true; player.Resurrect(); },
            delegate () { LoadGame(); },
            delegate () { UIManager.SetPanel(Panel.InGame); }
            );
    }

    /// <summary>
    /// Puts the player and gun back to starting values (one jump, no wall jumps, 3 health, nothing
    /// unlocked, gun 1 damage, speed 10, lifetime 2) and writes the same values to PlayerPrefs, so
    /// a later load gives the same fresh state.
    /// </summary>
    public void ClearSave()
    {
        player.defaultWallJumpCount = 0;
        player.defaultJumpCount = 1;
        player.maxHealth = 3;
        player.canShoot = false;
        player.canSprint = false;
        player.canPush = false;
        player.gun.hitPoint = 1;
        player.gun.bulletSpeed = 10;
        player.gun.bulletLifetime = 2;

        PlayerPrefs.SetInt("Player_WallJumpCount", 0);
        PlayerPrefs.SetInt("Player_JumpCount", 1);
        PlayerPrefs.SetInt("Player_maxHealth", 3);
        PlayerPrefs.SetInt("Player_canShoot", 0);
        PlayerPrefs.SetInt("Player_canSprint", 0);
        PlayerPrefs.SetInt("Player_canPush", 0);
        PlayerPrefs.SetInt("Gun_hitPoint", 1);
        PlayerPrefs.SetFloat("Gun_bulletSpeed", 10);
        PlayerPrefs.SetFloat("Gun_bulletLifeTime", 2);
        PlayerPrefs.SetInt("Checkpoint", -1);

        foreach (Room r in rooms)
        {
            foreach (PowerUp pu in r.powerUps)
            {
                // The key depends on the object's name and its position text, so it only matches
                // while both stay the same between save and load.
                PlayerPrefs.SetInt(pu.name + "_" + pu.transform.position.ToString(), 1);
                pu.active = true;
                pu.Reset();
            }

            foreach (Dialog d in r.dialogs)
            {
                PlayerPrefs.SetInt(d.name + "_" + d.transform.position.ToString(), 1);
                d.active = true;
                d.Reset();
            }
        }

        // "Saved" 0 stops NewGameRequest from asking for confirmation until SaveGame runs again.
        PlayerPrefs.SetInt("Saved", 0);
        Tracker.Instance.Initialize();
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes each power-up's and dialog's active flag as 1 or 0, then the difficulty and the
    /// player and gun stats, then the checkpoint's room index, then flushes with PlayerPrefs.Save.
    /// </summary>
    public void SaveGame(Checkpoint checkPoint = null)
    {
        foreach (Room r in rooms)
        {
            foreach (PowerUp pu in r.powerUps)
            {
                PlayerPrefs.SetInt(pu.name + "_" + pu.transform.position.ToString(), pu.active ? 1 : 0);
            }

            foreach (Dialog d in r.dialogs)
            {
                PlayerPrefs.SetInt(d.name + "_" + d.transform.position.ToString(), d.active ? 1 : 0);
            }
        }

        PlayerPrefs.SetInt("Saved", 1);
        PlayerPrefs.SetInt("Difficulty", (int)Settings.difficulty);
        PlayerPrefs.SetInt("Player_WallJumpCount", player.defaultWallJumpCount);
        PlayerPrefs.SetInt("Player_JumpCount", player.defaultJumpCount);
        PlayerPrefs.SetInt("Player_maxHealth", player.maxHealth);
        PlayerPrefs.SetInt("Player_canShoot", player.canShoot ? 1 : 0);
        PlayerPrefs.SetInt("Player_canSprint", player.canSprint ? 1 : 0);
        PlayerPrefs.SetInt("Player_canPush", player.canPush ? 1 : 0);

        PlayerPrefs.SetInt("Gun_hitPoint", player.gun.hitPoint);
        PlayerPrefs.SetFloat("Gun_bulletSpeed", player.gun.bulletSpeed);
        PlayerPrefs.SetFloat("Gun_bulletLifeTime", player.gun.bulletLifetime);

        // -1 remains when there is no checkpoint or its room is not in rooms. For example, a
        // checkpoint whose currentRoom is rooms[2] stores 2.
        int index = -1;

        // Unity's bool conversion is false for a null or destroyed Checkpoint.
        if(checkPoint)
        {
            for (int i = 0; i < rooms.Length; i++)
            {
                if(checkPoint.currentRoom == rooms[i])
                {
                    index = i;
                    break;
                }
            }
        }

        PlayerPrefs.SetInt("Checkpoint", index);

        Tracker.Instance.SaveProgress();
        AchievementTracker.Instance.SaveAchievements();
        PlayerPrefs.Save();

        Debug.Log("Saved in " + (checkPoint ? checkPoint.currentRoom.name : "0"));
    }

    public void LoadGame()
    {
        // A coroutine is needed because loading waits between steps.
        StartCoroutine(LoadGameCoroutine());
    }

    /// <summary>
    /// Runs in this order: difficulty and map lock, entering the room, a 0.1 s wait, restoring
    /// power-ups and dialogs, progress, player stats and revival, a 1 s wait, and finally allowing
    /// triggers and marking the game as running.
    /// </summary>
    private IEnumerator LoadGameCoroutine()
    {
        // GetInt returns 0 when "Difficulty" has never been saved.
        Settings.difficulty = (Difficulty)PlayerPrefs.GetInt("Difficulty");

        // Only Normal unlocks the whole map; every other difficulty locks it, as in NewGame.
        if (Settings.difficulty == Difficulty.Casual || Settings.difficulty == Difficulty.Hardcore)
            map.LockAll();
        else if (Settings.difficulty == Difficulty.Normal)
            map.UnlockAll();

        ended = false;
        // canTrig stays false for the whole load and only turns true after the final one-second
        // wait.
        player.canTrig = false;

        int index = PlayerPrefs.GetInt("Checkpoint");

        if (index >= 0)
        {
            // The flag is set before GoToRoom, so the room already has it when the player is
            // placed.
            rooms[index].startFromCheckpoint = true;
            GoToRoom(rooms[index], 0);
        }
        else
        {
            GoToRoom(firstRoom, 0);
        }

        yield return new WaitForSeconds(0.1f);

        foreach (Room r in rooms)
        {
            foreach (PowerUp pu in r.powerUps)
            {
                if (PlayerPrefs.HasKey(pu.name + "_" + pu.transform.position.ToString()))
                {
                    // A flag stored as 1 makes the object active, and any other value makes it
                    // inactive. An object with no stored key is logged and left as it is.
                    pu.active = PlayerPrefs.GetInt(pu.name + "_" + pu.transform.position.ToString()) == 1;

                    pu.Reset();
                }
                else
                {
                    Debug.LogError("Cannot find a key: " + pu.name + "_" + pu.transform.position.ToString());
                }
            }

            foreach (Dialog d in r.dialogs)
            {
                if (PlayerPrefs.HasKey(d.name + "_" + d.transform.position.ToString()))
                {
                    d.active = PlayerPrefs.GetInt(d.name + "_" + d.transform.position.ToString()) == 1;
                    d.Reset();
                }
                else
                {
                    Debug.LogError("Cannot find a key: " + d.name + "_" + d.transform.position.ToString());
                }
            }
        }

        Tracker.Instance.LoadProgress();

        // Start is called by hand before the stats are applied, so the saved values are the ones
        // left in place.
        player.Start();

        player.defaultWallJumpCount = PlayerPrefs.GetInt("Player_WallJumpCount");
        player.defaultJumpCount = PlayerPrefs.GetInt("Player_JumpCount");
        // Health is filled to the saved maximum.
        player.maxHealth = player.health = PlayerPrefs.GetInt("Player_maxHealth");
        player.canShoot = PlayerPrefs.GetInt("Player_canShoot") == 1;
        player.canSprint = PlayerPrefs.GetInt("Player_canSprint") == 1;
        player.canPush = PlayerPrefs.GetInt("Player_canPush") == 1;
        player.gun.hitPoint = PlayerPrefs.GetInt("Gun_hitPoint");
        player.gun.bulletSpeed = PlayerPrefs.GetFloat("Gun_bulletSpeed");
        player.gun.bulletLifetime = PlayerPrefs.GetFloat("Gun_bulletLifeTime");
        player.Resurrect();

        yield return new WaitForSeconds(1);

        player.canTrig = true;
        inGame = true;

        AchievementTracker.Instance.Initialize();

        Debug.Log("Loaded " + lvlName);
    }

    private void OnGUI()
    {
        // The debug overlay shows the current room name in a 200 by 30 box centred at the top of
        // the screen.
        if (debug)
            GUI.Box(new Rect(Screen.width / 2 - 100, 20, 200, 30), lvlName);
    }

    /// <summary>
    /// The good ending needs progress above 0.99: 0.995 gives the good video, 0.98 the bad one.
    /// Setting ended makes the next messageOver start the ending.
    /// </summary>
    public void End()
    {
        Tracker.Instance.CalculateProgress();
        
        showGoodEnding = Tracker.Instance.progress > 0.99f;

        ended = true;
        UIManager.SetMessage(Localizer.Instance.Get("ending", "-"));
    }

    private void ShowEnding()
    {
        // Without the ended check, every finished message would start the ending.
        if (ended)
        {
            StartCoroutine(EndingCoroutine());
        }
    }

    private IEnumerator EndingCoroutine()
    {
        UIManager.SetEndingVideo(showGoodEnding ? goodEndVid : badEndVid);
        player.enabled = false;
        // Pause freezes entities and shows the Pause panel. After the end-of-frame wait, the
        // Ending panel replaces it.
        Pause();

        yield return new WaitForEndOfFrame();

        UIManager.SetEndingMessage(Localizer.Instance.Get(showGoodEnding ? goodEnding : badEnding, "-"));
        UIManager.SetPanel(Panel.Ending);

        EventTracker.achievementProgress.Invoke(AchievementType.FinishTheGame);
    }

    /// <summary>
    /// Loads both bindings for each of the seven actions. A binding with no saved value keeps its
    /// current key, and updateKeys is invoked at the end.
    /// </summary>
    public void GetKeys()
    {
        GetKey(ref controller.right.key[0], "rightB_1");
        GetKey(ref controller.right.key[1], "rightB_2");
        GetKey(ref controller.left.key[0], "leftB_1");
        GetKey(ref controller.left.key[1], "leftB_2");
        GetKey(ref controller.jump.key[0], "jumpB_1");
        GetKey(ref controller.jump.key[1], "jumpB_2");
        GetKey(ref controller.shoot.key[0], "shootB_1");
        GetKey(ref controller.shoot.key[1], "shootB_2");
        GetKey(ref controller.sprint.key[0], "sprintB_1");
        GetKey(ref controller.sprint.key[1], "sprintB_2");
        GetKey(ref controller.pause.key[0], "pauseB_1");
        GetKey(ref controller.pause.key[1], "pauseB_2");
        GetKey(ref controller.action.key[0], "actionB_1");
        GetKey(ref controller.action.key[1], "actionB_2");

        Controller.Instance.updateKeys.Invoke();
    }

    /// <summary>
    /// Writes each binding as its KeyCode name and flushes it to disk.
    /// </summary>
    public void SetKeys()
    {
        SetKey(controller.right.key[0], "rightB_1");
        SetKey(controller.right.key[1], "rightB_2");
        SetKey(controller.left.key[0], "leftB_1");
        SetKey(controller.left.key[1], "leftB_2");
        SetKey(controller.jump.key[0], "jumpB_1");
        SetKey(controller.jump.key[1], "jumpB_2");
        SetKey(controller.shoot.key[0], "shootB_1");
        SetKey(controller.shoot.key[1], "shootB_2");
        SetKey(controller.sprint.key[0], "sprintB_1");
        SetKey(controller.sprint.key[1], "sprintB_2");
        SetKey(controller.pause.key[0], "pauseB_1");
        SetKey(controller.pause.key[1], "pauseB_2");
        SetKey(controller.action.key[0], "actionB_1");
        SetKey(controller.action.key[1], "actionB_2");

        PlayerPrefs.Save();
    }

    void SetKey(KeyCode k, string keyName)
    => PlayerPrefs.SetString(keyName, k.ToString());

    void GetKey(ref KeyCode k, string keyName)
    {
        if (PlayerPrefs.HasKey(keyName))
            k = (KeyCode)System.Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString(keyName));
    }

    private void Update()
    {
        // In debug mode, F5 rebinds the primary right key to K and saves it, and F6 reloads the
        // bindings from PlayerPrefs.
        if(debug)
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                controller.right.key[0] = KeyCode.K;
                SetKeys();
            }

            if(Input.GetKeyDown(KeyCode.F6))
            {
                GetKeys();
            }
        }
    }
}
