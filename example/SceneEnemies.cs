/*
 * Builds the four rooms past the hall's left door, links them with doors in both directions, and
 * fills them with enemies, traps and the boss. NewEnemy is the shared constructor. It puts an
 * object on EnemyLayer under the room's entities and adds a sprite, animation sounds, a Shoot clip
 * event, the entity with default movement values, a body and, unless contact is false, a slightly
 * larger trigger. The rat, turret, generator, spawner, gun and waypoint builders call it or follow
 * the same steps, then set extra fields by name. BuildLair runs last and hands every generator,
 * spike, turret, spawner and shield it made to the boss.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// The player layer's bit, 512; combined with the ground bit for enemies that must see both the
    /// player and walls.
    /// </summary>
    private static readonly int playerMask = 1 << PlayerLayer;

    /// <summary>West of the hall: the crypt, the tower, the forge and the boss's lair.</summary>
    private static void BuildEnemyRooms(Room hall)
    {
        Room crypt = NewRoom("Crypt", 3, MusicStyle.Dungeon);
        Room tower = NewRoom("Tower", 4, MusicStyle.Castle);
        Room forge = NewRoom("Forge", 5, MusicStyle.Dungeon);
        Room lair = NewRoom("Lair", 6, MusicStyle.Boss);
        // A door at x -13.5 sends the player to entrance 1 (the right side) of the next room; its
        // partner at x 13 returns to entrance 0 (the left side) of the previous room.
        NewDoor(hall, "DoorToCrypt", -13.5f, crypt, 1, true);
        NewDoor(crypt, "DoorToHall", 13, hall, 0, true);
        NewDoor(crypt, "DoorToTower", -13.5f, tower, 1, true);
        NewDoor(tower, "DoorToCrypt", 13, crypt, 0, true);
        NewDoor(tower, "DoorToForge", -13.5f, forge, 1, true);
        NewDoor(forge, "DoorToTower", 13, tower, 0, true);
        NewDoor(forge, "DoorToLair", -13.5f, lair, 1, true);
        NewDoor(lair, "DoorToForge", 13, forge, 0, true);
        // This one enemy bullet prefab is shared by every enemy gun in these rooms.
        GameObject enemyBullet = BulletPrefab("EnemyBullet", true);

        NewEnemy<Enemy>(crypt, "Skeleton", 6, 0, Waypoints(crypt, 1, (3, 0), (9, 0)));
        NewEnemy<Bat>(crypt, "Bat", 0, 4, Waypoints(crypt, 0.5f, (-3, 4.5f), (3, 4.5f)), fly: true);
        Ooze ooze = NewEnemy<Ooze>(crypt, "Ooze", -5, 0, Waypoints(crypt, 1, (-8, 0), (-3, 0)));
        Set(ooze, "playerCheck", Obj("PlayerCheck", ooze.transform, 0.5f, 0.3f).transform);
        // The ooze's mask covers the player and GroundLayer, but not platforms or crates.
        Set(ooze, "mask", (LayerMask)(playerMask | 1 << GroundLayer));
        Set(ooze, "gun", EnemyGun(ooze, enemyBullet, 0.6f, 0.3f));
        Set(ooze, "moveSource", Add<AudioSource>(Obj("MoveSound", ooze.transform)));
        Set(ooze, "moveSound", Clip("Squelch", 0.5f));
        // A second Shoot event on top of the DoShoot one that NewEnemy already added.
        ooze.GetComponent<Animator>().AddClipEvent("Shoot", "Spit", 0.2f);
        NewRat(crypt.entitiesParent.transform, "Rat", -11, false);
        // It has no waypoints; it targets player.transform, so BuildPlayer must have run before
        // this.
        var kamikaze = NewEnemy<Kamikaze>(crypt, "Kamikaze", -13, 0, null);
        kamikaze.target = player.transform;
        kamikaze.explosion = ExplosionPrefab("KamikazeBlast");

        Ghost patrol = NewEnemy<Ghost>(tower, "Ghost", -4, 4, Waypoints(tower, 1, (-6, 4.5f), (-2, 4.5f)), fly: true);
        // Passing null leaves the Wraith without waypoints. The loop then gives both ghosts the
        // same mask and gun, a speed of 0.03 that overrides NewEnemy's 0.04, and an extra Shoot
        // event.
        Ghost chaser = NewEnemy<Ghost>(tower, "Wraith", -12, 5, null, fly: true);
        foreach (Ghost ghost in new[] { patrol, chaser })
        {
            Set(ghost, "mask", (LayerMask)(playerMask | 1 << GroundLayer));
            Set(ghost, "gun", EnemyGun(ghost, enemyBullet, 0, -0.5f));
            ghost.speed = 0.03f;
            ghost.GetComponent<Animator>().AddClipEvent("Shoot", "ShootNow", 0.2f);
        }
        var saw = NewEnemy<Buzzsaw>(tower, "Buzzsaw", -8, 1, Waypoints(tower, 0.5f, (-9, 1.5f), (-5, 1.5f)), fly: true);
        // The saw also carries a Hazard component on the same object.
        Add<Hazard>(saw.gameObject);
        var stalactite = NewEnemy<ActiveHazard>(tower, "Stalactite", 0, 6.5f, null, fly: true);
        Set(stalactite, "entityMask", (LayerMask)playerMask);
        // The ray starts 0.1 below the stalactite and runs 7 units down against the player mask:
        // from y 6.5 it reaches y -0.6, just past the floor top at 0.
        Set(stalactite, "entityRayPos", new[] { Obj("RayPos", stalactite.transform, 0, -0.1f).transform });
        Set(stalactite, "rayDirection", Vector2.down);
        Set(stalactite, "rayLength", 7f);
        var dropping = NewEnemy<DroppingPlatform>(tower, "DroppingPlatform", 6, 2, null, fly: true, contact: false);
        // Moved from EnemyLayer to PlatformLayer, which is in groundMask, so entities can stand on
        // it; it has no contact trigger.
        dropping.gameObject.layer = PlatformLayer;
        Set(dropping, "entityMask", (LayerMask)playerMask);
        // A 0.5-long ray from 1.05 above the pivot, just over the top of its 1-unit-tall body.
        Set(dropping, "entityRayPos", new[] { Obj("RayPos", dropping.transform, 0, 1.05f).transform });
        Set(dropping, "rayLength", 0.5f);
        dropping.GetComponent<Animator>().AddClipEvent("Shoot", "FallDown", 0.5f);

        // The forge's traps keep their periodic behaviour and get hit intervals of 1.5 and 2.
        var spikes = NewEnemy<PeriodicHazard>(forge, "SpikeTrap", 8, 0, null);
        Set(spikes, "hitInterval", 1.5f);
        var active = NewEnemy<ActiveSpikes>(forge, "ActiveSpikes", 4, 0, null);
        Set(active, "hitInterval", 2f);
        Turret turret = NewTurret(forge, "Turret", -14, 4, true, enemyBullet);
        Set(turret, "hitInterval", 2f);
        var generator = NewGenerator(forge, "Generator", -6);
        NewSpawner(forge, "Spawner", 0);

        // The lair comes last and reuses the shared enemy bullet for its turrets.
        BuildLair(lair, enemyBullet);
    }

    private static void BuildLair(Room lair, GameObject enemyBullet)
    {
        // Each generator builds its own two shields in addition to the boss's two.
        var generators = new List<Generator> { NewGenerator(lair, "GeneratorL", -10), NewGenerator(lair, "GeneratorR", 10) };
        var spikes = new List<ActiveSpikes>();
        foreach (float x in new[] { -8f, -6, -4, 4, 6, 8 })
        {
            var spike = NewEnemy<ActiveSpikes>(lair, "Spike", x, 0, null);
            // The lair's spikes, and its turrets below, are set non-periodic, unlike the forge's.
            Set(spike, "periodic", false);
            spikes.Add(spike);
        }
        var turrets = new[] { NewTurret(lair, "TurretL", -14, 5, true, enemyBullet), NewTurret(lair, "TurretR", 14, 5, false, enemyBullet) };
        foreach (Turret t in turrets)
            Set(t, "periodic", false);
        var spawners = new[] { NewSpawner(lair, "SpawnerL", -12), NewSpawner(lair, "SpawnerR", 12) };
        var shields = new[] { NewEnemy<Shield>(lair, "BossShieldL", -2, 0, null, contact: false), NewEnemy<Shield>(lair, "BossShieldR", 2, 0, null, contact: false) };

        // The boss uses halfWidth 1 and height 3: a body 2 wide and 3 tall with a 2.1 by 3.1
        // contact trigger.
        Boss boss = NewEnemy<Boss>(lair, "Boss", 0, 0, null, 1, 3);
        boss.maxHealth = boss.health = 10;
        boss.dieTime = 2;
        // Every lair part is built before this point, so the boss's lists are complete when it
        // receives them.
        Set(boss, "generators", generators);
        Set(boss, "spikes", spikes.ToArray());
        Set(boss, "turrets", turrets);
        Set(boss, "spawners", spawners);
        Set(boss, "shields", shields);
        var animator = boss.GetComponent<Animator>();
        animator.AddClipEvent("Die", "InvokeEnd", 1f);
    }

    /// <summary>An enemy standing (or flying) at x, y with its pivot at its feet, and a trigger over it for contact damage.</summary>
    private static T NewEnemy<T>(Room room, string name, float x, float y, List<Waypoint> waypoints, float halfWidth = 0.4f, float height = 1, bool fly = false, bool contact = true) where T : Entity
    {
        // The position is in room space, relative to the room's origin.
        var go = Obj(name, room.entitiesParent.transform, x, y);
        go.layer = EnemyLayer;
        Add<SpriteRenderer>(go);
        Sounds(Add<AnimationController>(go));
        go.GetComponent<Animator>().AddClipEvent("Shoot", "DoShoot", 0.3f);
        // Shared movement defaults, with gravity off for flyers. The forward mask sees only
        // GroundLayer, while the fall and up masks use groundMask, which also holds platforms and
        // crates.
        T enemy = Add<T>(go, ("speed", 0.04f), ("gravity", -1f), ("terminalVelocity", 0.4f), ("useGravity", !fly), ("canPush", false),
            ("fallMask", (LayerMask)groundMask), ("forwardMask", (LayerMask)(1 << GroundLayer)), ("upMask", (LayerMask)groundMask));
        // Waypoints are set only on types that implement IFollower; for any other type the list is
        // dropped.
        if (enemy is IFollower follower && waypoints != null)
            follower.waypoints = waypoints;
        Body(enemy, halfWidth, height);
        // The trigger is 0.1 larger each way: with the defaults it is 0.9 by 1.1 over a 0.8 by 1
        // body, both raised by height / 2.
        if (contact)
            Add<BoxCollider2D>(go, ("size", new Vector2(halfWidth * 2 + 0.1f, height + 0.1f)), ("offset", new Vector2(0, height / 2)), ("isTrigger", true));
        return enemy;
    }

    private static List<Waypoint> Waypoints(Room room, float wait, params (float x, float y)[] points)
    {
        var list = new List<Waypoint>();
        // Each point becomes a 0.2 square trigger on WaypointLayer, which bullets ignore, under
        // the room's static objects; all share one wait time.
        foreach (var (x, y) in points)
            list.Add(Add<Waypoint>(Trigger(room.staticObjectsParent.transform, "Waypoint", x, y, 0.2f, 0.2f, WaypointLayer), ("waitTime", wait)));
        return list;
    }

    private static Gun EnemyGun(Component owner, GameObject bullet, float x, float y)
    {
        // x places the gun beside the owner at height 0.5, and y offsets the muzzle 0.6 ahead of
        // the gun. For a ghost, (0, -0.5) puts the muzzle at (0.6, 0) from the ghost's feet.
        var go = Obj("Gun", owner.transform, x, 0.5f);
        var gun = Add<Gun>(go, ("bullet", bullet), ("muzzle", Obj("Muzzle", go.transform, 0.6f, y).transform), ("bulletSpeed", 5f));
        return gun;
    }

    private static Rat NewRat(Transform parent, string name, float x, bool charge)
    {
        // With a null parent a prefab comes from Runtime.Prefab and x is unused; NewSpawner uses
        // this to make its rat template.
        var go = parent == null ? Runtime.Prefab(name) : Obj(name, parent, x, 0);
        go.layer = EnemyLayer;
        Add<SpriteRenderer>(go);
        Sounds(Add<AnimationController>(go));
        // charge becomes defaultMove, and each rat builds its own explosion prefab named name +
        // Blast.
        Rat rat = Add<Rat>(go, ("speed", 0.05f), ("gravity", -1f), ("terminalVelocity", 0.4f), ("canPush", false), ("defaultMove", charge),
            ("fallMask", (LayerMask)groundMask), ("forwardMask", (LayerMask)(1 << GroundLayer)), ("upMask", (LayerMask)groundMask),
            ("mask", (LayerMask)(playerMask | 1 << GroundLayer)), ("sprintSpeed", 0.12f), ("explosion", ExplosionPrefab(name + "Blast")),
            ("scratchSource", Add<AudioSource>(Obj("ScratchSound", go.transform))), ("moveSound", Clip("Scratch", 0.3f)));
        Set(rat, "playerCheck", Obj("PlayerCheck", go.transform, 0.45f, 0.3f).transform);
        // The rat's body is 0.8 wide and 0.6 tall.
        Body(rat, 0.4f, 0.6f);
        return rat;
    }

    private static Turret NewTurret(Room room, string name, float x, float y, bool facingRight, GameObject bullet)
    {
        Turret turret = NewEnemy<Turret>(room, name, x, y, null, fly: true, contact: false);
        // A half turn about z moves the gun from (-0.6, 0.5) to (0.6, -0.5) in world terms.
        if (facingRight)
            turret.transform.rotation = Quaternion.Euler(0, 0, 180);
        Set(turret, "gun", EnemyGun(turret, bullet, -0.6f, 0));
        return turret;
    }

    private static Generator NewGenerator(Room room, string name, float x)
    {
        // Generators are 1 wide and 1.5 tall, with 3 health and no contact trigger; their shields
        // stand 1.5 to each side, 0.4 wide and 2 tall.
        Generator generator = NewEnemy<Generator>(room, name, x, 0, null, 0.5f, 1.5f, contact: false);
        generator.maxHealth = generator.health = 3;
        var shields = new[] { NewEnemy<Shield>(room, name + "ShieldL", x - 1.5f, 0, null, 0.2f, 2, contact: false),
            NewEnemy<Shield>(room, name + "ShieldR", x + 1.5f, 0, null, 0.2f, 2, contact: false) };
        Set(generator, "shields", shields);
        return generator;
    }

    private static Spawner NewSpawner(Room room, string name, float x)
    {
        // No collider, body or layer is set here; enemiesToSpawn holds one charging rat prefab
        // made without a parent.
        var go = Obj(name, room.entitiesParent.transform, x, 0);
        Add<SpriteRenderer>(go);
        return Add<Spawner>(go, ("useGravity", false), ("enemiesToSpawn", new[] { NewRat(null, "SpawnedRat", 0, true).gameObject }));
    }
}
