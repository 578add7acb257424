/*
 * Drives the game through Play.Start and Host.Do commands and checks the results through Play.log
 * lines, PlayerPrefs, Steam achievement state, Tracker progress, Cam borders, Localizer output and
 * Controller key ids. NewGame and Continue are the two ways into a run. Continue passes keepSave,
 * so whatever an earlier step saved is read back. Unlocks counts log lines, so tests that restart
 * expect counts to begin again from zero.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using A = AchievementType;

/// <summary>The rules the jobs rest on (achievements, progress, camera limits, translation, key icons), through src/ in the example's scene.</summary>
public class RuleTests
{
    /// <summary>
    /// A fresh run with no kept save: New Game, then Casual, then two seconds of waiting before the
    /// test acts.
    /// </summary>
    private static Host NewGame()
    {
        Host host = Play.Start();
        host.Do("click NewGame");
        host.Do("click Casual");
        host.Do("wait 2");
        return host;
    }

    private static Host Continue()
    {
        Host host = Play.Start(keepSave: true);
        host.Do("click Continue");
        host.Do("wait 2");
        return host;
    }

    /// <summary>
    /// Only exact "Unlocking " lines count, so a passing test needs each count to be exactly 0 or
    /// 1.
    /// </summary>
    private static int Unlocks(A type) => Play.log.Count(l => l == "Unlocking " + type);

    /// <summary>Sends `times` pickups of `type`; `unlocks` must come with the last one and not before.</summary>
    private static void Pick(A type, int times, A unlocks)
    {
        // The zero check runs before each send, so an unlock caused too early fails on the next
        // send. With times 1, only the starting zero is checked.
        for (int i = 0; i < times; i++)
        {
            Assert.Equal(0, Unlocks(unlocks));
            EventTracker.achievementProgress.Invoke(type);
        }
        Assert.Equal(1, Unlocks(unlocks));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void PickupsUnlockAtTheirCountsTheLastCompletionGivesItemsCollectedAndUnlocksAreSavedAndSentToSteam(int rotation)
    {
        Host host = NewGame();
        // As the debuff does: no jumps left, then the tracker restarts its counters from the stats.
        UnityEngine.Object.FindObjectOfType<Player>().UpdateJumpCount(-50);
        AchievementTracker.Instance.Initialize();
        // Each entry completes one pickup group, and rotation changes which group finishes last.
        // For rotation 1 the order is jump, life, then bomb, and ItemsCollected must stay at 0
        // until the bomb group is done.
        Action[] completions =
        {
            () => { Pick(A.BombPowerUp, 1, A.BombPowerUp); Pick(A.BombPowerUp, 2, A.ExplosiveUpgradesComplete); },
            () => { Pick(A.JumpPowerUp, 1, A.JumpPowerUp); Pick(A.JumpPowerUp, 1, A.DoubleJumpPowerUp); },
            () => Pick(A.LifeUpgradesComplete, 4, A.LifeUpgradesComplete), // maxHealth 3: the pickup at 6
        };
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal(0, Unlocks(A.ItemsCollected));
            completions[(i + rotation) % 3]();
        }
        Assert.Equal(1, Unlocks(A.ItemsCollected));
        EventTracker.achievementProgress.Invoke(A.JumpPowerUp); // past the double jump: only counts
        // The save and Steam checks below come only after this short wait.
        host.Do("wait 0.02");

        // Six unlocks: BombPowerUp, ExplosiveUpgradesComplete, JumpPowerUp, DoubleJumpPowerUp,
        // LifeUpgradesComplete and ItemsCollected.
        Assert.Equal(6, Play.log.Count(l => l.StartsWith("Unlocking ")));
        Assert.Equal(1, PlayerPrefs.GetInt("AchievementsSaved"));
        // Every enum value is checked, so an achievement that stayed locked must also be 0 in
        // PlayerPrefs, unset on Steam and missing from the log.
        foreach (A type in Enum.GetValues(typeof(A)))
        {
            bool unlocked = Unlocks(type) == 1;
            Assert.Equal(unlocked ? 1 : 0, PlayerPrefs.GetInt(type.ToString()));
            SteamUserStats.GetAchievement(type.ToString(), out bool onSteam);
            Assert.Equal(unlocked, onSteam);
            Assert.Equal(unlocked, Play.log.Contains("Should be unlocked: " + type));
        }
    }

    [Fact]
    public void FinishUnlocksOnceFullCompletionOnlyAtFullProgressAndSavedUnlocksAreReadBack()
    {
        NewGame();
        EventTracker.achievementProgress.Invoke(A.FinishTheGame);
        Assert.Equal(1, Unlocks(A.FinishTheGame));
        Assert.Equal(0, Unlocks(A.FullCompletion));

        // The restart must read the saved unlock back, and the log shows this as "FinishTheGame:
        // 1".
        Continue();
        Assert.Contains("FinishTheGame: 1", Play.log);
        // Registering every tracked object brings progress to full. Finishing again then gives
        // only FullCompletion, because FinishTheGame is already unlocked.
        foreach (GameObject tracked in Tracker.Instance.trackedObjects)
            Tracker.Instance.RegisterProgress(tracked);
        EventTracker.achievementProgress.Invoke(A.FinishTheGame);
        Assert.Equal(0, Unlocks(A.FinishTheGame));
        Assert.Equal(1, Unlocks(A.FullCompletion));
    }

    [Fact]
    public void ProgressCountsTrackedObjectsOnceIgnoresOthersAndSurvivesARestart()
    {
        NewGame();
        Tracker tracker = Tracker.Instance;
        // Each tracked object is worth one share; the starting room already counts for one at the
        // start.
        float one = 1f / tracker.trackedObjects.Length;
        Assert.Equal(one, tracker.progress, 3); // the first room

        // The Player is not tracked, so it only logs a warning and leaves progress as it was.
        tracker.RegisterProgress(UnityEngine.Object.FindObjectOfType<Player>().gameObject);
        Assert.Contains("Warning: Trying to progress with unregistered object: Player", Play.log);
        Assert.Equal(one, tracker.progress, 3);

        GameObject cellar = GameManager.Instance.rooms[1].gameObject;
        tracker.RegisterProgress(cellar);
        // A repeated registration of the same room adds nothing.
        tracker.RegisterProgress(cellar);
        Assert.Equal(2 * one, tracker.progress, 3);
        // Progress must be saved before the restart, or Continue would not read it back.
        tracker.SaveProgress();

        Continue();
        Assert.Equal(2 * one, Tracker.Instance.progress, 3);
    }

    [Fact]
    public void CameraLimitsCollapseWhenInvertedAndFollowTheRoom()
    {
        // When the limits are inverted, each pair collapses to its midpoint: left 10 and right 4
        // give 7 for both, and bottom 9 and top 1 give 5 for both.
        Cam.SetBorders(10, 4, 1, 9);
        Assert.Equal((7f, 7f, 1f, 9f), (Cam.minLeft, Cam.maxRight, Cam.minHeight, Cam.maxHeight));
        Cam.SetBorders(-1, 1, 9, 1);
        Assert.Equal((-1f, 1f, 5f, 5f), (Cam.minLeft, Cam.maxRight, Cam.minHeight, Cam.maxHeight));

        Host host = NewGame();
        // Hall: walls at x ±15, floor -0.5, ceiling 8; the view is 17.78 x 10, too high for the room.
        float half = 10f * 1920 / 1080 / 2;
        Assert.Equal(-15 + half, Cam.minLeft, 3);
        Assert.Equal(15 - half, Cam.maxRight, 3);
        Assert.Equal(3.75f, Cam.minHeight, 3);
        Assert.Equal(3.75f, Cam.maxHeight, 3);

        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[0], 1); // as the Cellar's door does: at x 11
        host.Do("wait 2");
        Vector3 cam = Camera.main.transform.position;
        // The camera stops at maxRight ≈ 6.111 and does not follow on toward the entry point.
        Assert.InRange(cam.x, Cam.maxRight - 0.05f, Cam.maxRight + 0.001f); // not on to x 10 (11 less the dead zone)
        Assert.Equal(3.75f, cam.y, 2);

        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]); // as a door does: the Cellar, 100 to the right
        // The Cellar's limits are the Hall's limits moved 100 to the right.
        Assert.Equal(100 - 15 + half, Cam.minLeft, 3);
        Assert.Equal(100 + 15 - half, Cam.maxRight, 3);
    }

    [Fact]
    public void LocalizerTranslatesFallsBackToEnglishAndReturnsUnknownNames()
    {
        Play.Start();
        Localizer localizer = Localizer.Instance;
        Assert.Equal("Новая игра", localizer.Get("new game", "Ru"));
        // There is no De text, so the English text is returned and an error is logged.
        Assert.Equal("New Game", localizer.Get("new game", "De"));
        Assert.Contains("Error: No De translation of New Game", Play.log);
        // An unknown name comes back unchanged.
        Assert.Equal("no such text", localizer.Get("no such text"));
        Assert.Contains("Error: No localization entry named no such text", Play.log);

        Text label = GameObject.FindObjectsOfType<Button>().Single("NewGame").GetComponentInChildren<Text>();
        Assert.Equal("New Game", label.text);
        // Changing the language relabels the existing button and also becomes the default for Get.
        localizer.ChangeLanguage("Tr");
        Assert.Equal("Yeni Oyun", label.text);
        Assert.Equal("Yeni Oyun", localizer.Get("new game"));
    }

    [Fact]
    public void KeyIdsComeFromTheKeysOrFromTheFirstMatchingButtonSprite()
    {
        Play.Start();
        Controller controller = Controller.Instance;
        // The array is indexed by the enum's numeric value, so its order must match KeyType's
        // order.
        int[] ids = { 3, 2, 4, 5, 6, 7, 8 }; // Right, Left, Jump, Shoot, Sprint, Pause, Action, as the scene sets them
        foreach (KeyType k in Enum.GetValues(typeof(KeyType)))
            Assert.Equal(ids[(int)k], controller.GetKeyID(k));
        // A key value outside the enum gives 23.
        Assert.Equal(23, controller.GetKeyID((KeyType)99));

        UnityEngine.Runtime.Set(controller, "buttonSprites", new[] {
            new ButtonSprites { key = KeyCode.Joystick1Button5, spriteId = 40 },
            new ButtonSprites { key = KeyCode.Joystick1Button0, spriteId = 42 },
            new ButtonSprites { key = KeyCode.Space, spriteId = 50 },
            new ButtonSprites { key = KeyCode.Joystick1Button5, spriteId = 41 } });
        // This switches GetKeyID from the keys' own ids to the buttonSprites table.
        controller.xbController = true;
        // Joystick1Button5 appears twice, and the first entry (40) wins over the later one (41).
        Assert.Equal(40, controller.GetKeyID(KeyType.Shoot)); // the first entry for that code
        Assert.Equal(50, controller.GetKeyID(KeyType.Jump));  // the key's first code (Space) before its pad code
        Assert.Equal(3, controller.GetKeyID(KeyType.Right));  // no entry: the key's own id
    }
}
