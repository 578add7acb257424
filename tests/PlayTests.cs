/*
 * Plays the example's level from start to finish. Play.Start returns a Host whose Do commands
 * click named UI buttons, wait a number of seconds or press keys; a count may follow the key name,
 * and + joins keys pressed together. NewGame starts a run at the chosen difficulty and waits out
 * the transition. At and X place and measure the player relative to the current room's origin, and
 * Pick walks the player into a pick-up and closes its message. Tests often jump between rooms with
 * GoToRoom, and they read or write private state by field name through Runtime.Get and
 * Runtime.Set.
 */
using System.Linq;
using Alchemy;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs of play in the example's level, driven with the keys a user presses.</summary>
public class PlayTests
{
    /// <summary>
    /// Read through GameManager each time, so it always gives the player of the current run,
    /// including after a restart.
    /// </summary>
    private static Player player => GameManager.Instance.player;

    private static Host NewGame(string difficulty = "Casual")
    {
        Host host = Play.Start();
        host.Do("click NewGame");
        host.Do("click " + difficulty);
        host.Do("wait 2");
        return host;
    }

    /// <summary>Puts the player at x in the current room, standing on its floor.</summary>
    private static void At(float x, float y = 0)
    {
        player.transform.position = GameManager.Instance.currentRoom.transform.position + new Vector3(x, y);
    }

    /// <summary>
    /// Horizontal offset from the current room's origin, so the expected values hold wherever the
    /// level places each room.
    /// </summary>
    private static float X => player.transform.position.x - GameManager.Instance.currentRoom.transform.position.x;

    private static T Named<T>(string name) where T : Component
    {
        // Picks the one component of type T on an object with that name.
        return Object.FindObjectsOfType<T>().Single(name);
    }

    private static void Pick(Host host, float x)
    {
        // Starts one unit left of the pick-up at x and walks right into it. The 1.2 s wait
        // outlasts the message's lock on movement, so Return then closes the message and gives
        // control back, as the power-up test checks step by step.
        At(x - 1);
        host.Do("D 8");
        host.Do("wait 1.2");
        host.Do("Return");
    }

    [Fact]
    public void WalkJumpLandAndWallsBlock()
    {
        Host host = NewGame();
        // After D 20 the player is expected between -10.2 and -10 from the room's origin, and
        // walking leaves dust objects behind.
        host.Do("D 20");
        Assert.InRange(X, -10.2f, -10);
        Assert.True(Object.FindObjectsOfType<DisableObject>().Length > 0);

        // A long hold of Space reaches full height. A single tap after landing must peak lower, so
        // jump height depends on how long Space is held.
        host.Do("Space 30");
        float high = player.transform.position.y;
        host.Do("wait 1");
        Assert.Equal(0, player.transform.position.y, 2);
        host.Do("Space");
        host.Do("wait 0.1");
        Assert.True(player.transform.position.y < high);

        // Pressing Space again after a shorter hold leaves the player still in the air, and one
        // second later the player has landed at y 0.
        host.Do("Space 15");
        host.Do("Space");
        Assert.True(player.transform.position.y > 0);
        host.Do("wait 1");
        Assert.Equal(0, player.transform.position.y, 2);

        // Walls and ceilings block. Walking right from 13.5 stops short of 14.6, and a jump from y
        // 6.4 stays below 7.
        At(13.5f);
        host.Do("D 30");
        Assert.True(X < 14.6f);
        At(0, 6.4f);
        host.Do("Space 20");
        Assert.True(player.transform.position.y < 7);
    }

