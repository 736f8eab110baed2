// Stand-in for the host program, the phone's Unity player: builds the Main scene (scenes are not
// written), runs frames, reads typed commands as the user's input and prints what the screen shows.
//   click NAME      click the UI object of that name
//   tap X Y         touch and lift at a screen point (x from the left, y from the bottom)
//   drag DX DY      drag one finger from the middle of the screen
//   key NAME        press a key (Escape is the phone's back key)
//   camera FILE.png hold a picture before the phone's camera ("camera none" takes it away)
//   wait SECONDS    let the app run
//   show            print the screen: the active UI objects with their texts, and the sounds playing
//   quit            close the app
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Player
{
    /// <summary>The Main scene: a camera tagged MainCamera, the UI root and GameMain.</summary>
    public static void BuildMainScene()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("UIRoot") { tag = "UIRoot" };
        new GameObject("GameMain").AddComponent<GameMain>();
    }

    public static void Main(string[] args)
    {
        EngineHost.PersistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "PlayerData");
        EngineHost.SceneBuilders["Main"] = BuildMainScene;
        EngineHost.LoadScene("Main");
        EngineHost.Frame();
        Console.WriteLine("> the app has started; type show, click NAME, tap X Y, drag DX DY, key NAME, camera FILE.png, wait SECONDS or quit");
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
            try
            {
                if (!Run(words[0], arg))
                    break;
            }
            catch (Exception e)
            {
                Console.WriteLine("> " + e.Message);
            }
        }
        EngineHost.ApplicationQuit();
        Console.WriteLine("> the app has quit");
    }

    private static bool Run(string command, string arg)
    {
        string[] xy = arg.Split(' ');
        switch (command)
        {
            case "click":
                if (!EngineHost.Click(arg))
                    Console.WriteLine("> nothing to click named " + arg);
                EngineHost.Frame();
                break;
            case "tap":
                EngineHost.Tap(Number(xy[0]), Number(xy[1]));
                break;
            case "drag":
                EngineHost.Drag(Number(xy[0]), Number(xy[1]));
                break;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                EngineHost.Frame();
                break;
            case "camera":
                EngineHost.HoldPicture(arg == "none" ? null : arg);
                break;
            case "wait":
                EngineHost.Run(Number(arg));
                break;
            case "show":
                Console.Write(EngineHost.Describe());
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("> unknown command " + command);
                break;
        }
        return true;
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
