using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Linq;
using Alchemy;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the Unity player does for the game: loads the scene, runs the frames and hands over
/// the user's input. After each command it prints one line of what the screen would show.
/// </summary>
public class Host
{
    private readonly HashSet<Entity> reported = new HashSet<Entity>();

    /// <summary>Loads the scene; with debug set, every object that has a debug switch gets it on (its debug keys work).</summary>
    public void Load(bool debug = false)
    {
        Runtime.Load(Scene.Build, typeof(GameManager).Assembly);
        reported.Clear();
        Report(false);
        if (debug)
        {
            foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
                if (c.GetType().GetField("debug", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f && f.FieldType == typeof(bool))
                    f.SetValue(c, true);
        }
        Runtime.Step();
    }

    /// <summary>Prints the hits and deaths of every entity, and the ones that appear, as the screen would show them.</summary>
    private void Report(bool appearing)
    {
        foreach (Entity entity in UnityEngine.Object.FindObjectsOfType<Entity>())
        {
            if (!reported.Add(entity))
                continue;
            if (appearing)
                Debug.Log(entity.name + " appears");
            entity.gotHitEvent.AddListener(e => Debug.Log(e.name + " is hit, health " + e.health));
            entity.diedEvent.AddListener(e => Debug.Log(e.name + " died"));
        }
    }

    /// <summary>KEY[+KEY...] [frames], click NAME, set NAME VALUE, or wait SECONDS.</summary>
    public string Do(string command)
    {
        string[] words = command.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0].ToLowerInvariant())
        {
            case "click":
                Click(words[1]);
                break;
            case "set":
                SetControl(words[1], words[2]);
                break;
            case "wait":
                Runtime.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            default:
                Hold(words[0], words.Length > 1 ? int.Parse(words[1]) : 1);
                break;
        }
        Report(true);
        return Status();
    }

    private static void Hold(string keys, int frames)
    {
        KeyCode[] codes = keys.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
        foreach (KeyCode k in codes)
            Input.Press(k);
        for (int i = 0; i < frames && !Runtime.quitRequested; i++)
            Runtime.Step();
        foreach (KeyCode k in codes)
            Input.Release(k);
        Runtime.Step();
    }

    private static T Find<T>(string name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && (!(c is Behaviour b) || b.enabled));
    }

    /// <summary>The label on the button of that name.</summary>
    private static string ButtonLabel(string button)
    {
        return Find<Button>(button).GetComponentInChildren<Text>().text;
    }

    /// <summary>A pointer click: Mouse0 goes down and the button is selected; as Mouse0 comes up it is clicked.</summary>
    private static void Click(string name)
    {
        Button button = Find<Button>(name);
        if (!button)
        {
            Console.WriteLine("No button " + name + " on screen.");
            return;
        }
        if (!button.IsInteractable())
        {
            Console.WriteLine(name + " can't be clicked now.");
            return;
        }
        Input.Press(KeyCode.Mouse0);
        button.Select();
        Runtime.Step();
        Input.Release(KeyCode.Mouse0);
        button.onClick.Invoke();
        Runtime.Step();
    }

    /// <summary>Sets a slider, toggle or dropdown as a user would.</summary>
    private static void SetControl(string name, string value)
    {
        if (Find<Slider>(name) is Slider slider && slider)
            slider.value = float.Parse(value, CultureInfo.InvariantCulture);
        else if (Find<Toggle>(name) is Toggle toggle && toggle)
            toggle.isOn = value == "on" || value == "true" || value == "1";
        else if (Find<Dropdown>(name) is Dropdown drop && drop)
        {
            int index = drop.options.FindIndex(o => o.text == value);
            drop.value = index >= 0 ? index : int.Parse(value);
        }
        else
        {
            Console.WriteLine("No control " + name + " on screen.");
            return;
        }
        Runtime.Step();
    }

    /// <summary>The time, the panel, the open question, the dialog page, the room, the player.</summary>
    public string Status()
    {
        string line = "[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s] panel=" + UIManager.currentPanel;
        GameObject selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        if (selected && selected.activeInHierarchy && selected.GetComponentInChildren<Text>() is Text label && label)
            line += " selected=" + selected.name + " \"" + label.text + "\"";
        ModalPanel modal = ModalPanel.Instance;
        if (modal && modal.question != null)
            line += " modal=\"" + modal.question + "\"";
        if (UIManager.currentPanel == Panel.Dialog)
            line += " dialog=\"" + Scene.dialogText.text + "\"";
        if (UIManager.currentPanel == Panel.Journal)
            line += " journal=\"" + Find<TMPro.TextMeshProUGUI>("EntryNo").text + ": " + Find<TMPro.TextMeshProUGUI>("Entry").text + "\"";
        if (UIManager.currentPanel == Panel.Pause)
            line += " progress=" + string.Join(" ", new[] { "Progress", "JumpProgress", "PushProgress", "ExplosiveProgress", "SprintProgress", "HealthProgress" }.Select(n => Find<Text>(n).text));
        if (UIManager.currentPanel == Panel.KeyBindings)
            line += " keys=" + string.Join(" ", UnityEngine.Object.FindObjectsOfType<KeyPanel>().Select(k => k.type + ":" + ButtonLabel(k.type + "1") + "/" + ButtonLabel(k.type + "2")));
        if (UIManager.currentPanel == Panel.Ending)
            line += " ending=\"" + Find<Text>("Ending").text + "\"";
        GameManager game = GameManager.Instance;
        if (game && game.currentRoom)
            line += " room=" + game.currentRoom.name;
        if (game && game.inGame && game.player)
            line += " player=" + game.player.transform.position + " hp=" + game.player.health + "/" + game.player.maxHealth;
        int bullets = UnityEngine.Object.FindObjectsOfType<Bullet>().Length, blasts = UnityEngine.Object.FindObjectsOfType<Explosion>().Length;
        if (bullets + blasts > 0)
            line += " bullets=" + bullets + " explosions=" + blasts;
        var music = (AudioSource)Runtime.Get(AudioManager.Instance, "musicSource");
        if (music.isPlaying)
            line += " music=\"" + music.clip.name + "\"";
        return line;
    }
}
