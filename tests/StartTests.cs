/*
 * Walks through the app's start-up and start screen using World.StartApp. It covers GameMain's
 * one-time set-up, and how the Start button chooses between the activation screen and loading the
 * AR scene. It also covers help paging, quitting by Escape, click sounds, saved settings and the
 * analytics session. Each test starts a fresh app and drives it with clicks, key presses, and
 * pause or quit events from the host. It then reads scene objects, singletons, saved preferences
 * or recorded analytics calls.
 */
using System.Linq;
using GalriLor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The start, the menus and what they rest on: saved data, sounds, resources, analytics.</summary>
public class StartTests
{
    [Fact]
    public void GameMainStartsTheAppOnceAndOpensTheStartScreenWithMusic()
    {
        World.StartApp();
        Assert.True(Singleton<ResourceManager>.Instance.IsInit);
        Assert.Equal(10, Singleton<AudioManager>.Instance.StarAudio.Count);
        Assert.NotNull(Singleton<GlobalData>.Instance.SpriteStarBtn);
        Assert.Contains("start YOUR_UMENG_APP_KEY local", Umeng.Analytics.Calls);
        Assert.NotNull(GameObject.FindGameObjectWithTag("UIRoot").GetComponent<UIRoot>());
        Assert.NotNull(GameObject.Find("GameMain").GetComponent<PickObject>());
        Assert.True(World.OnScreen("StartUI_StartBtn"));
        Assert.True(Singleton<AudioManager>.Instance.IsMusicPlaying("appbg"));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        GameObject second = new GameObject("GameMain");
        second.AddComponent<GameMain>();
        EngineHost.Frame();
        // A second GameMain destroys itself on its first frame and adds nothing, so UIRoot keeps a
        // single child.
        Assert.True(second == null);
        Assert.Single(GameObject.FindGameObjectWithTag("UIRoot").transform.Cast<Transform>());
    }

    [Fact]
    public void StartOpensTheActivationScreenUntilTheAppIsActivated()
    {
        World.StartApp();
        World.Click("StartUI_StartBtn");
        Assert.True(World.OnScreen("QRCodeUI_RawImageBg"));
        Assert.False(World.OnScreen("StartUI"));

        World.Click("QRCodeUI_BackBtn");
        // Once the product is marked active, the next Start click loads ARScene and shows the
        // loading slider.
        Singleton<GameDataManager>.Instance.GetActiveData().AddActive("Universe-SolarSystem");
        World.Click("StartUI_StartBtn");
        Assert.Equal("ARScene", Singleton<GlobalMark>.Instance.SceneName);
        Assert.True(World.OnScreen("LoadingUI_Slider"));
    }

    [Fact]
    public void HelpShowsOneImageAtATimeClampedAtBothEndsAndBackReturns()
    {
        World.StartApp();
        World.Click("StartUI_HelpBtn");
        Assert.False(World.OnScreen("HelpUI_TempImg01"));
        Assert.True(World.OnScreen("HelpUI_Img01") && !World.OnScreen("HelpUI_Img02"));
        World.Click("HelpUI_LastBtn");
        Assert.True(World.OnScreen("HelpUI_Img01"));
        // Last on image 1 stays there; four Next clicks stop at image 3, the last image.
        for (int i = 0; i < 4; i++)
            World.Click("HelpUI_NextBtn");
        Assert.True(World.OnScreen("HelpUI_Img03") && !World.OnScreen("HelpUI_Img02"));
        World.Click("HelpUI_LastBtn");
        Assert.True(World.OnScreen("HelpUI_Img02") && !World.OnScreen("HelpUI_Img03"));
        World.Click("HelpUI_BackBtn");
        Assert.True(World.OnScreen("StartUI_HelpBtn") && !World.OnScreen("HelpUI"));
    }

    [Fact]
    public void EscapeTwiceWithinTheHintQuitsButNotAfterItFades()
    {
        World.StartApp();
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Image hint = GameObject.Find("StartUI_QuitImg").GetComponent<Image>();
        Assert.True(hint.color.a > 0.9f);
        // The quit hint fades fully within 1.2 seconds; an Escape after that only shows the hint
        // again, and a further Escape half a second later quits.
        EngineHost.Run(1.2f);
        Assert.Equal(0f, hint.color.a);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.False(EngineHost.QuitRequested);
        EngineHost.Run(0.5f);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.Frame();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void AClickOnAHandledComponentPlaysTheClickSoundUnlessTurnedOff()
    {
        World.StartApp();
        World.Click("StartUI_HelpBtn");
        Assert.Equal(1, Sounds("public02"));
        // With IsPlayAudioEffect off on Next, the click adds no second playing click sound.
        GameObject.Find("HelpUI_NextBtn").GetComponent<UIComponent>().IsPlayAudioEffect = false;
        World.Click("HelpUI_NextBtn");
        Assert.Equal(1, Sounds("public02"));
    }

    private static int Sounds(string name)
    {
        // Counts the sources under the camera that are playing the named clip.
        return Object.FindObjectOfType<Camera>().GetComponentsInChildren<AudioSource>(false).Count(s => s.isPlaying && s.clip.name == name);
    }

    [Fact]
    public void ActivationAndLanguageAreSavedAndReadAtTheNextStart()
    {
        string dir = World.StartApp();
        Assert.False(Singleton<GameDataManager>.Instance.GetActiveData().GetActive("Universe-SolarSystem"));
        Singleton<GameDataManager>.Instance.GetActiveData().AddActive("Universe-SolarSystem");
        Singleton<GameDataManager>.Instance.GetSetData().ChangeEnglishFlag(true);
        // Activations are saved as name=True entries, each followed by a comma; English is saved
        // as 1.
        Assert.Equal("Universe-SolarSystem=True,", PlayerPrefs.GetString(GameDataManager.ActiveKey));
        Assert.Equal("1", PlayerPrefs.GetString(GameDataManager.LanguageKey));

        // Starting again from the same directory reads both values back.
        World.StartApp(dir);
        Assert.True(Singleton<GameDataManager>.Instance.GetActiveData().GetActive("Universe-SolarSystem"));
        Assert.True(Singleton<GameDataManager>.Instance.GetSetData().GetEnglishFlag());
    }

    [Fact]
    public void UmengSessionResumesAtStartPausesAndResumesWithTheAppAndEndsAtQuit()
    {
        World.StartApp();
        new GameObject("Umeng").AddComponent<UmengManager>();
        EngineHost.Frame();
        EngineHost.ApplicationPause(true);
        EngineHost.ApplicationPause(false);
        EngineHost.ApplicationQuit();
        // After the start call, the session resumes, pauses, resumes again and ends, in that
        // order.
        Assert.Equal(new[] { "resume YOUR_UMENG_APP_KEY local", "pause", "resume YOUR_UMENG_APP_KEY local", "kill" }, Umeng.Analytics.Calls.Skip(1));
        Assert.Equal("start YOUR_UMENG_APP_KEY local", Umeng.Analytics.Calls[0]);
    }
}
