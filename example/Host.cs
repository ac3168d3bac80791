// The engine's part that a player would drive: starts the game, then runs one command at a time
// (shared/DESIGN.md, "The host") and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Invariant culture makes every number parse and print with a '.' decimal point whatever the
    /// machine's locale, so "wait 1.5" always means one and a half seconds.
    /// </summary>
    private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>When set (the program), what a command prints also goes to the real console.</summary>
    public static bool Echo { get; set; }

    /// <summary>
    /// Ids of the fingers currently down. "touch" adds 0 and "pinch" adds 0 and 1. Release lifts
    /// every id in the list and then clears it. Pinch checks for a count of 2 to decide whether it
    /// continues or starts. The list lives across commands, and Start empties it.
    /// </summary>
    private static readonly List<int> fingers = new List<int>();

    /// <summary>Fresh engine, data in dataDir, assets and scenes registered, level index rebuilt,
    /// MainMenuScene (or the scene named, as the editor opens one) loaded.</summary>
    public static void Start(string dataDir, string scene = "MainMenuScene")
    {
        // Reset comes first so that nothing from an earlier Start survives. The finger list is
        // cleared alongside because it mirrors touches held by the engine.
        EngineHost.Reset();
        fingers.Clear();
        EngineHost.SetDataPath(Path.GetFullPath(dataDir));
        // The streaming-assets folder is made to exist before the level index is rebuilt a few
        // lines below.
        Directory.CreateDirectory(Application.streamingAssetsPath);
        EngineHost.SetScreenSize(1280, 720);
        // Assets are registered before any scene is built, because the builders fetch clips and
        // prefabs from Assets.
        Assets.Register();
        LevelIndexManager.RebuildIndexFile();
        EngineHost.RegisterScene("MainMenuScene", MainMenuScene.Build);
        EngineHost.RegisterScene("GameScene", GameScene.Build);
        EngineHost.RegisterScene("EditorScene", EditorScene.Build);
        // All three scene builders are registered before this call, so the scene named must be one
        // of them.
        EngineHost.LoadScene(scene);
        // The first frame runs before the player can tap anything.
        EngineHost.RunFrame();
    }

    /// <summary>Runs one command line and returns what it printed (the game's logs included).</summary>
    public static string Run(string commandLine)
    {
        // The real writer is kept so the finally block can restore it. With Echo set, Tee sends
        // each write both to the capture and to this writer.
        TextWriter previous = Console.Out;
        StringWriter captured = new StringWriter();
        Console.SetOut(Echo ? new Tee(captured, previous) : (TextWriter)captured);
        try
        {
            // A failing command, such as a word that is not a number or a missing argument, is
            // caught and printed into the captured text. It does not escape, so a script keeps
            // going after a bad line.
            Execute(commandLine);
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e);
        }
        finally
        {
            // The flush comes before the writer is restored, so that Tee's second writer has
            // received everything.
            Console.Out.Flush();
            Console.SetOut(previous);
        }
        return captured.ToString();
    }

    private static void Execute(string commandLine)
    {
        // Everything from the first '#' on is dropped, so "wait 2 # settle" runs as "wait 2".
        // Lines that are blank or only a comment do nothing.
        int hash = commandLine.IndexOf('#');
        string line = (hash >= 0 ? commandLine.Substring(0, hash) : commandLine).Trim();
        if (line.Length == 0)
        {
            return;
        }
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // rest is the line after the command word with its inner spaces kept, so names and labels
        // may contain spaces. For example, "click Rate us" looks for "Rate us".
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "wait":
                EngineHost.RunSeconds(Number(words[1]));
                break;
            case "frames":
                EngineHost.RunFrames(int.Parse(words[1], Inv));
                break;
            case "click":
                Click(rest);
                break;
            case "key":
                // The key name is matched to KeyCode ignoring case, so "key escape" gives
                // KeyCode.Escape. One frame then runs so the press is seen.
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                EngineHost.RunFrame();
                break;
            case "touch":
                // A new touch first lifts any fingers still down. It then sets the UI under the
                // pointer from the names after "ui" and puts finger 0 down at x y. For example,
                // "touch 640 360 ui MusicVolume" presses over that object.
                Release();
                Over(words);
                EngineHost.TouchDown(0, Point(words, 1));
                fingers.Add(0);
                EngineHost.RunFrame();
                break;
            case "move":
                // The UI under the pointer is set again on every move. Leaving out "ui" therefore
                // puts the finger over the game area from this frame on.
                Over(words);
                EngineHost.TouchMove(0, Point(words, 1));
                EngineHost.RunFrame();
                break;
            case "release":
                Release();
                break;
            case "pinch":
                // The words are x1 y1 x2 y2, one point per finger.
                Pinch(Point(words, 1), Point(words, 3));
                break;
            case "type":
                // The field's name is the second word, and the text is everything after it. "type
                // Search two words" types "two words" into Search.
                Type(words[1], rest.Substring(words[1].Length).Trim());
                break;
            case "slide":
                Slide(words[1], Number(words[2]));
                break;
            case "screen":
                Screen();
                break;
            case "find":
                Find(rest);
                break;
            // Nothing happens here. Program's read loop stops after a "quit" line.
            case "quit":
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    private static float Number(string word)
    {
        return float.Parse(word, Inv);
    }

    private static Vector2 Point(string[] words, int at)
    {
        return new Vector2(Number(words[at]), Number(words[at + 1]));
    }

    /// <summary>Active scene objects, in creation order.</summary>
    private static IEnumerable<GameObject> Active()
    {
        return EngineHost.SceneObjects().Where(go => go.activeInHierarchy);
    }

    /// <summary>The first active component T whose object is named name.</summary>
    private static T Named<T>(string name) where T : Component
    {
        // Objects that have the name but no T are skipped. When nothing matches, a message is
        // printed and null is returned, and every caller checks for null.
        T found = Active().Where(go => go.name == name).Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
        if (found == null)
        {
            Console.WriteLine("no active " + typeof(T).Name + " named '" + name + "'");
        }
        return found;
    }

    /// <summary>Taps the button named name, or labelled name; "PARENT/NAME" takes one under the object PARENT.</summary>
    private static void Click(string name)
    {
        // With "Menu/Back", parent is "Menu" and name is "Back". Without a slash, slash is -1,
        // parent stays null and Substring(0) keeps the whole name.
        int slash = name.LastIndexOf('/');
        string parent = slash < 0 ? null : name.Substring(0, slash);
        name = name.Substring(slash + 1);
        // A button matches either by its own object name or by the text of any active Text beneath
        // it. This is how "click Play" finds the button labelled Play.
        List<Button> matches = Active().Select(go => go.GetComponent<Button>())
            .Where(b => b != null && (parent == null || Under(b.transform, parent)))
            .Where(b => b.name == name
                || b.GetComponentsInChildren<Text>().Any(t => t.gameObject.activeInHierarchy && t.text == name))
            .ToList();
        // An interactable match is preferred. Failing that, the first non-interactable match is
        // taken.
        Button button = matches.FirstOrDefault(b => b.interactable) ?? matches.FirstOrDefault();
        if (button == null)
        {
            Console.WriteLine("no active button '" + name + "'");
            return;
        }
        // After this warning the click is still sent and a frame still runs.
        if (!button.interactable)
        {
            Console.WriteLine("button '" + name + "' cannot be pressed");
        }
        EngineHost.Click(button);
        EngineHost.RunFrame();
    }

    /// <summary>Whether an object named parent is above t.</summary>
    private static bool Under(Transform t, string parent)
    {
        // The search starts at the parent, so the button's own name never counts. Any ancestor
        // matches, not just the direct parent.
        for (t = t.parent; t != null; t = t.parent)
        {
            if (t.name == parent)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>Puts the finger over the UI objects named after "ui" in words (topmost first), or
    /// over the game area when none are named.</summary>
    private static void Over(string[] words)
    {
        // Only the words after the first "ui" are used. ["touch","10","20","ui","A","B"] gives
        // ["A","B"], and no "ui" gives an empty list.
        string[] names = words.SkipWhile(w => w != "ui").Skip(1).ToArray();
        // Names with no active object are dropped. The warning is printed, but the objects that
        // were found are still set.
        GameObject[] under = names.Select(n => Active().FirstOrDefault(go => go.name == n)).Where(go => go != null).ToArray();
        if (under.Length < names.Length)
        {
            Console.WriteLine("not all of these UI objects are active: " + string.Join(", ", names));
        }
        EngineHost.SetUIUnderPointer(under);
    }

    private static void Pinch(Vector2 first, Vector2 second)
    {
        // When two fingers are already down, both are moved. Otherwise any single touch is lifted
        // and the UI under the pointer is cleared, so a new pinch always starts over the game
        // area.
        if (fingers.Count == 2)
        {
            EngineHost.TouchMove(0, first);
            EngineHost.TouchMove(1, second);
        }
        else
        {
            Release();
            EngineHost.SetUIUnderPointer();
            EngineHost.TouchDown(0, first);
            EngineHost.TouchDown(1, second);
            fingers.AddRange(new[] { 0, 1 });
        }
        EngineHost.RunFrame();
    }

    /// <summary>Lifts every finger that is down, for one frame.</summary>
    private static void Release()
    {
        // With no finger down, no frame runs, so "release" then has no effect.
        if (fingers.Count == 0)
        {
            return;
        }
        foreach (int finger in fingers)
        {
            EngineHost.TouchUp(finger);
        }
        fingers.Clear();
        // This frame runs with the fingers up before the UI under the pointer is cleared, so the
        // lift happens over the same UI the press was on.
        EngineHost.RunFrame();
        EngineHost.SetUIUnderPointer();
    }

    private static void Type(string name, string text)
    {
        InputField field = Named<InputField>(name);
        if (field != null)
        {
            EngineHost.Type(field, text);
            EngineHost.RunFrame();
        }
    }

    /// <summary>A finger on the slider, dragged to value, then let go.</summary>
    private static void Slide(string name, float value)
    {
        Slider slider = Named<Slider>(name);
        if (slider != null)
        {
            // The finger goes down at (640, 360), the middle of the 1280x720 screen set in Start,
            // over the slider. The value is then set directly, one frame runs, and the finger is
            // lifted.
            Execute("touch 640 360 ui " + name);
            slider.value = value;
            EngineHost.RunFrame();
            Release();
        }
    }

    /// <summary>What a player would see: the scene, then per active object its texts, input fields, images of a
    /// colour or picture, buttons, animator states and sounds.</summary>
    private static void Screen()
    {
        Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (GameObject go in Active())
        {
            foreach (Text text in go.GetComponents<Text>().Where(t => t.enabled))
            {
                Console.WriteLine("text " + go.name + ": " + text.text.Replace("\n", "\\n"));
            }
            foreach (InputField field in go.GetComponents<InputField>())
            {
                Console.WriteLine("input " + go.name + ": " + field.text.Replace("\n", "\\n"));
            }
            // An image is listed only if it has a sprite or a colour other than white. A plain
            // white Image, such as every Ui.Button's background, is left out.
            foreach (Image image in go.GetComponents<Image>().Where(i => i.enabled && (i.sprite != null || i.color != Color.white)))
            {
                Console.WriteLine("image " + go.name + (image.color != Color.white ? " colour " + Format(image.color) : "")
                    + (image.sprite != null ? " sprite " + image.sprite.name : ""));
            }
            foreach (Button button in go.GetComponents<Button>())
            {
                Console.WriteLine("button " + go.name + (button.interactable ? "" : " (cannot be pressed)"));
            }
            foreach (Animator animator in go.GetComponents<Animator>())
            {
                // An empty string means an enabled animator with no true bool and no set trigger,
                // and nothing is printed for it.
                string state = AnimatorState(animator);
                if (state.Length > 0)
                {
                    Console.WriteLine("animator " + go.name + ":" + state);
                }
            }
            foreach (AudioSource source in go.GetComponents<AudioSource>())
            {
                // The playing clip is used, or LastOneShot when the source is not playing. When
                // both are null, nothing is printed.
                AudioClip clip = source.isPlaying ? source.clip : source.LastOneShot;
                if (clip != null)
                {
                    Console.WriteLine("sound " + clip.name + " volume " + source.volume.ToString("0.00", Inv));
                }
            }
        }
    }

    /// <summary>The animator's true bools and set triggers (and whether it is disabled).</summary>
    private static string AnimatorState(Animator animator)
    {
        // A disabled animator with bool Open true and trigger Show set gives " (disabled) Open
        // Show!". The leading space separates the state from the "animator name:" prefix.
        return (animator.enabled ? "" : " (disabled)") + string.Concat(animator.TrueBools.Select(b => " " + b))
            + string.Concat(animator.SetTriggers.Select(t => " " + t + "!"));
    }

    private static void Find(string name)
    {
        bool any = false;
        // Unlike Active(), this search includes inactive objects and reports which kind each one
        // is.
        foreach (GameObject go in EngineHost.SceneObjects().Where(o => o.name == name))
        {
            any = true;
            Transform t = go.transform;
            // A screen position is given only for non-UI objects, and only when a main camera
            // exists. The cast to Vector2 selects the whole-pixel Format overload.
            string screen = t is RectTransform || Camera.main == null ? "" : " screen " + Format((Vector2)Camera.main.WorldToScreenPoint(t.position));
            Console.WriteLine("object " + name + (go.activeInHierarchy ? " active" : " inactive") + " world "
                + Format(t.position) + screen + " scale " + Format(t.lossyScale));
        }
        if (!any)
        {
            Console.WriteLine("no object '" + name + "'");
        }
    }

    /// <summary>
    /// Up to two decimals, with trailing zeros dropped, so (1.5, 0, -2.25) prints as "(1.5, 0,
    /// -2.25)".
    /// </summary>
    private static string Format(Vector3 v)
    {
        return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z);
    }

    private static string Format(Color c)
    {
        return string.Format(Inv, "({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", c.r, c.g, c.b, c.a);
    }

    private static string Format(Vector2 v)
    {
        // Screen points are rounded to whole pixels.
        return string.Format(Inv, "({0:0}, {1:0})", v.x, v.y);
    }

    /// <summary>Writes to the capture and to the real console.</summary>
    private class Tee : TextWriter
    {
        private readonly TextWriter first;
        private readonly TextWriter second;

        public Tee(TextWriter first, TextWriter second)
        {
            this.first = first;
            this.second = second;
        }

        public override System.Text.Encoding Encoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        /// <summary>
        /// Only char and string writes are overridden. The other TextWriter writes fall back on
        /// these, so both writers get every character.
        /// </summary>
        public override void Write(char value)
        {
            first.Write(value);
            second.Write(value);
        }

        public override void Write(string value)
        {
            first.Write(value);
            second.Write(value);
        }

        public override void Flush()
        {
            first.Flush();
            second.Flush();
        }
    }
}
