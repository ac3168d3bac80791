using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

// Every test drives the one engine stand-in, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine state, fresh game statics (as a new process would have)
/// and its own temporary data folder, deleted afterwards.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Data;

    protected EngineTest()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Data = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Data);
        FreshEngine();
    }

    /// <summary>A new run of the program on the same data folder: engine and game statics reset.</summary>
    protected void FreshEngine()
    {
        EngineHost.Reset();
        GooglePlayGames.PlayGamesPlatform.SignInSucceeds = true;
        ResetGameStatics();
        EngineHost.SetDataPath(Data);
        EngineHost.SetScreenSize(1280, 720);
        Directory.CreateDirectory(Path.Combine(Data, "StreamingAssets"));
    }

    public void Dispose()
    {
        try { EngineHost.Reset(); } catch { }
        try { Directory.Delete(Data, true); } catch { }
    }

    /// <summary>Static fields of the game's classes back to their initial values.</summary>
    static void ResetGameStatics()
    {
        foreach (Type t in typeof(Level).Assembly.GetTypes())
        {
            if (t.IsGenericTypeDefinition || t.Name.Contains('<'))
                continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly)
                    f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            if (t.TypeInitializer != null)
                RunAgain(t.TypeInitializer);
        }
    }

    // Reflection will not run a type initializer twice; a call from IL does.
    static void RunAgain(ConstructorInfo initializer)
    {
        var method = new DynamicMethod("Reinitialise", null, Type.EmptyTypes, initializer.DeclaringType.Module, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, initializer);
        il.Emit(OpCodes.Ret);
        ((Action)method.CreateDelegate(typeof(Action)))();
    }

    // Inspector-set fields of the game's components (serialized private fields).
    protected static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                f.SetValue(target, f.FieldType.IsEnum && value is string s ? Enum.Parse(f.FieldType, s) : value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    protected static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
                return (T)f.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    protected static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent)
            go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>A level prefab served at Resources "Levels/NAME".</summary>
    protected static Level LevelAsset(string name, int ordinal, LevelsManager.LevelGroup group = LevelsManager.LevelGroup.Tutorials)
    {
        GameObject root = EngineHost.BuildAsset(() =>
        {
            var l = Make<Level>(name);
            l.levelName = name;
            l.levelOrdinal = ordinal;
            l.levelGroup = group;
            return l.gameObject;
        });
        EngineHost.RegisterAsset("Levels/" + name, root);
        return root.GetComponent<Level>();
    }

    protected string DataFile(string name) => Path.Combine(Data, name);
}

/// <summary>A test that plays the game through the start (example/Host).</summary>
public abstract class GameTest : EngineTest
{
    /// <summary>Starts the program; arrange first leaves what an earlier session would have (files,
    /// settings), as the program's first frame already runs inside Host.Start.</summary>
    protected void Start(Action arrange = null, string scene = "MainMenuScene")
    {
        arrange?.Invoke();
        Host.Start(Data, scene);
    }

    /// <summary>Quits and starts the program again on the same data folder.</summary>
    protected void Restart(Action arrange = null)
    {
        FreshEngine();
        Start(arrange);
    }

    protected static string Run(params string[] commands) =>
        string.Concat(commands.Select(c => Host.Run(c)));

    protected static string Screen() => Host.Run("screen");

    protected static void Wait(float seconds) => Host.Run("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    /// <summary>The first line of output starting with start, or null.</summary>
    protected static string Line(string output, string start) =>
        output.Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => l.StartsWith(start));

    /// <summary>What the `text NAME` line of the screen reads, or null.</summary>
    protected static string TextOf(string name) => Line(Screen(), "text " + name + ": ")?.Substring(name.Length + 7);

    /// <summary>The world position (or "screen", "scale") of the first active object named name,
    /// as the `find` command prints it.</summary>
    protected static Vector3 Where(string name, string field = "world")
    {
        string line = Line(Run("find " + name), "object " + name + " active ");
        Assert.True(line != null, "no active " + name);
        float[] v = line.Substring(line.IndexOf(field + " (") + field.Length + 2).Split(')')[0].Split(", ")
            .Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0);
    }

    protected static bool Active(string name) => Run("find " + name).Contains("object " + name + " active");

    /// <summary>Runs frames until the condition holds (at most seconds), and says whether it held.</summary>
    protected static bool WaitFor(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.1f)
            Wait(0.1f);
        return condition();
    }

    /// <summary>Components T on active scene objects named name.</summary>
    protected static T[] Live<T>(string name) where T : Component =>
        EngineHost.SceneObjects().Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<T>()).Where(c => (Object)c != null).ToArray();

    protected string[] DataFiles(string pattern) => Directory.GetFiles(Data, pattern, SearchOption.AllDirectories);
}
