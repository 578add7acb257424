/*
 * Assembles the game scene in code, in a fixed order, and then wires the manager components to
 * what the earlier steps produced. Build first stops bullets from colliding with pickups,
 * waypoints and other bullets. It then creates the Managers root, the camera, the UI, the level
 * and, last, the managers. The order matters: the level's parallax hangs off Camera.main, and
 * BuildManagers reads the map panel from BuildUI and the rooms and tracked lists that BuildLevel
 * fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// The game's scene, built in code as the scene file would hold it: managers, camera, event system,
/// the UI panels and the level. Art is blank, sounds are silent clips with a length.
/// </summary>
public static partial class Scene
{
    /// <summary>
    /// Layer numbers shared by every part of the scene; masks elsewhere are built by shifting 1 by
    /// these.
    /// </summary>
    private const int GroundLayer = 8, PlayerLayer = 9, EnemyLayer = 10, PickupLayer = 11, BulletLayer = 12, PlatformLayer = 13, CrateLayer = 14, WaypointLayer = 15;

    /// <summary>
    /// Root for the manager components; created in Build, filled by BuildManagers.
    /// </summary>
    private static GameObject managers;

    public static void Build()
    {
        Physics2D.IgnoreLayerCollision(BulletLayer, PickupLayer);
        Physics2D.IgnoreLayerCollision(BulletLayer, WaypointLayer);
        Physics2D.IgnoreLayerCollision(BulletLayer, BulletLayer);

        managers = Obj("Managers", null);
        BuildCamera();
        BuildUI();
        BuildLevel();
        BuildManagers();
    }

    #region Helpers
    /// <summary>
    /// SetParent with false keeps local placement, so x, y are in the parent's space; with a null
    /// parent they are world coordinates.
    /// </summary>
    private static GameObject Obj(string name, Transform parent, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Each (field name, value) pair is passed to Runtime.Set with the new component, in the order
    /// given.
    /// </summary>
    private static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            Runtime.Set(c, field, value);
        return c;
    }

    private static void Set(object target, string field, object value)
    {
        Runtime.Set(target, field, value);
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // Mono clip at 1000 samples per second with seconds × 1000 samples, so its length is
        // seconds; Clip("Boom", 0.5f) has 500 samples, and the int cast drops fractions of a
        // millisecond.
        return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
    }

    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }
    #endregion

    private static void BuildCamera()
    {
        var cam = Obj("Main Camera", null, 0, 3);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        Add<Cam>(cam, ("borders", new Vector4(1, 1, 0, 0)), ("speed", 5f));
        Add<CameraShake>(cam);
        Add<UnityEngine.PostProcessing.PostProcessingBehaviour>(cam);
        var video = Add<UnityEngine.Video.VideoPlayer>(cam);
        video.enabled = false;
        Add<UnityEngine.EventSystems.EventSystem>(Obj("EventSystem", null));
    }

    private static void BuildManagers()
    {
        // firstRoom is rooms[0], the hall, because NewRoom appends in build order; BuildLevel must
        // have run so the list is not empty.
        Add<GameManager>(managers, ("rooms", rooms.ToArray()), ("firstRoom", rooms[0]),
            ("goodEndVid", new UnityEngine.Video.VideoClip("Good ending")), ("badEndVid", new UnityEngine.Video.VideoClip("Bad ending")));
        // One Image per room under the map panel from BuildUI, in rooms order, so mapRooms[i]
        // belongs to rooms[i].
        Add<Map>(map, ("mapRooms", rooms.Select(r => Add<Image>(Panel("MapRoom" + r.mapId, map.transform))).ToArray()));
        Add<UIManager>(managers);
        Add<Localizer>(managers);
        Add<Invoker>(managers);
        Add<AchievementTracker>(managers);
        Add<Tracker>(managers, ("trackedObjects", tracked.ToArray()));

        var controller = Add<Controller>(managers);
        // Each binding holds the keyboard key first, the pad button second, and the sprite id used
        // to show it.
        controller.right = NewKey(KeyCode.D, KeyCode.RightArrow, 3);
        controller.left = NewKey(KeyCode.A, KeyCode.LeftArrow, 2);
        controller.jump = NewKey(KeyCode.Space, KeyCode.Joystick1Button0, 4);
        controller.shoot = NewKey(KeyCode.LeftControl, KeyCode.Joystick1Button5, 5);
        controller.sprint = NewKey(KeyCode.LeftShift, KeyCode.Joystick1Button4, 6);
        controller.pause = NewKey(KeyCode.Escape, KeyCode.Joystick1Button7, 7);
        controller.action = NewKey(KeyCode.Return, KeyCode.Joystick1Button1, 8);

        var tracks = new List<Track>();
        // One 120-second track per MusicStyle value, named after the style.
        foreach (MusicStyle style in System.Enum.GetValues(typeof(MusicStyle)))
            tracks.Add(new Track { name = style + " theme", style = style, clip = Clip(style + " theme", 120) });
        var music = Add<AudioSource>(Obj("Music", managers.transform), ("loop", true));
        var ambient = Add<AudioSource>(Obj("Ambient", managers.transform), ("loop", true));
        Add<AudioManager>(managers, ("playlist", tracks), ("musicSource", music), ("ambientSource", ambient),
            ("ambient", new List<Track> { new Track { name = "Wind", style = MusicStyle.Wilderness, clip = Clip("Wind", 60) } }));
    }

    private static Key NewKey(KeyCode keyboard, KeyCode pad, int spriteId)
    {
        // The axis list is empty, so these bindings use keys only.
        return new Key { key = new[] { keyboard, pad }, axis = new string[0], spriteId = spriteId };
    }
}
