using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: the engine stand-in reset, saved data in a folder of its own, and
/// the app's static state (its singletons) as a new start of the app has it.
/// </summary>
public static class World
{
    private static readonly Dictionary<FieldInfo, object> s_initial = new Dictionary<FieldInfo, object>();

    public static string Reset(string dir = null)
    {
        dir = dir ?? Path.Combine(Path.GetTempPath(), "arcards-tests", Guid.NewGuid().ToString("N"));
        EngineHost.Reset(dir);
        // On the phone, Application.dataPath is the app's package file; the app reads it once.
        EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "arcards-tests", "app.apk");
        foreach (Assembly a in new[] { typeof(GameMain).Assembly, typeof(Vuforia.TrackerManager).Assembly })
        {
            foreach (Type t in a.GetTypes())
            {
                if (t.IsGenericTypeDefinition)
                    continue;
                ResetStatics(t);
                if (t.BaseType != null && t.BaseType.IsGenericType && !t.BaseType.ContainsGenericParameters)
                    ResetStatics(t.BaseType);
            }
        }
        Umeng.Analytics.Calls.Clear();
        return dir;
    }

    /// <summary>Static fields go back to the values they had before the first test ran.</summary>
    private static void ResetStatics(Type t)
    {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            if (f.IsLiteral || f.IsInitOnly)
                continue;
            object initial;
            if (!s_initial.TryGetValue(f, out initial))
                s_initial[f] = initial = f.GetValue(null);
            f.SetValue(null, initial);
        }
    }

    /// <summary>The app started as the host starts it: the Main scene built and one frame run.</summary>
    public static string StartApp(string dir = null)
    {
        dir = Reset(dir);
        EngineHost.SceneBuilders["Main"] = Player.BuildMainScene;
        EngineHost.LoadScene("Main");
        EngineHost.Frame();
        return dir;
    }

    /// <summary>A click, and the frame in which Unity's event system would have delivered it.</summary>
    public static void Click(string name)
    {
        Assert.True(EngineHost.Click(name), "nothing to click named " + name);
        EngineHost.Frame();
    }

    /// <summary>Frames until the condition holds, for at most the given seconds of game time.</summary>
    public static bool RunUntil(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += EngineHost.DeltaTime)
            EngineHost.Frame();
        return condition();
    }

    public static bool Logged(string text)
    {
        return EngineHost.Log.Exists(l => l.Contains(text));
    }

    public static bool OnScreen(string name)
    {
        return GameObject.Find(name) != null;
    }
}
