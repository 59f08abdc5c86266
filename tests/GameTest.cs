using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh run: the game's statics cleared as a new start clears them, the engine
/// reset, no promotion server unless the test starts one, and the player's output kept.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        foreach (var type in typeof(GameManager).Assembly.GetTypes())
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        Engine.Reset();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
        Console.SetOut(output);
    }

    /// <summary>A script that threw fails the test, though the engine goes on as the real one does.</summary>
    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", Output);
    }

    protected string Output => output.ToString();
    protected static void Launch() => Player.Start();
    protected static void Do(params string[] commands)
    {
        foreach (var c in commands) Player.Run(c);
    }

    /// <summary>An object by its path from a root, active or not: the live one when several match.</summary>
    protected static GameObject Find(string path)
    {
        var names = path.Split('/');
        var found = Engine.roots.Where(t => t.name == names[0]);
        foreach (var n in names.Skip(1)) found = found.SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild)).Where(t => t.name == n);
        return found.Select(t => t.gameObject).OrderBy(g => g.activeInHierarchy ? 0 : 1).First();
    }

    protected static T Get<T>(string path) => Find(path).GetComponent<T>();
    protected static string Text(string path) => Get<Text>(path).text;
    protected static bool Active(string path) => Find(path).activeInHierarchy;
    protected static float Fill(string path) => Get<Image>(path).fillAmount;

    /// <summary>From the main menu into a level (1 to 20) with that much saved progress, its objective typed.</summary>
    protected static void StartLevel(int level)
    {
        PlayerPrefs.SetInt("UnlockedLevels", Math.Max(PlayerPrefs.GetInt("UnlockedLevels"), level - 1));
        Do("click Play", "wait 2.6");
        if (level > 10) Do("click Right");
        Do("click Level" + level, "wait 6");
    }

    protected static void Drive(int level)
    {
        StartLevel(level);
        Do("click Close");
    }
}
