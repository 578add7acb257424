using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    private static readonly List<Room> rooms = new List<Room>();
    private static readonly List<GameObject> tracked = new List<GameObject>();
    public static Player player;

    private static readonly int groundMask = 1 << GroundLayer | 1 << PlatformLayer | 1 << CrateLayer;

    private static void BuildLevel()
    {
        rooms.Clear();
        tracked.Clear();
        BuildPlayer();

        Room hall = NewRoom("Hall", 0, MusicStyle.Castle);
        Room cellar = NewRoom("Cellar", 1, MusicStyle.Dungeon);
        Room garden = NewRoom("Garden", 2, MusicStyle.Wilderness);

        NewDoor(hall, "DoorToCellar", 13, cellar, 0, true);
        NewDoor(cellar, "DoorToHall", -13.5f, hall, 1, true);
        NewDoor(cellar, "DoorToGarden", 13, garden, 0, false);
        NewDoor(garden, "DoorToCellar", -13.5f, cellar, 1, true);
        NewCheckpoint(hall, -8);
        NewCheckpoint(cellar, 0);
    }

    #region Player
    private static void BuildPlayer()
    {
        var go = Obj("Player", null, -12, 0);
        go.layer = PlayerLayer;
        Add<SpriteRenderer>(go);
        Add<BoxCollider2D>(go, ("size", new Vector2(0.6f, 1)), ("offset", new Vector2(0, 0.5f)));
        Add<Rigidbody2D>(go).bodyType = RigidbodyType2D.Kinematic;
        Sounds(Add<AnimationController>(go));
        var animator = go.GetComponent<Animator>();
        animator.AddClipEvent("Pickup", "PickUp", 1f, 0);
        animator.AddClipEvent("Speed", "Step", 0.3f);

        var upper = Obj("UpperBody", go.transform, 0, 0.5f);
        Add<SpriteRenderer>(upper);
        var upperBody = Add<AnimationController>(upper);
        Sounds(upperBody);
        upper.GetComponent<Animator>().AddClipEvent("Shoot", "DoShoot", 0.1f);

        var gunObject = Obj("Gun", go.transform, 0.3f, 0.6f);
        var muzzle = Obj("Muzzle", gunObject.transform, 0.4f, 0);
        var gun = Add<Gun>(gunObject, ("bullet", BulletPrefab("Bullet", true)), ("muzzle", muzzle.transform));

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
        Transform t = entity.transform;
        Set(entity, "groundCheck", new[] { Obj("GroundCheckL", t, -halfWidth + 0.05f, 0.1f).transform, Obj("GroundCheckR", t, halfWidth - 0.05f, 0.1f).transform });
        Set(entity, "forwardCheck", new[] { Obj("ForwardCheckLow", t, halfWidth + 0.01f, 0.15f).transform, Obj("ForwardCheckHigh", t, halfWidth + 0.01f, height - 0.1f).transform });
        Set(entity, "topCheck", new[] { Obj("TopCheckL", t, -halfWidth + 0.05f, height + 0.01f).transform, Obj("TopCheckR", t, halfWidth - 0.05f, height + 0.01f).transform });
        Set(entity, "pushCheck", new[] { Obj("PushCheck", t, halfWidth + 0.01f, height / 2).transform });
    }

    private static void Sounds(AnimationController controller)
    {
        Set(controller, "step", Clip("Step", 0.1f));
        Set(controller, "hitTheGround", Clip("Land", 0.1f));
        Set(controller, "jump", Clip("Jump", 0.2f));
        Set(controller, "shoot", Clip("Shot", 0.2f));
        Set(controller, "die", Clip("Die", 0.5f));
        Set(controller, "hit", Clip("Hit", 0.2f));
    }

    private static GameObject Dust(string name)
    {
        var dust = Runtime.Prefab(name);
        Add<SpriteRenderer>(dust);
        Add<DisableObject>(dust, ("timer", 0.3f));
        return dust;
    }

    private static GameObject ExplosionPrefab(string name)
    {
        var prefab = Runtime.Prefab(name);
        prefab.layer = BulletLayer;
        Add<BoxCollider2D>(prefab, ("size", new Vector2(1.5f, 1.5f)), ("isTrigger", true));
        Add<Explosion>(prefab, ("sound", Clip("Boom", 0.5f)), ("source", Add<AudioSource>(prefab)));
        return prefab;
    }

    private static GameObject BulletPrefab(string name, bool canHit)
    {
        var prefab = Runtime.Prefab(name);
        prefab.layer = BulletLayer;
        Add<BoxCollider2D>(prefab, ("size", new Vector2(0.2f, 0.2f)));
        Add<Bullet>(prefab, ("canHit", canHit), ("destroyEffect", ExplosionPrefab(name + "Explosion")));
        return prefab;
    }
    #endregion

    #region Rooms
    /// <summary>A room 100 units right of the last, with a floor at y 0, walls and a ceiling.</summary>
    private static Room NewRoom(string name, int index, MusicStyle style)
    {
        var go = Obj(name, null, index * 100, 0);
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
        room.playerEntrance = new[] { Obj("EntranceL", go.transform, -12, 0).transform, Obj("EntranceR", go.transform, 11, 0).transform };
        rooms.Add(room);
        tracked.Add(go);
        return room;
    }

    private static GameObject Solid(Room room, string name, float x, float y, float w, float h)
    {
        var go = Obj(name, room.groundObjectsParent.transform, x, y);
        go.layer = GroundLayer;
        Add<BoxCollider2D>(go, ("size", new Vector2(w, h)));
        return go;
    }

    private static Door NewDoor(Room room, string name, float x, Room next, int entrance, bool onEntrance)
    {
        var go = Obj(name, room.staticObjectsParent.transform, x, 1);
        go.layer = PickupLayer;
        Add<BoxCollider2D>(go, ("size", new Vector2(1, 2)), ("isTrigger", true));
        var door = Add<Door>(go, ("nextRoom", next), ("currentRoom", room), ("entranceIndex", entrance), ("activateOnEntrance", onEntrance));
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
        room.checkPoint = go.transform;
        return checkpoint;
    }

    #endregion
}
