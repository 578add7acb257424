/*
 * Runs single parts of the game in small scenes and checks how they behave. Each test builds only
 * the objects it needs inside Scene, which clears the shared log, routes Debug output into it and
 * loads the build through Runtime with the game's assembly. Tests then move time on with
 * Runtime.Step or Runtime.Run, and they read or write private fields by name through Runtime.Get
 * and Runtime.Set. The modal tests share ModalScene and the Shown, Click and Selected helpers,
 * which read the answer buttons under the window. One test also checks that the README's modal
 * example appears, line by line, in this source.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Alchemy;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 26-29: parts made for other scenes, each run in the small scene it needs.</summary>
public class PartsTests
{
    /// <summary>
    /// Every test in the class shares this list. xUnit runs one class's tests one at a time, and
    /// Scene clears the list first, so each test sees only its own entries. Each entry is the level
    /// joined to the text, and that joined string is what the expected log lines are compared
    /// against.
    /// </summary>
    private static readonly System.Collections.Generic.List<string> log = new();

    /// <summary>
    /// The log is reset and the logger hooked before Runtime.Load, so messages raised while the
    /// build runs are caught too.
    /// </summary>
    private static void Scene(System.Action build)
    {
        log.Clear();
        Debug.logger = (level, text) => log.Add(level + text);
        Runtime.Load(build, typeof(GameManager).Assembly);
    }

    /// <summary>The modal window (a window child with text, icon and four answers) and an event system.</summary>
    private static void ModalScene()
    {
        new GameObject("EventSystem", typeof(EventSystem));
        var modal = new GameObject("ModalPanel").AddComponent<ModalPanel>();
        var window = new GameObject("Window");
        window.transform.SetParent(modal.transform);
        // Wires the panel's serialized fields by name. The window is a child of the panel, and
        // Shown finds the answer buttons because their parent is named Window.
        Runtime.Set(modal, "window", window);
        foreach (var (field, name) in new[] { ("questionText", "Question"), ("iconImage", "Icon"), ("yesButton", "Yes"), ("noButton", "No"), ("cancelButton", "Cancel"), ("okButton", "Ok") })
        {
            // Question gets a Text, Icon gets an Image and the four answers get a Button, so
            // GetComponent(type) returns the component that the matching field expects.
            System.Type type = name == "Question" ? typeof(Text) : name == "Icon" ? typeof(Image) : typeof(Button);
            var go = new GameObject(name, type);
            go.transform.SetParent(window.transform);
            Runtime.Set(modal, field, go.GetComponent(type));
        }
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so this lists the answers the panel currently
    /// shows. It keeps only children of Window, which leaves out trigger buttons such as SetPanel.
    /// An empty string means no answer is shown.
    /// </summary>
    private static string Shown() => string.Join(" ", GameObject.FindObjectsOfType<Button>().Where(b => b.transform.parent?.name == "Window").Select(b => b.name));

    /// <summary>
    /// Clicks a button by invoking its onClick directly, choosing the one button with that name
    /// among the active ones.
    /// </summary>
    private static void Click(string name) => GameObject.FindObjectsOfType<Button>().Single(name).onClick.Invoke();

    /// <summary>
    /// Name of the object the event system has selected, which the panel is expected to set to the
    /// first answer it shows.
    /// </summary>
    private static string Selected() => EventSystem.current.currentSelectedGameObject.name;

    private static Button NewButton(string name) => new GameObject(name, typeof(Button)).GetComponent<Button>();

    [Fact]
    public void TestAsksMessageCountTimesEachAnswerRunsItsCallbackAndWarningHasOkAlone()
    {
        Test test = null;
        Scene(() =>
        {
            ModalScene();
            // With messageCount 2, two questions are expected in turn, suffixed Message No: 0 and
            // Message No: 1.
            test = new GameObject("Test").AddComponent<Test>();
            test.question = "Sure?";
            test.icon = new Sprite();
            test.setYesButton = test.setNoButton = true;
            test.messageCount = 2;
            // Both trigger buttons stand alone in the scene rather than under Window, so Shown
            // never lists them.
            test.setPanelButton = NewButton("SetPanel");
            test.setWarningButton = NewButton("SetWarning");
        });
        // One step lets the components start and hook up their buttons before any click.
        Runtime.Step();

        Click("SetPanel");
        Assert.Equal("Sure?\nMessage No: 0", ModalPanel.Instance.question);
        Assert.Equal("Yes No", Shown());
        Assert.Equal("Yes", Selected());
        Assert.Same(test.icon, GameObject.FindObjectOfType<Image>().sprite);
        Click("Yes");
        Assert.Equal("Sure?\nMessage No: 1", ModalPanel.Instance.question);
        Click("No");
        // After both answers nothing is left waiting, and the panel then reports a null question.
        Assert.Null(ModalPanel.Instance.question);

        // The warning shortcut shows the bare question with Ok as its only answer, and Ok is also
        // the selected button.
        Click("SetWarning");
        Assert.Equal("Sure?", ModalPanel.Instance.question);
        Assert.Equal("Ok", Shown());
        Assert.Equal("Ok", Selected());
        Click("Ok");
        Assert.Null(ModalPanel.Instance.question);
        // Each trigger and each answer's callback writes one line, in the order they were clicked.
        Assert.Equal(new[] { "Testing modal window", "Error: The answer is yes", "Error: The answer is no", "Testing warning shortcut" }, log);
    }

    [Fact]
    public void QuestionRegisteredByAnAnswerQueuesBehindThoseWaiting()
    {
        Scene(ModalScene);
        // The Yes callback queues a warning while Waiting. is already queued. The expected order
        // shows the queue is first-in first-out, so Deleted. waits its turn.
        ModalPanel.Instance.Register(new Message("Delete?", () => ModalPanel.Instance.RegisterWarning("Deleted.", null), () => { }, null, null));
        ModalPanel.Instance.RegisterWarning("Waiting.", null);

        Click("Yes");
        Assert.Equal("Waiting.", ModalPanel.Instance.question);
        Click("Ok");
        Assert.Equal("Deleted.", ModalPanel.Instance.question);
    }

    [Fact]
    public void ReadmeModalWindowExampleRunsAsWritten()
    {
        Scene(ModalScene);

        // The lines from here to the assertions are the ones the README prints.
        // AssertReadmeExampleIsInThisFile checks that they appear, in order, in this method.
        bool quit = false;
        ModalPanel.Instance.Register(new Message("Quit?", () => quit = true, () => quit = false, null, null));
        Assert.Equal("Quit?", ModalPanel.Instance.question);
        Assert.Equal("Yes No", Shown());
        Assert.Equal("Yes", Selected());
        // No icon was given, so no active Image is expected.
        Assert.Null(GameObject.FindObjectOfType<Image>());
        Button yes = GameObject.FindObjectsOfType<Button>().First(b => b.name == "Yes");
        yes.onClick.Invoke();

        Assert.True(quit);
        Assert.Null(ModalPanel.Instance.question);
        Assert.Equal("", Shown());
        AssertReadmeExampleIsInThisFile();
    }

    /// <summary>The README's modal window code is, line by line, in the test above.</summary>
    private static void AssertReadmeExampleIsInThisFile([CallerFilePath] string self = "")
    {
        // CallerFilePath fills self with this source file's path at compile time, so the README is
        // read from the folder above tests.
        string readme = File.ReadAllText(Path.Combine(Path.GetDirectoryName(self), "..", "README.md")), source = File.ReadAllText(self);
        // Takes the first csharp fence after the modal window heading. Adding 9 skips the nine
        // characters of the opening ```csharp marker, and splitting on ``` keeps the text up to
        // the closing fence.
        string code = readme.Substring(readme.IndexOf("```csharp", readme.IndexOf("## The modal window")) + 9).Split("```")[0];
        int at = source.IndexOf("public void ReadmeModalWindowExampleRunsAsWritten");
        // Blank lines are skipped. Each trimmed line must be found at or after the previous match,
        // starting from the test's declaration, so the README lines must appear here in the same
        // order.
        foreach (string line in code.Split('\n').Select(l => l.Trim()).Where(l => l != ""))
        {
            at = source.IndexOf(line, at);
            Assert.True(at >= 0, "README line not run by the test: " + line);
        }
    }

    [Fact]
    public void Benchmark03SpawnsYellowAtLabelsAsTextMeshProOrTextMeshWithFontMaterial()
    {
        var font = new Font();
        Scene(() =>
        {
            font.material = new Material(Shader.Load("GUI/Text Shader"));
            // This spawner keeps its default spawn type and makes TextMeshPro labels. The second
            // uses SpawnType 1, which makes legacy TextMesh labels with TheFont and its material.
            new GameObject("Pro").AddComponent<Benchmark03>().NumberOfNPC = 3;
            var legacy = new GameObject("Legacy").AddComponent<Benchmark03>();
            legacy.SpawnType = 1;
            legacy.NumberOfNPC = 2;
            legacy.TheFont = font;
        });
        Runtime.Step();

        Color yellow = new Color(1, 1, 0, 1);
        // Counts only labels that match exactly, so a label with any other text, size, alignment
        // or colour falls outside the expected three TextMeshPro and two TextMesh labels.
        Assert.Equal(3, GameObject.FindObjectsOfType<TextMeshPro>().Count(t => t.text == "@" && t.fontSize == 96 && t.alignment == TextAlignmentOptions.Center && t.color == yellow));
        Assert.Equal(2, GameObject.FindObjectsOfType<TextMesh>().Count(t => t.text == "@" && t.font == font && t.fontSize == 96 && t.anchor == TextAnchor.MiddleCenter
            && t.color == yellow && t.GetComponent<MeshRenderer>().sharedMaterial == font.material));
    }

    /// <summary>The shaken mesh: each visible character moved, its quad scaled by 0.95 to 1.05.</summary>
    private static Vector3[] AssertShaken(TMP_Text text)
    {
        // Reads the vertices uploaded to the mesh, which the shake edits. meshInfo[0].vertices
        // holds the laid-out positions, and the checks below compare against those.
        Vector3[] mesh = text.textInfo.meshInfo[0].mesh.vertices;
        // One quad of four vertices is expected for every counted character.
        Assert.Equal(4 * text.textInfo.characterCount, mesh.Length);
        foreach (TMP_CharacterInfo c in text.textInfo.characterInfo.Where(c => c.isVisible))
        {
            // Vertices 0 and 3 are the bottom corners in TextMeshPro's quad order. Their distance
            // divided by half the font size must lie between 0.95 and 1.05.
            Assert.InRange(Vector3.Distance(mesh[c.vertexIndex], mesh[c.vertexIndex + 3]) / (text.fontSize * 0.5f), 0.95f, 1.05f);
            // Each visible character's first vertex must have moved away from its laid-out
            // position.
            Assert.False(mesh[c.vertexIndex] == text.textInfo.meshInfo[0].vertices[c.vertexIndex]);
        }
        return mesh;
    }

    [Fact]
    public void VertexShakeBShakesItsCharactersEveryTenthOfASecondAndKeepsTheLayout()
    {
        TextMeshPro text = null;
        Scene(() =>
        {
            text = new GameObject("Shaken").AddComponent<TextMeshPro>();
            text.fontSize = 20;
            text.text = "ab\ncd";
            text.gameObject.AddComponent<VertexShakeB>();
        });
        // Taken before any step, as the laid-out positions that the shake must never overwrite.
        Vector3[] layout = text.textInfo.meshInfo[0].vertices;

        Runtime.Step();
        Vector3[] first = AssertShaken(text);
        // 0.08 s is less than a tenth of a second, so no new shake is expected and the mesh must
        // stay unchanged. The following Step is then expected to bring a new one.
        Runtime.Run(0.08f);
        Assert.Equal(first, text.textInfo.meshInfo[0].mesh.vertices);
        Runtime.Step();
        Assert.NotEqual(first, AssertShaken(text));
        Assert.Equal(layout, text.textInfo.meshInfo[0].vertices);
    }

    [Fact]
    public void VertexShakeBRebuildsOnlyWhenItsOwnTextChanges()
    {
        TextMeshPro text = null, other = null;
        VertexShakeB shake = null;
        Scene(() =>
        {
            // A second text exists so that a change to it can be shown not to flag this shaker.
            other = new GameObject("Other").AddComponent<TextMeshPro>();
            text = new GameObject("Shaken").AddComponent<TextMeshPro>();
            text.text = "ab";
            shake = text.gameObject.AddComponent<VertexShakeB>();
        });
        Runtime.Step();

        other.text = "changed";
        // hasTextChanged is read by name. A change to the other text must leave it false, and a
        // change to the shaker's own text sets it.
        Assert.False((bool)Runtime.Get(shake, "hasTextChanged"));
        text.text = "ab cd ef";
        Assert.True((bool)Runtime.Get(shake, "hasTextChanged"));
        // Within 0.1 s the shaker must rebuild for the longer text without throwing, and every new
        // visible character must be shaken.
        Runtime.Run(0.1f);

        Assert.Empty(Runtime.exceptions);
        AssertShaken(text);
    }

    [Fact]
    public void MaterialFactoryCachesPerShaderThrowsForUnknownAndRebuildsAfterDispose()
    {
        // Only shaders loaded here can be found. Missing is never loaded, which is why Get is
        // expected to throw for it.
        Scene(() => { Shader.Load("Hidden/Post FX/Bloom"); Shader.Load("Hidden/Post FX/Uber"); });
        var factory = new MaterialFactory();

        // The same path returns the same instance. The material is named PostFX - followed by the
        // last path segment, and DontSave keeps it out of saved scenes.
        Material bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.True(bloom.name == "PostFX - Bloom" && bloom.hideFlags == HideFlags.DontSave && bloom.shader == Shader.Find("Hidden/Post FX/Bloom"));
        Material uber = factory.Get("Hidden/Post FX/Uber");
        Assert.NotSame(bloom, uber);
        var e = Assert.Throws<System.ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));
        Assert.Equal("Shader not found (Hidden/Post FX/Missing)", e.Message);

        // Dispose destroys the cached materials. After a Step, Unity's overloaded == reports them
        // as null, and the implicit bool check on fresh shows that Get must then build a live
        // material rather than return a destroyed one.
        factory.Dispose();
        Runtime.Step();
        Assert.True(bloom == null && uber == null);
        Assert.True(factory.Get("Hidden/Post FX/Bloom") is Material fresh && fresh && fresh.name == "PostFX - Bloom");
    }

    [Fact]
    public void WheelControllerSpinsWithArrowsPastDefaultLimitAndDrivesClampedMotionAmount()
    {
        ExampleWheelController wheel = null;
        Scene(() =>
        {
            wheel = new GameObject("Wheel", typeof(Rigidbody)).AddComponent<ExampleWheelController>();
            wheel.acceleration = 50;
            wheel.motionVectorRenderer = new GameObject("MotionVectors", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            wheel.motionVectorRenderer.sharedMaterial = new Material(Shader.Load("Hidden/Post FX/Motion Vectors"));
        });
        // Reading material rather than sharedMaterial gives the renderer its own instance, and
        // later reads return that same instance.
        Material motion = wheel.motionVectorRenderer.material;
        int amount = Shader.PropertyToID("_MotionAmount");

        Input.Press(KeyCode.UpArrow);
        Runtime.Run(0.2f);
        // With acceleration 50, 0.2 s of up arrow gives an angular velocity of -10 on x and an
        // amount of 0.1. These expectations fit an amount of one hundredth of -x, capped at 0.25.
        Assert.Equal(0.1f, motion.GetFloat(amount), 4);
        Runtime.Run(0.6f);
        Input.Release(KeyCode.UpArrow);
        // After 0.8 s in all, x reaches 50 × 0.8 = 40 in size, which is past the Rigidbody's
        // default angular velocity cap of 7. The amount stays at the 0.25 cap instead of 0.4.
        Assert.Equal(-40f, wheel.GetComponent<Rigidbody>().angularVelocity.x, 3);
        Assert.Equal(0.25f, motion.GetFloat(amount), 4);

        Input.Press(KeyCode.DownArrow);
        Runtime.Run(1.2f);
        // 1.2 s of down arrow takes x from -40 to +20, giving -0.2, which is inside the cap.
        Assert.Equal(-0.2f, motion.GetFloat(amount), 4);
    }

    [Fact]
    public void PirateTriggerFreezesTimeAndFixedStepsOnTriggerContact()
    {
        Rigidbody2D mover = null;
        Scene(() =>
        {
            new GameObject("Pirate", typeof(BoxCollider2D), typeof(PirateTrigger)).GetComponent<BoxCollider2D>().isTrigger = true;
            mover = new GameObject("Mover", typeof(BoxCollider2D), typeof(Rigidbody2D)).GetComponent<Rigidbody2D>();
            // Default box colliders are one unit wide. The mover starts at -3 and moves at 5 units
            // per second, so it first touches the pirate when its centre reaches -1, at 0.4 s.
            mover.transform.position = new Vector3(-3, 0, 0);
            mover.velocity = new Vector2(5, 0);
        });

        Runtime.Run(0.3f);
        // At 0.3 s the mover is at x = -1.5 and not yet touching. By 0.5 s time is frozen, with x
        // between -1 and -0.8.
        Assert.Equal(1f, Time.timeScale);
        Runtime.Run(0.2f);
        Assert.Equal(0f, Time.timeScale);
        float x = mover.transform.position.x, time = Time.time;
        Assert.InRange(x, -1f, -0.8f);

        // With time scale 0, a further second moves neither the body nor Time.time.
        Runtime.Run(1);
        Assert.Equal(x, mover.transform.position.x);
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void RoomCreatePutsObjectsUnderTheirGroupsAndBuildsArraysInOrderGiven()
    {
        Room room = null;
        // SetParent with false keeps local coordinates, so each group sits at the room's origin.
        GameObject Child(string name, Transform parent) { var go = new GameObject(name); go.transform.SetParent(parent, false); return go; }
        Scene(() =>
        {
            new GameObject("GameManager", typeof(GameManager));
            new GameObject("Map", typeof(Map));
            room = new GameObject("Room").AddComponent<Room>();
            room.enabled = false;
            room.transform.position = new Vector3(10, 0, 0);
            // Wires the five group parents that the room sorts objects under, each one a child of
            // the room.
            foreach (string group in new[] { "staticObjectsParent", "groundObjectsParent", "entitiesParent", "powerUpsParent", "dialogParent" })
                Runtime.Set(room, group, Child(group, room.transform));
            // An entity already under the entities group. The expected entities array leaves it
            // out, so Create builds its arrays from the arguments only.
            Child("Old", room.entitiesParent.transform).AddComponent<Entity>();
        });
        GameObject[] entities = { new GameObject("E2", typeof(Entity)), new GameObject("E1", typeof(Entity)) }, powerUps = { new GameObject("P", typeof(PowerUp)) },
            dialogs = { new GameObject("D", typeof(Dialog)) }, statics = { new GameObject("S") }, entrances = { new GameObject("B"), new GameObject("A") };
        Transform checkpoint = new GameObject("Checkpoint").transform;
        // Positions set before Create must survive the reparenting, as checked below.
        entities[1].transform.position = new Vector3(3, 4, 0);
        checkpoint.position = new Vector3(5, 1, 0);

        // The arrays are passed unsorted, and Create is expected to keep the order given rather
        // than sort by name.
        room.Create(entities, powerUps, dialogs, statics, entrances, checkpoint);

        Assert.Equal(new[] { "E2", "E1" }, ((Entity[])Runtime.Get(room, "entities")).Select(e => e.name));
        Assert.Equal(new[] { "P" }, room.powerUps.Select(p => p.name));
        Assert.Equal(new[] { "D" }, room.dialogs.Select(d => d.name));
        Assert.Equal(new[] { "B", "A" }, room.playerEntrance.Select(t => t.name));
        // Entrance ids are indexes into that order, so A, passed second, gets 1.
        Assert.Equal(1, room.GetEntranceId("A"));
        void Under(GameObject parent, params GameObject[] all) => Assert.All(all, o => Assert.Same(parent.transform, o.transform.parent));
        Under(room.entitiesParent, entities);
        Under(room.powerUpsParent, powerUps);
        Under(room.dialogParent, dialogs);
        Under(room.staticObjectsParent, statics);
        // Entrances and the checkpoint go directly under the room rather than under a group.
        Under(room.gameObject, entrances.Append(checkpoint.gameObject).ToArray());
        Assert.True(entities[1].transform.position == new Vector3(3, 4, 0));
        // Create must also set the room's inited flag.
        Assert.True((bool)Runtime.Get(room, "inited"));
        var player = new GameObject("Player");
        // A new, inactive Player is put into the room's _player field. With startFromCheckpoint
        // set, SetPlayer must move it onto the checkpoint's position.
        player.SetActive(false);
        Runtime.Set(room, "_player", player.AddComponent<Player>());
        room.startFromCheckpoint = true;
        room.SetPlayer();
        Assert.True(player.transform.position == checkpoint.position);
        // The whole sequence must log no error.
        Assert.DoesNotContain(log, l => l.StartsWith("Error: "));
    }
}