    [Fact]
    public void DoubleJumpAndSprintComeWithTheirPowerUps()
    {
        Host host = NewGame();
        // Walking right runs into the gun pick-up, and the wait and Return close its message. Two
        // jumps with only the default single jump leave defaultJumpCount at 1.
        host.Do("D 60");
        host.Do("wait 1.2");
        host.Do("Return");
        host.Do("Space 4");
        host.Do("Space 4");
        Assert.Equal(1, player.defaultJumpCount);

        // The double jump lies in the second room at -8. Once it is taken, pressing Space again
        // mid-jump must carry the player more than a unit above the first jump's height and raise
        // jump dust.
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        Pick(host, -8);
        Assert.Equal(2, player.defaultJumpCount);
        host.Do("wait 1");
        host.Do("Space 4");
        float first = player.transform.position.y;
        host.Do("Space 10");
        Assert.True(player.transform.position.y > first + 1);
        Assert.True(Object.FindObjectsOfType<DisableObject>().Any(d => d.name.StartsWith("JumpDust")));

        // The sprint pick-up lies at -8 in the third room.
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[2]);
        host.Do("wait 1");
        Pick(host, -8);
        Assert.True(player.canSprint);
        host.Do("wait 1");
        At(-10);
        host.Do("D+LeftShift 10");
        // Holding D with LeftShift for 10 must advance the player between 9 × 0.15 and 10 × 0.15
        // from -10.
        Assert.InRange(X, -10 + 9 * 0.15f - 0.01f, -10 + 10 * 0.15f);
    }

    [Fact]
    public void GlovePushesTheCrateAndThePlatformCarriesThePlayer()
    {
        Host host = NewGame();
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        var crate = Named<Crate>("Crate");
        At(1.5f);
        host.Do("D 20");
        // Without the glove, the crate stays at world x 103 and the player stops against it,
        // between 2.1 and 2.5 from the room's origin.
        Assert.Equal(103, crate.transform.position.x, 2);
        Assert.InRange(X, 2.1f, 2.5f);

        // The glove lies at 0. Once it is taken, pushing from 1.9 moves the crate past 104.
        Pick(host, 0);
        Assert.True(player.canPush);
        At(1.9f);
        host.Do("wait 1");
        host.Do("D 20");
        Assert.True(crate.transform.position.x > 104);

        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[2]);
        var platform = Named<Platform>("Platform");
        // Drops the player onto the moving platform and takes positions after 0.1 s. Over the next
        // 0.2 s the player must drift left by at least 0.3, but by no more than the platform
        // itself moved.
        At(-4, 2.5f);
        host.Do("wait 0.1");
        float start = X, platformStart = platform.transform.position.x;
        host.Do("wait 0.2");
        Assert.True(X < start - 0.3f);
        Assert.InRange(start - X, 0.3f, platformStart - platform.transform.position.x);
    }

    [Fact]
    public void GunShootsAlongTheFacingAndItsBulletHitsAndExplodes()
    {
        Host host = NewGame();
        // Before the gun is collected, the shoot key spawns nothing.
        host.Do("LeftControl");
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        Pick(host, -4);
        host.Do("wait 1");
        host.Do("LeftControl");
        host.Do("wait 0.1");
        Bullet bullet = Object.FindObjectsOfType<Bullet>().Single();
        // After walking right the player faces right, so the bullet is ahead of the player. Two
        // seconds later it is gone.
        Assert.True(bullet.transform.position.x > player.transform.position.x);
        host.Do("wait 2");
        Assert.Empty(Object.FindObjectsOfType<Bullet>());

        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        // A shot fired from x 2 in the second room is expected to hit the player, bringing health
        // to 2.
        At(2);
        host.Do("LeftControl");
        host.Do("wait 0.3");
        Assert.Contains("Player is hit, health 2", Play.log);
    }

    [Fact]
    public void HazardsHurtWithACooldownHeartsFollowAndDeathOffersRestart()
    {
        Host host = NewGame();
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        // Hearts are collected including inactive ones, so a hidden fourth heart is still in the
        // array.
        var hearts = Object.FindObjectsOfType<InGamePanel>().Single().GetComponentsInChildren<Image>(true).Where(i => i.name.StartsWith("Heart")).ToArray();
        // A hazard at 7 in the second room hurts on contact and again after its cooldown: health 2
        // after one second, 1 after two, and dead within the next 1.5 s. At a maximum of 3 hearts,
        // the third shows empty and the fourth stays hidden.
        At(7);
        host.Do("wait 1");
        Assert.Equal(2, player.health);
        Assert.Equal("Empty heart", hearts[2].sprite.name);
        Assert.False(hearts[3].gameObject.activeSelf);
        host.Do("wait 1");
        Assert.Equal(1, player.health);
        host.Do("wait 1.5");

        Assert.Equal(Panel.Dead, UIManager.currentPanel);
        Assert.True(player.lockMove);
        // Restart must bring the player back to Hall at full health, with movement unlocked.
        host.Do("click Restart");
        host.Do("wait 3");
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
        Assert.Equal("Hall", GameManager.Instance.currentRoom.name);
        Assert.Equal(3, player.health);
        Assert.False(player.lockMove);

        // A player without an upper body walks, ends its blink and stops when a panel opens.
        Runtime.Set(player, "upperBody", null);
        Runtime.Set(player, "bodyRend", null);
        host.Do("D 5");
        // A hit of 1 starts the blink, and the wait outlasts it. Pausing and resuming must then
        // throw nothing.
        player.Hit(Vector3.zero, 1, null, true);
        host.Do("wait 1.5");
        host.Do("Escape");
        host.Do("click Resume");
        Assert.Empty(Runtime.exceptions);

        // A hit of 3 kills from full health, and the death panel's MainMenu button returns to the
        // menu.
        player.Hit(Vector3.zero, 3, null, true);
        host.Do("wait 0.1");
        host.Do("click MainMenu");
        host.Do("wait 2");
        Assert.Equal(Panel.MainMenu, UIManager.currentPanel);
    }

    [Fact]
    public void PowerUpPosesShowsItsMessageUnlocksItsPageAndCountsOnce()
    {
        Host host = NewGame();
        // Only the player collects: another body falling through the gun leaves it uncounted.
        float progress = Tracker.Instance.progress;
        new GameObject("Stone", typeof(BoxCollider2D), typeof(Rigidbody2D)).transform.position = GameManager.Instance.rooms[0].powerUps[0].transform.position;
        host.Do("wait 0.1");
        Assert.Equal(progress, Tracker.Instance.progress);
        At(-5);
        host.Do("D 8");
        // Touching the gun locks movement and opens its dialog at once. The text appears a moment
        // later, and the player component stays disabled until Return is pressed.
        Assert.True(player.lockMove);
        Assert.Equal(Panel.Dialog, UIManager.currentPanel);
        host.Do("wait 0.1");
        Assert.Equal("You found a gun! Press <sprite=5> to shoot. ", Scene.dialogText.text);
        Assert.False(player.enabled);
        host.Do("wait 1.2");
        Assert.False(player.lockMove);
        host.Do("Return");
        Assert.True(player.enabled);
        Assert.True(player.canShoot);
        // The collected gun is hidden, and its journal page is unlocked.
        Assert.False(GameManager.Instance.rooms[0].powerUps[0].gameObject.activeSelf);
        host.Do("Escape");
        host.Do("click Journal");
        Assert.StartsWith(" An old alchemist's gun", Named<TMPro.TextMeshProUGUI>("Entry").text);
        host.Do("click Back");
        host.Do("click Resume");

        // Each entry gives a room index, a pick-up's x and the condition that pick-up's effect
        // must meet.
        var effects = new (int room, float x, System.Func<bool> done)[]
        {
            (0, 4, () => player.maxHealth == 4 && player.health == 4),
            (1, -4, () => player.gun.hitPoint == 2),
            (2, 0, () => player.gun.bulletSpeed == 20),
            (2, 3, () => player.gun.bulletLifetime == 4),
            (2, 6, () => player.defaultWallJumpCount == 1),
        };
        foreach (var effect in effects)
        {
            if (GameManager.Instance.currentRoom != GameManager.Instance.rooms[effect.room])
                GameManager.Instance.GoToRoom(GameManager.Instance.rooms[effect.room]);
            Pick(host, effect.x);
            Assert.True(effect.done());
        }
        // The last pick-up, in the third room, sets defaultJumpCount to 0. After it, progress must
        // equal ten tracked objects out of all of them.
        Pick(host, 13.5f);
        Assert.Equal(0, player.defaultJumpCount);
        Tracker.Instance.CalculateProgress();
        Assert.Equal(10f / Tracker.Instance.trackedObjects.Length, Tracker.Instance.progress, 3);
    }

    [Fact]
    public void DialogShowsTranslatedPagesFreezesPlayAndReadsOnce()
    {
        Host host = NewGame();
        // Switched to Russian before the dialog opens. Only the first 20 characters are compared
        // with the translated stone message.
        Localizer.Instance.ChangeLanguage("Ru");
        At(-1.5f);
        host.Do("D 10");
        host.Do("wait 0.1");
        string first = Scene.dialogText.text;
        Assert.Equal(Localizer.Instance.Get("stone message", "Ru").Substring(0, 20), first.Substring(0, 20));
        Assert.False(player.enabled);
        host.Do("Return");
        Assert.NotEqual(first, Scene.dialogText.text);
        // A second Return closes the dialog, returning to the in-game panel and re-enabling the
        // player.
        host.Do("Return");
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
        Assert.True(player.enabled);

        // Walking into the same stone again opens nothing, because it has already been read. The
        // dialog is a tracked object, and progress is then two tracked objects out of all.
        At(-1.5f);
        host.Do("D 10");
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
        Assert.Contains(GameManager.Instance.rooms[0].dialogs[0].gameObject, Tracker.Instance.trackedObjects);
        Tracker.Instance.CalculateProgress();
        Assert.Equal(2f / Tracker.Instance.trackedObjects.Length, Tracker.Instance.progress, 3);

        // The runes dialog sits at about 9.5 in the third room.
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[2]);
        At(9.5f);
        host.Do("D 8");
        host.Do("wait 0.1");
        Assert.Equal("Old runes: <sprite=4> leaps, <sprite=8> opens the way. ", Scene.dialogText.text);
    }

    [Fact]
    public void DoorsFadeToTheNextRoomWithItsCameraLimitsMusicAndMap()
    {
        // Even on Hardcore, the map marks the current room red, visited rooms white and unvisited
        // rooms clear.
        Host host = NewGame("Hardcore");
        At(11);
        // Walking into the door at 11 fades to Cellar and places the player at -12. The camera's
        // left limit, the music and the map all follow the new room.
        host.Do("D 20");
        host.Do("wait 2");
        Assert.Equal("Cellar", GameManager.Instance.currentRoom.name);
        Assert.Equal(-12, X, 1);
        Assert.Equal(100 - 6.11f, Cam.minLeft, 1);
        Assert.Equal("Dungeon theme", ((AudioSource)Runtime.Get(AudioManager.Instance, "musicSource")).clip.name);
        var map = (Image[])Runtime.Get(Map.Instance, "mapRooms");
        Assert.Equal(Color.red, map[1].color);
        Assert.Equal(Color.white, map[0].color);
        Assert.Equal(Color.clear, map[2].color);

        // Standing by the next door shows its tip, but the room changes only once Return is
        // pressed.
        At(11.5f);
        host.Do("wait 0.5");
        Assert.True(Named<TMPro.TextMeshPro>("Tip").gameObject.activeSelf);
        Assert.Equal("Cellar", GameManager.Instance.currentRoom.name);
        host.Do("Return");
        host.Do("wait 2");
        Assert.Equal("Garden", GameManager.Instance.currentRoom.name);
        Steamworks.SteamUserStats.GetAchievement("MapComplete", out bool explorer);
        Assert.False(explorer);
        // MapComplete stays locked until every room has been entered. The rooms from the fourth on
        // are visited directly, and a short wait lets the achievement be granted.
        foreach (Room room in GameManager.Instance.rooms.Skip(3))
            GameManager.Instance.GoToRoom(room);
        host.Do("wait 0.02");
        Steamworks.SteamUserStats.GetAchievement("MapComplete", out explorer);
        Assert.True(explorer);
    }

    [Fact]
    public void CheckpointSavesItsRoomAndHeals()
    {
        Host host = NewGame();
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        player.SetHealth(1);
        // The player starts at 1 health. Walking into the checkpoint in the second room heals to 3
        // and saves that room's index, 1.
        At(-12);
        host.Do("D 10");

        Assert.Equal(3, player.health);
        Assert.Equal(1, PlayerPrefs.GetInt("Checkpoint"));
        Assert.Contains("Saved in Cellar", Play.log);
    }

    [Fact]
    public void MapOnCasualShowsVisitedRoomsAndHighlightsTheCurrentOne()
    {
        // On Casual the first room is marked red from the start. Moving on turns it white and
        // marks the new room red, while unvisited rooms stay clear.
        Host host = NewGame();
        var map = (Image[])Runtime.Get(Map.Instance, "mapRooms");
        Assert.Equal(Color.red, map[0].color);
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        host.Do("wait 0.2");

        Assert.Equal(Color.white, map[0].color);
        Assert.Equal(Color.red, map[1].color);
        Assert.Equal(Color.clear, map[2].color);
    }

    [Fact]
    public void PickupsCountTowardAchievementsAndProgressThatTheSaveKeeps()
    {
        Host host = NewGame();
        // After the gun at -4, walking into the bomb near -9 unlocks its achievement and stores it
        // in PlayerPrefs.
        Pick(host, -4);
        At(-9);
        host.Do("D 5");
        Steamworks.SteamUserStats.GetAchievement("BombPowerUp", out bool bang);
        Assert.True(bang);
        Assert.Equal(1, PlayerPrefs.GetInt("BombPowerUp"));

        // Restarting with the save kept and continuing restores progress, the hidden gun and
        // shooting. The bomb achievement, already unlocked, is not unlocked again, even when its
        // progress event is raised by hand.
        host = Play.Start(keepSave: true);
        host.Do("click Continue");
        host.Do("wait 2");
        Assert.Equal(2f / Tracker.Instance.trackedObjects.Length, Tracker.Instance.progress, 3);
        Assert.False(GameManager.Instance.rooms[0].powerUps[0].gameObject.activeSelf);
        Assert.True(player.canShoot);
        host.Do("wait 0.1");
        Assert.DoesNotContain("Unlocking BombPowerUp", Play.log);
        EventTracker.achievementProgress.Invoke(AchievementType.BombPowerUp);
        Assert.DoesNotContain("Unlocking BombPowerUp", Play.log);
    }

    [Fact]
    public void MusicFollowsTheRoomAndGoesBackToTheMenuAfterDeath()
    {
        Host host = NewGame();
        var source = (AudioSource)Runtime.Get(AudioManager.Instance, "musicSource");
        string Music() => source.clip.name;
        Assert.Equal("Castle theme", Music());
        // The door at 12 leads to a room whose track is Dungeon theme. After 121 s the music is
        // still playing.
        At(12);
        host.Do("D 10");
        host.Do("wait 2");
        Assert.Equal("Dungeon theme", Music());
        host.Do("wait 121");
        Assert.True(source.isPlaying);

        // Dying and choosing MainMenu switches the music to Menu theme.
        player.Hit(Vector3.zero, 3, null, true);
        host.Do("wait 0.1");
        Assert.Equal(Panel.Dead, UIManager.currentPanel);
        host.Do("click MainMenu");
        host.Do("wait 2");
        Assert.Equal("Menu theme", Music());
    }

    [Fact]
    public void CratesBreakOnlyFromStrongHitsAndTheCameraFollowsAndShakes()
    {
        Host host = NewGame();
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[1]);
        var crate = Named<Crate>("Crate");
        host.Do("wait 1");
        // A hit of 1 counts, but a hit of 5 from the spikes hazard does nothing, leaving the crate
        // at health 1. A hit of 2 then breaks it, and it is gone 1.1 s later.
        crate.Hit(Vector3.zero, 1);
        crate.Hit(Vector3.zero, 5, Named<Hazard>("Spikes"));
        host.Do("wait 0.1");
        Assert.Equal(1, crate.health);
        crate.Hit(Vector3.zero, 2);
        host.Do("wait 1.1");
        Assert.False(crate.gameObject.activeSelf);

        Transform cam = Camera.main.transform;
        var background = Named<MeshRenderer>("Background").sharedMaterial;
        host.Do("wait 2");
        // With the player near the room's left edge, the camera rests at its left limit. With the
        // player at 6, it follows to about world x 105, and the background's texture offset has
        // moved.
        Assert.InRange(cam.position.x, Cam.minLeft - 0.01f, Cam.minLeft + 0.01f);
        At(6);
        host.Do("wait 3");
        Assert.InRange(cam.position.x, 104.9f, 105.1f);
        Assert.NotEqual(Vector2.zero, background.GetTextureOffset("_MainTex"));

        Vector3 before = cam.position;
        // An explosion with a 0.1 s shake moves the camera at once. 0.2 s later the camera is back
        // within 0.1 of its height.
        Object.Instantiate(Runtime.Prefab("Blast"), Vector3.zero, Quaternion.identity).AddComponent<Explosion>().shakeTime = 0.1f;
        host.Do("wait 0.02");
        Assert.NotEqual(before, cam.position);
        host.Do("wait 0.2");
        Assert.InRange(cam.position.y, before.y - 0.1f, before.y + 0.1f);
    }

    [Fact]
    public void DustDisappearsThePickupSoundComesBackAndWaterSplashes()
    {
        Host host = NewGame();
        host.Do("D 20");
        // The first dust left by walking turns itself off within 0.4 s.
        GameObject dust = Object.FindObjectsOfType<DisableObject>()[0].gameObject;
        host.Do("wait 0.4");
        Assert.False(dust.activeSelf);

        PowerUp gun = GameManager.Instance.rooms[0].powerUps[0];
        // source is the gun's pick-up sound. On collection it is unparented and keeps playing
        // while the gun is hidden, since a deactivated object's audio would stop. Within half a
        // second it is back under the gun.
        var sound = (AudioSource)Runtime.Get(gun, "source");
        At(-5);
        host.Do("D 8");
        Assert.Null(sound.transform.parent);
        Assert.True(sound.isPlaying);
        host.Do("wait 0.5");
        Assert.Equal(gun.transform, sound.transform.parent);

        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[2]);
        // Walking into the pond in the third room plays its splash sound.
        At(7.2f);
        host.Do("D 5");
        Assert.True(Named<Water>("Pond").GetComponent<AudioSource>().isPlaying);
    }
}
