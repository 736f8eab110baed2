using System;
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
    public static string Reset()
    {
        string dir = Path.Combine(Path.GetTempPath(), "arcards-tests", Guid.NewGuid().ToString("N"));
        EngineHost.Reset(dir);
        EngineHost.DataPath = AppContext.BaseDirectory;
        foreach (Assembly a in new[] { typeof(GameMain).Assembly, typeof(Vuforia.TrackerManager).Assembly, typeof(Umeng.Analytics).Assembly })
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
        return dir;
    }

    private static void ResetStatics(Type t)
    {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            if (!f.IsLiteral && !f.IsInitOnly)
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        if (t.TypeInitializer != null)
            t.TypeInitializer.Invoke(null, null);
    }

    /// <summary>The app started as the host starts it: the Main scene built and one frame run.</summary>
    public static void StartApp()
    {
        Reset();
        EngineHost.SceneBuilders["Main"] = Player.BuildMainScene;
        EngineHost.LoadScene("Main");
        EngineHost.Frame();
    }

    public static bool Logged(string text)
    {
        return EngineHost.Log.Exists(l => l.Contains(text));
    }

    public static bool OnScreen(string name)
    {
        GameObject go = GameObject.Find(name);
        return go != null;
    }
}
