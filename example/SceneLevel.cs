/*
 * Builds the player and the three starting rooms, and holds the helpers used for rooms, doors and
 * level objects. BuildLevel resets the shared rooms and tracked lists and stops enemies, crates
 * and platforms from colliding with pickups. It then builds the player first, so enemies can
 * target it, then the hall, cellar and garden with their contents, and finally the enemy rooms.
 * NewRoom places each room 100 units further right, gives it child parents for each kind of
 * object, walls it in and records it. Entities keep their pivot at their feet, and Body and Checks
 * work out colliders and probe points from a half width and a height.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// Rooms in build order; since they are made with indexes 0 to 6 in that order, rooms[i].roomId
    /// is i.
    /// </summary>
    private static readonly List<Room> rooms = new List<Room>();
    /// <summary>
    /// Root objects of rooms, power-ups and dialogs, handed to Tracker by BuildManagers.
    /// </summary>
    private static readonly List<GameObject> tracked = new List<GameObject>();
    private static Player player;

    /// <summary>
    /// Ground, platform and crate bits, 256 + 8192 + 16384: what entities stand on and bump into
    /// from below.
    /// </summary>
    private static readonly int groundMask = 1 << GroundLayer | 1 << PlatformLayer | 1 << CrateLayer;

    private static void BuildLevel()
    {
        // Cleared so that a repeated build does not keep entries from the earlier one.
        rooms.Clear();
        tracked.Clear();
        Physics2D.IgnoreLayerCollision(EnemyLayer, PickupLayer);
        Physics2D.IgnoreLayerCollision(CrateLayer, PickupLayer);
        Physics2D.IgnoreLayerCollision(PlatformLayer, PickupLayer);
        // The player must exist before BuildEnemyRooms, which gives the kamikaze player.transform.
        BuildPlayer();

        Room hall = NewRoom("Hall", 0, MusicStyle.Castle);
        Room cellar = NewRoom("Cellar", 1, MusicStyle.Dungeon);
        Room garden = NewRoom("Garden", 2, MusicStyle.Wilderness);

        NewCheckpoint(hall, -8);
        // Power-up and dialog ids match journal pages: Gun 1 opens entry 1, Powder 2 opens entry
        // 2, and so on up to Stone 11 and OldStone 12.
        NewPowerUp<GunPowerUp>(hall, "Gun", -4, 1, "gun message", KeyType.Shoot);
        NewDialog(hall, "Stone", 0, 11, "stone message", true);
        NewPowerUp<HealthPowerUp>(hall, "Heart", 4, 7, "health message");
        // This door, near the right wall, leads to the cellar's entrance 0, its left point at x
        // -12.
        NewDoor(hall, "DoorToCellar", 13, cellar, 0, true);

        NewDoor(cellar, "DoorToHall", -13.5f, hall, 1, true);
        NewCheckpoint(cellar, -10.5f);
        NewPowerUp<DoubleJumpPowerUp>(cellar, "Wings", -8, 5, "double jump message", KeyType.Jump);
        NewPowerUp<BulletPowerUp>(cellar, "Powder", -4, 2, "bullet message");
        NewPowerUp<PowerGlovePowerUp>(cellar, "Glove", 0, 8, "glove message");
        NewCrate(cellar, 3);
        NewHazard<Hazard>(cellar, "Spikes", 8);
        // The only door with activateOnEntrance false, so it alone gets a tip text.
        NewDoor(cellar, "DoorToGarden", 12, garden, 0, false);

        NewDoor(garden, "DoorToCellar", -13.5f, cellar, 1, true);
        NewPowerUp<Debuff>(garden, "Curse", 13.5f, 10, "debuff message");
        NewPowerUp<SprintPowerUp>(garden, "Boots", -8, 9, "sprint message", KeyType.Sprint);
        NewPlatform(garden, -6, 2, -2);
        NewPowerUp<BulletSpeedPowerUp>(garden, "Fuse", 0, 3, "bullet speed message");
        NewPowerUp<WeaponRangePowerUp>(garden, "Scope", 3, 4, "range message");
        NewPowerUp<WallJumpPowerUp>(garden, "Claws", 6, 6, "wall jump message");
        NewHazard<Water>(garden, "Pond", 8);
        // A raw message, not a translation key; its two sprite placeholders pair, in order, with
        // the Jump and Action keys passed after it.
        NewDialog(garden, "OldStone", 10.5f, 12, "Old runes: <sprite={0}> leaps, <sprite={1}> opens the way.", false, KeyType.Jump, KeyType.Action);
        NewCheckpoint(garden, -11);
        // The parallax background hangs off the camera and uses the hall as its offset transform.
        NewParallax(hall);

        BuildEnemyRooms(hall);
    }

    #region Player
    private static void BuildPlayer()
    {
        // Starts at world x -12, which is the hall's left entrance because the hall sits at the
        // origin.
        var go = Obj("Player", null, -12, 0);
        go.layer = PlayerLayer;
        Add<SpriteRenderer>(go);
        // The collider is 0.6 by 1 from the feet up, matching the halfWidth 0.3 and height 1 that
        // Checks receives below.
        Add<BoxCollider2D>(go, ("size", new Vector2(0.6f, 1)), ("offset", new Vector2(0, 0.5f)));
        Add<Rigidbody2D>(go).bodyType = RigidbodyType2D.Kinematic;
        Sounds(Add<AnimationController>(go));
        var animator = go.GetComponent<Animator>();
        animator.AddClipEvent("Pickup", "PickUp", 1f, 0);
        animator.AddClipEvent("Speed", "Step", 0.3f);

        // The upper body is a separate animated sprite half a unit up, with its own, earlier Shoot
        // event.
        var upper = Obj("UpperBody", go.transform, 0, 0.5f);
        Add<SpriteRenderer>(upper);
        var upperBody = Add<AnimationController>(upper);
        Sounds(upperBody);
        upper.GetComponent<Animator>().AddClipEvent("Shoot", "DoShoot", 0.1f);

        var gunObject = Obj("Gun", go.transform, 0.3f, 0.6f);
        var muzzle = Obj("Muzzle", gunObject.transform, 0.4f, 0);
        // The muzzle ends up 0.7 right of and 0.6 above the player's feet.
        var gun = Add<Gun>(gunObject, ("bullet", BulletPrefab("Bullet", true)), ("muzzle", muzzle.transform));

        // Unlike the enemies, the player's forward mask is the full groundMask, so platforms and
        // crates also count as ahead.
        player = Add<Player>(go, ("upperBody", upperBody), ("gun", gun),
            ("walkDustPrefab", Dust("WalkDust")), ("doubleJumpDustPrefab", Dust("JumpDust")),
            ("pickupSprite", Add<SpriteRenderer>(Obj("PickupSprite", go.transform, 0, 1.5f))),
            ("jumpSpeed", 0.35f), ("jumpCount", 1), ("wallJumpCount", 0), ("speed", 0.1f), ("gravity", -1f), ("terminalVelocity", 0.4f), ("maxHealth", 3), ("health", 3),
            ("fallMask", (LayerMask)groundMask), ("forwardMask", (LayerMask)(groundMask)), ("upMask", (LayerMask)groundMask));
        Checks(player, 0.3f, 1);
    }

    /// <summary>The check points of an entity whose pivot is at its feet: ground, forward, top and push.</summary>
    private static void Checks(Entity entity, float halfWidth, float height)
    {
        // For halfWidth 0.3 and height 1: ground points at x ±0.25, y 0.1; forward points at x
        // 0.31, y 0.15 and 0.9; top points at x ±0.25, y 1.01; push point at (0.31, 0.5). The 0.05
        // insets keep points inside the edges, and the 0.01 offsets place them just outside the
        // box.
        Transform t = entity.transform;
        Set(entity, "groundCheck", new[] { Obj("GroundCheckL", t, -halfWidth + 0.05f, 0.1f).transform, Obj("GroundCheckR", t, halfWidth - 0.05f, 0.1f).transform });
        Set(entity, "forwardCheck", new[] { Obj("ForwardCheckLow", t, halfWidth + 0.01f, 0.15f).transform, Obj("ForwardCheckHigh", t, halfWidth + 0.01f, height - 0.1f).transform });
        Set(entity, "topCheck", new[] { Obj("TopCheckL", t, -halfWidth + 0.05f, height + 0.01f).transform, Obj("TopCheckR", t, halfWidth - 0.05f, height + 0.01f).transform });
        Set(entity, "pushCheck", new[] { Obj("PushCheck", t, halfWidth + 0.01f, height / 2).transform });
    }

    private static void Sounds(AnimationController controller)
    {
        // Every animated object gets these six short clips, built fresh on each call.
        Set(controller, "step", Clip("Step", 0.1f));
        Set(controller, "hitTheGround", Clip("Land", 0.1f));
        Set(controller, "jump", Clip("Jump", 0.2f));
        Set(controller, "shoot", Clip("Shot", 0.2f));
        Set(controller, "die", Clip("Die", 0.5f));
        Set(controller, "hit", Clip("Hit", 0.2f));
    }

    private static GameObject Dust(string name)
    {
        // A prefab from Runtime.Prefab with a sprite and a DisableObject timer of 0.3.
        var dust = Runtime.Prefab(name);
        Add<SpriteRenderer>(dust);
        Add<DisableObject>(dust, ("timer", 0.3f));
        return dust;
    }

    private static GameObject ExplosionPrefab(string name)
    {
        var prefab = Runtime.Prefab(name);
        // Explosions share the bullet layer, so they also ignore pickups, waypoints and bullets.
        prefab.layer = BulletLayer;
        Add<BoxCollider2D>(prefab, ("size", new Vector2(1.5f, 1.5f)), ("isTrigger", true));
        Add<Explosion>(prefab, ("sound", Clip("Boom", 0.5f)), ("source", Add<AudioSource>(prefab)));
        return prefab;
    }

    private static GameObject BulletPrefab(string name, bool canHit)
    {
        var prefab = Runtime.Prefab(name);
        prefab.layer = BulletLayer;
        // A non-trigger 0.2 collider; each bullet prefab builds its own explosion prefab named
        // name + Explosion.
        Add<BoxCollider2D>(prefab, ("size", new Vector2(0.2f, 0.2f)));
        Add<Bullet>(prefab, ("canHit", canHit), ("destroyEffect", ExplosionPrefab(name + "Explosion")));
        return prefab;
    }
    #endregion

    #region Rooms
    /// <summary>A room 100 units right of the last, with a floor at y 0, walls and a ceiling.</summary>
    private static Room NewRoom(string name, int index, MusicStyle style)
    {
        // The room's origin is index × 100, so the lair (6) sits at x 600. The floor top is at y
        // 0, the walls' inner faces at x ±14.5, and the ceiling's underside at y 7.5.
        var go = Obj(name, null, index * 100, 0);
        // mapId and roomId are both the index.
        var room = Add<Room>(go, ("style", style), ("mapId", index), ("roomId", index), ("inited", true));
        room.staticObjectsParent = Obj("Static", go.transform);
        room.groundObjectsParent = Obj("Ground", go.transform);
        room.entitiesParent = Obj("Entities", go.transform);
        room.powerUpsParent = Obj("PowerUps", go.transform);
        room.dialogParent = Obj("Dialogs", go.transform);
        Solid(room, "Floor", 0, -0.5f, 32, 1);
        Solid(room, "WallL", -15, 4, 1, 10);
        Solid(room, "WallR", 15, 4, 1, 10);
        Solid(room, "Ceiling", 0, 8, 32, 1);
        // Entrance 0 is the left point at x -12 and entrance 1 the right at x 11; doors refer to
        // them by this index.
        room.playerEntrance = new[] { Obj("EntranceL", go.transform, -12, 0).transform, Obj("EntranceR", go.transform, 11, 0).transform };
        // Appending here in index order is what makes rooms[0] the hall and keeps map images
        // aligned with rooms.
        rooms.Add(room);
        tracked.Add(go);
        return room;
    }

    private static GameObject Solid(Room room, string name, float x, float y, float w, float h)
    {
        var go = Obj(name, room.groundObjectsParent.transform, x, y);
        go.layer = GroundLayer;
        // A solid, non-trigger box on GroundLayer, centred on x, y.
        Add<BoxCollider2D>(go, ("size", new Vector2(w, h)));
        return go;
    }

    private static Door NewDoor(Room room, string name, float x, Room next, int entrance, bool onEntrance)
    {
        // At y 1, the 1 by 2 trigger covers the floor up to y 2 on the pickup layer.
        var go = Obj(name, room.staticObjectsParent.transform, x, 1);
        go.layer = PickupLayer;
        Add<BoxCollider2D>(go, ("size", new Vector2(1, 2)), ("isTrigger", true));
        var door = Add<Door>(go, ("nextRoom", next), ("currentRoom", room), ("entranceIndex", entrance), ("activateOnEntrance", onEntrance));
        // Doors that are not opened on entrance get a TextMeshPro tip 1.5 above them.
        if (!onEntrance)
        {
            var tip = Add<TMPro.TextMeshPro>(Obj("Tip", go.transform, 0, 1.5f));
            door.tip = tip;
        }
        return door;
    }

    private static Checkpoint NewCheckpoint(Room room, float x)
    {
        var go = Obj("Checkpoint", room.staticObjectsParent.transform, x, 0.5f);
        go.layer = PickupLayer;
        Add<BoxCollider2D>(go, ("size", new Vector2(1, 1)), ("isTrigger", true));
        var checkpoint = Add<Checkpoint>(go, ("currentRoom", room), ("sound", Clip("Bell", 1)));
        // A room keeps one checkpoint; a second one in the same room would replace it.
        room.checkPoint = go.transform;
        return checkpoint;
    }

    #endregion
}

public static partial class Scene
{
    #region Level objects
    /// <summary>An entity whose pivot is at its feet: a box collider over it, a kinematic body for trigger contacts, and its checks.</summary>
    private static void Body(Entity entity, float halfWidth, float height)
    {
        // A solid box 2 × halfWidth wide, raised by height / 2 so its bottom sits at the pivot.
        Add<BoxCollider2D>(entity.gameObject, ("size", new Vector2(halfWidth * 2, height)), ("offset", new Vector2(0, height / 2)));
        Add<Rigidbody2D>(entity.gameObject).bodyType = RigidbodyType2D.Kinematic;
        Checks(entity, halfWidth, height);
    }

    private static GameObject Trigger(Transform parent, string name, float x, float y, float w, float h, int layer)
    {
        var go = Obj(name, parent, x, y);
        go.layer = layer;
        Add<BoxCollider2D>(go, ("size", new Vector2(w, h)), ("isTrigger", true));
        return go;
    }

    private static T NewPowerUp<T>(Room room, string name, float x, int id, string message, params KeyType[] keys) where T : PowerUp
    {
        // Power-ups are 0.8 square triggers at y 0.5 on the pickup layer, so enemies, crates,
        // platforms and bullets pass through them.
        var go = Trigger(room.powerUpsParent.transform, name, x, 0.5f, 0.8f, 0.8f, PickupLayer);
        Add<SpriteRenderer>(go).sprite = Art(name);
        var sound = Add<AudioSource>(Obj("Sound", go.transform));
        // keys are stored as given and may be empty.
        var powerUp = Add<T>(go, ("id", id), ("pickupMessage", message), ("keys", keys), ("source", sound), ("pickupSound", Clip("Pickup", 0.5f)));
        tracked.Add(go);
        return powerUp;
    }

    private static Dialog NewDialog(Room room, string name, float x, int id, string message, bool translated, params KeyType[] keys)
    {
        var go = Trigger(room.dialogParent.transform, name, x, 0.5f, 0.8f, 1, PickupLayer);
        Add<SpriteRenderer>(go);
        var dialog = Add<Dialog>(go, ("id", id), ("message", message), ("useTranslation", translated), ("keys", keys),
            ("pickupSound", Clip("Whisper", 0.5f)), ("dialogImage", Art(name)));
        tracked.Add(go);
        return dialog;
    }

    private static Crate NewCrate(Room room, float x)
    {
        var go = Obj("Crate", room.entitiesParent.transform, x, 0);
        go.layer = CrateLayer;
        Add<SpriteRenderer>(go);
        Sounds(Add<AnimationController>(go));
        var crate = Add<Crate>(go, ("speed", 0.1f), ("gravity", -1f), ("terminalVelocity", 0.4f), ("canPush", false), ("health", 1),
            ("dieSource", Add<AudioSource>(Obj("DieSound", go.transform))), ("dragSound", Clip("Drag", 0.3f)),
            ("breakSound", Clip("Break", 0.5f)), ("hitTheGroundSound", Clip("Thud", 0.2f)),
            ("fallMask", (LayerMask)groundMask), ("forwardMask", (LayerMask)(1 << GroundLayer)), ("upMask", (LayerMask)groundMask));
        Body(crate, 0.5f, 1);
        return crate;
    }

    private static T NewHazard<T>(Room room, string name, float x) where T : Hazard
    {
        // Hazards stay on layer 0, the Default layer, as a 1.5 by 0.5 trigger covering the floor
        // from y 0 to 0.5.
        var go = Trigger(room.staticObjectsParent.transform, name, x, 0.25f, 1.5f, 0.5f, 0);
        // This is an exact type test, so only Water itself, not a subclass, gets the splash clip.
        if (typeof(T) == typeof(Water))
            return Add<T>(go, ("waterSplash", Clip("Splash", 0.5f)));
        return Add<T>(go);
    }

    /// <summary>A platform going back and forth between two waypoints at height y.</summary>
    private static Platform NewPlatform(Room room, float from, float y, float to)
    {
        var waypoints = new List<Waypoint>();
        // Both end points sit at height y with a 1-second wait.
        foreach (float x in new[] { from, to })
            waypoints.Add(Add<Waypoint>(Trigger(room.staticObjectsParent.transform, "Waypoint", x, y, 0.2f, 0.2f, WaypointLayer), ("waitTime", 1f)));
        // The platform starts midway between its ends: the garden's run from -6 to -2 starts at x
        // -4.
        var go = Obj("Platform", room.entitiesParent.transform, (from + to) / 2, y);
        go.layer = PlatformLayer;
        Add<SpriteRenderer>(go);
        var platform = Add<Platform>(go, ("useGravity", false), ("speed", 0.04f), ("_waypoints", waypoints), ("canPush", false));
        // The 2 by 0.4 collider hangs below the pivot, so its top is at y.
        Add<BoxCollider2D>(go, ("size", new Vector2(2, 0.4f)), ("offset", new Vector2(0, -0.2f)));
        Add<Rigidbody2D>(go).bodyType = RigidbodyType2D.Kinematic;
        return platform;
    }

    private static void NewParallax(Room room)
    {
        // Parented to Camera.main, so BuildCamera must already have created and tagged the main
        // camera.
        var go = Obj("Background", Camera.main.transform, 0, 0);
        var shader = new Shader { name = "Sprites/Default" };
        Add<MeshRenderer>(go).sharedMaterial = new Material(shader) { name = "Sky" };
        Add<Parallax>(go, ("scrollSpeed", 0.01f), ("offsetTransform", room.transform), ("parallaxTexture", new Texture2D(64, 64) { name = "Sky" }));
    }
    #endregion
}
