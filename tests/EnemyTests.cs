/*
 * Plays the example level through Play.Start and host commands, jumps straight to a room by index,
 * and checks enemies, hazards, the boss fight, both endings and the debug keys against the scene,
 * the log and the achievements. At and LocalX both work relative to the current room, so the x
 * values asserted are room-local. Some private timers are forced with Runtime.Set, and private
 * state is read back with Runtime.Get.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Enemies, the boss and the ending, and the debug keys, in the example's level.</summary>
public class EnemyTests
{
    private static Player player => GameManager.Instance.player;

    /// <summary>
    /// Clicks New Game, then Normal, waits 2 and jumps to rooms[room] with GoToRoom. With debug, a
    /// new Host loaded with true replaces the one from Play.Start.
    /// </summary>
    private static Host InRoom(int room, bool debug = false)
    {
        Host host = Play.Start();
        if (debug)
        {
            host = new Host();
            host.Load(true);
        }
        host.Do("click NewGame");
        host.Do("click Normal");
        host.Do("wait 2");
        GameManager.Instance.GoToRoom(GameManager.Instance.rooms[room]);
        return host;
    }

    /// <summary>
    /// Sets the player's world position to the current room's position plus (x, y), so At(-1) is
    /// one unit left of the room's origin.
    /// </summary>
    private static void At(float x, float y = 0)
    {
        player.transform.position = GameManager.Instance.currentRoom.transform.position + new Vector3(x, y);
    }

    private static T Named<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().Single(name);
    }

    private static float LocalX(Component c) => c.transform.position.x - GameManager.Instance.currentRoom.transform.position.x;

    [Fact]
    public void PatrolWaitsAtWaypointsHurtsOnContactAndBatFallsWhenKilled()
    {
        Host host = InRoom(3);
        var skeleton = Named<Enemy>("Skeleton");
        // Within half a second the skeleton walks below local x 6, and y stays exactly 0, also
        // after one more Runtime.Step.
        At(-1);
        host.Do("wait 0.5");
        Assert.True(LocalX(skeleton) < 6);
        Assert.Equal(0f, skeleton.transform.position.y);
        Runtime.Step();
        Assert.Equal(0f, skeleton.transform.position.y);
        // 1.1 later it is halted at a waypoint with canMove false; a second after that it moves
        // again and is past local x 3.5.
        host.Do("wait 1.1");
        Assert.False(skeleton.canMove);
        host.Do("wait 1");
        Assert.True(skeleton.canMove);
        Assert.True(LocalX(skeleton) > 3.5f);

        At(LocalX(skeleton), 0);
        host.Do("wait 0.1");
        Assert.Equal(2, player.health);

        var bat = Named<Bat>("Bat");
        float y = bat.transform.position.y;
        // One hit of 1 kills the bat: it turns to gravity, falls more than a unit in 0.5 and is
        // deactivated a second later.
        bat.Hit(Vector3.zero, 1);
        host.Do("wait 0.5");
        Assert.True(bat.useGravity);
        Assert.True(bat.transform.position.y < y - 1);
        host.Do("wait 1");
        Assert.False(bat.gameObject.activeSelf);
    }

    [Fact]
    public void GhostsShootOrChaseAndOnlyExplosionsHurtThem()
    {
        Host host = InRoom(4);
        var ghost = Named<Ghost>("Ghost");
        var wraith = Named<Ghost>("Wraith");
        // At -4 for 2.5, some Bullet exists and the Wraith is closer to the player than where it
        // began.
        At(-4);
        Vector3 wraithStart = wraith.transform.position;
        host.Do("wait 2.5");
        Assert.NotEmpty(Object.FindObjectsOfType<Bullet>());
        Assert.True(Vector3.Distance(wraith.transform.position, player.transform.position) < Vector3.Distance(wraithStart, player.transform.position));

        // A hit without an Explosion leaves health at 1; the same hit carrying an Explosion made
        // from the Blast prefab brings it to 0.
        ghost.Hit(Vector3.zero, 1);
        Assert.Equal(1, ghost.health);
        ghost.Hit(Vector3.zero, 1, Object.Instantiate(Runtime.Prefab("Blast")).AddComponent<Explosion>());
        Assert.Equal(0, ghost.health);
    }

    [Fact]
    public void OozeSpitsFromRangeAndRatChargesAndExplodesOnContact()
    {
        Host host = InRoom(3);
        var ooze = Named<Ooze>("Ooze");
        var rat = Named<Rat>("Rat");
        Named<Kamikaze>("Kamikaze").gameObject.SetActive(false);
        Named<Enemy>("Skeleton").gameObject.SetActive(false);
        At(-1);
        host.Do("wait 4");
        Assert.Contains(Play.log, l => l.StartsWith("Player is hit"));

        At(-7);
        host.Do("wait 0.5");
        Assert.Equal(0.12f, rat.speed);
        host.Do("wait 2");
        Assert.Contains("Rat died", Play.log);
        Assert.False(rat.gameObject.activeSelf);

        // Back in the room, a shot of 2 on its 1 health still blows it up once and removes it.
        GameManager.Instance.currentRoom.ResetRoom();
        // Counting Explosion components shows that the lethal hit and the extra Die together add
        // exactly one.
        int blasts = Object.FindObjectsOfType<Explosion>().Length;
        rat.Hit(Vector3.zero, 2, null, true);
        rat.Die();
        Assert.Equal(blasts + 1, Object.FindObjectsOfType<Explosion>().Length);
        host.Do("wait 2");
        Assert.False(rat.gameObject.activeSelf);
    }

    [Fact]
    public void KamikazeRunsAtItsTargetAndExplodes()
    {
        Host host = InRoom(3);
        var kamikaze = Named<Kamikaze>("Kamikaze");
        Named<Rat>("Rat").gameObject.SetActive(false);
        // At -9 the kamikaze reaches the player within 2 and is destroyed, which Assert.False
        // reads through the object's bool conversion.
        At(-9);
        host.Do("wait 2");
        Assert.False(kamikaze);
        Assert.True(player.health < 3);
    }

    [Fact]
    public void SawFollowsItsWaypointsStalactiteDropsAndPlatformFallsAndComesBack()
    {
        Host host = InRoom(4);
        var saw = Named<Buzzsaw>("Buzzsaw");
        Named<Ghost>("Wraith").gameObject.SetActive(false);
        Named<Ghost>("Ghost").gameObject.SetActive(false);
        float sawStart = LocalX(saw);
        saw.Hit(Vector3.zero, 5);
        host.Do("wait 0.5");
        Assert.NotEqual(sawStart, LocalX(saw));
        Assert.Equal(1, saw.health);

        var stalactite = Named<ActiveHazard>("Stalactite");
        // At the room's origin the stalactite turns to gravity within 1.5, hits the player down to
        // health 2, and is gone a second later.
        At(0);
        host.Do("wait 1.5");
        Assert.True(stalactite.useGravity);
        Assert.Contains("Player is hit, health 2", Play.log);
        host.Do("wait 1");
        Assert.False(stalactite.gameObject.activeSelf);

        var platform = Named<DroppingPlatform>("DroppingPlatform");
        // Standing at (6, 2.2) drops the platform below y 2 with its collider off; 5 later it is
        // back at y 2, collider on.
        At(6, 2.2f);
        host.Do("wait 1");
        Assert.False(platform.GetComponent<BoxCollider2D>().enabled);
        Assert.True(platform.transform.position.y < 2);
        host.Do("wait 5");
        Assert.True(platform.gameObject.activeSelf);
        Assert.Equal(2, platform.transform.position.y, 2);
        Assert.True(platform.GetComponent<BoxCollider2D>().enabled);
    }

    [Fact]
    public void TrapsStrikeOnTheirIntervalGeneratorLowersShieldsAndSpawnerSpawnsAndClears()
    {
        Host host = InRoom(5);
        int strikes = 0;
        // Over 3.5 the SpikeTrap's shootEvent must fire exactly twice, and at least one Bullet
        // must exist.
        Named<AnimationController>("SpikeTrap").shootEvent.AddListener(() => strikes++);
        host.Do("wait 3.5");
        Assert.Equal(2, strikes);
        Assert.NotEmpty(Object.FindObjectsOfType<Bullet>());

        var shield = Named<Shield>("GeneratorShieldL");
        // A hit of 5 leaves the shield at health 1. Zeroing the Generator's private downAfter
        // drops the shield within 0.1, and it is back up 3.5 later.
        shield.Hit(Vector3.zero, 5);
        Assert.Equal(1, shield.health);
        Runtime.Set(Named<Generator>("Generator"), "downAfter", 0f);
        host.Do("wait 0.1");
        Assert.False((bool)Runtime.Get(shield, "up"));
        host.Do("wait 3.5");
        Assert.True((bool)Runtime.Get(shield, "up"));

        var spawner = Named<Spawner>("Spawner");
        // No argument and index 0 each spawn one Rat. Index 3 spawns none and logs the error
        // checked last, since 0 is the highest index.
        spawner.SpawnEnemy();
        spawner.SpawnEnemy(0);
        spawner.SpawnEnemy(3);
        Assert.Equal(2, Object.FindObjectsOfType<Rat>().Length);
        spawner.clearEnemies.Invoke();
        host.Do("wait 1.1");
        Assert.Empty(Object.FindObjectsOfType<Rat>());
        Assert.Empty((System.Collections.IList)Runtime.Get(spawner.clearEnemies, "listeners"));
        Assert.Contains("Error: Cannot spawn enemy with index 3! Max index is 0", Play.log);
    }

    [Fact]
    public void BossVolleysGrowWithDeadGeneratorsAndItsDeathEndsTheGameBadlyWithoutFullProgress()
    {
        Host host = InRoom(6);
        var boss = Named<Boss>("Boss");
        At(11);
        host.Do("wait 1.1");
        // With nextAttack at 100, attacks are held: a hit of 1 leaves health 9, and each generator
        // hit for 3 raises level to 2, then 3.
        Runtime.Set(boss, "nextAttack", 100f);
        boss.Hit(Vector3.zero, 1);
        Assert.Equal(9, boss.health);
        Named<Generator>("GeneratorL").Hit(Vector3.zero, 3);
        host.Do("wait 1.1");
        Assert.Equal(2, boss.level);
        Named<Generator>("GeneratorR").Hit(Vector3.zero, 3);
        host.Do("wait 1.1");
        Assert.Equal(3, boss.level);
        // nextAttack at 0 starts a volley with exactly one Rat after 0.6; zeroing shieldDownAfter
        // then lowers at least one Shield.
        Runtime.Set(boss, "nextAttack", 0f);
        host.Do("wait 0.6");
        Object.FindObjectsOfType<Rat>().Single().Hit(Vector3.zero, 1, null, true);
        Runtime.Set(boss, "shieldDownAfter", 0f);
        host.Do("wait 0.1");
        Assert.Contains(Object.FindObjectsOfType<Shield>(), s => !(bool)Runtime.Get(s, "up"));

        host.Do("wait 1.5");
        // The first rat is gone by now and the next blows up here: the boss's death sets off neither.
        foreach (Rat rat in Object.FindObjectsOfType<Rat>())
            rat.Hit(Vector3.zero, 1, null, true);
        int blasts = Object.FindObjectsOfType<Explosion>().Length;
        boss.Hit(Vector3.zero, 10);
        Assert.Equal(blasts, Object.FindObjectsOfType<Explosion>().Length);
        Assert.Empty(Runtime.exceptions);
        // 1.1 later the dialog shows the localized ending text plus a space. Return opens the
        // Ending panel, playing the Bad ending clip.
        host.Do("wait 1.1");
        Assert.Equal(Panel.Dialog, UIManager.currentPanel);
        Assert.Equal(Localizer.Instance.Get("ending") + " ", Scene.dialogText.text);
        host.Do("Return");
        host.Do("wait 0.1");
        Assert.Equal(Panel.Ending, UIManager.currentPanel);
        var video = Object.FindObjectsOfType<UnityEngine.Video.VideoPlayer>().Single();
        Assert.Equal("Bad ending", video.clip.name);
        Assert.True(video.isPlaying);
        Assert.Equal(Localizer.Instance.Get(":("), Object.FindObjectsOfType<UnityEngine.UI.Text>().Single("Ending").text);
        Assert.Empty(Object.FindObjectsOfType<Rat>());
        Steamworks.SteamUserStats.GetAchievement("FinishTheGame", out bool finished);
        Steamworks.SteamUserStats.GetAchievement("FullCompletion", out bool full);
        Assert.True(finished);
        Assert.False(full);

        host.Do("Return");
        host.Do("wait 2");
        Assert.Equal(Panel.MainMenu, UIManager.currentPanel);
        Assert.False(video.isPlaying);

        // A new game's first message closes back to play, not to the ending.
        host.Do("click NewGame");
        host.Do("click Yes");
        host.Do("click Normal");
        host.Do("wait 2");
        UIManager.SetMessage("Hello");
        host.Do("Return");
        host.Do("wait 0.1");
        Assert.Equal(Panel.InGame, UIManager.currentPanel);
    }

    [Fact]
    public void DebugKeysActOnObjectsWhoseDebugIsSetAndFullProgressGivesTheGoodEnding()
    {
        Host host = InRoom(6, debug: true);
        // With debug on, Alpha5 sets max health to 4, and F5 binds the first right key to K,
        // stored as rightB_1.
        host.Do("Alpha5");
        Assert.Equal(4, player.maxHealth);
        host.Do("F5");
        Assert.Equal(KeyCode.K, Controller.Instance.right.key[0]);
        Assert.Equal("K", PlayerPrefs.GetString("rightB_1"));
        // F3 at -5 yields two Rats after 1.1. F10 sets progress to 1, which F4's ending turns into
        // the Good ending and FullCompletion.
        At(-5);
        host.Do("F3");
        host.Do("wait 1.1");
        Assert.Equal(2, Object.FindObjectsOfType<Rat>().Length);
        host.Do("F10");
        Assert.Equal(1, Tracker.Instance.progress);

        host.Do("F4");
        host.Do("wait 1.1");
        host.Do("Return");
        host.Do("wait 0.1");
        Assert.Equal("Good ending", Object.FindObjectsOfType<UnityEngine.Video.VideoPlayer>().Single().clip.name);
        Steamworks.SteamUserStats.GetAchievement("FullCompletion", out bool full);
        Assert.True(full);
    }
}
