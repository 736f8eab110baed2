/*
 * Drives the AR scene end to end through the engine host. Every test starts the app, either by
 * hand or through AR.Enter, and reports card statuses with ReportStatus. It then taps models and
 * clicks buttons by object name, advances time with EngineHost.Frame, EngineHost.Run and
 * World.RunUntil, and checks the screens, animation clips, sounds, files and singleton state that
 * result. The second argument of each RunUntil is the longest wait allowed, so the app's delays
 * must fit inside these bounds. BreakCard, GlobalMark and EventCenter are read directly to see
 * what the screens left behind.
 */
using System.Collections.Generic;
using System.IO;
using GalriLor;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>The AR scene and its screens, behind the activation.</summary>
public class ARTests
{
    /// <summary>
    /// Opens the AR scene the way AR.Load does, but with a scene holding only a camera. It samples
    /// the loading slider once per frame. The 200-sample cap ends the loop if LoadingUI never
    /// closes, so the asserts fail instead of the test hanging.
    /// </summary>
    [Fact]
    public void LoadingFollowsTheSceneLoadToTheEndThenOpensTheScenesScreen()
    {
        World.StartApp();
        EngineHost.SceneBuilders["ARScene"] = () => new GameObject("AR Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        Singleton<UIManager>.Instance.RemoveUI<StartUI>();
        Singleton<GlobalMark>.Instance.SceneName = "ARScene";
        Singleton<UIManager>.Instance.AddUI<LoadingUI>();
        Slider slider = GameObject.Find("LoadingUI_Slider").GetComponent<Slider>();
        List<float> shown = new List<float>();
        while (World.OnScreen("LoadingUI") && shown.Count < 200)
        {
            shown.Add(slider.value);
            EngineHost.Frame();
        }
        // The slider must show 0.5 on some frame and must end at 1 before LoadingUI closes.
        Assert.Contains(0.5f, shown);
        Assert.Equal(1f, slider.value);
        // One more frame is needed before the scene switch shows in CurrentScene and ScanUI's
        // button is on screen.
        EngineHost.Frame();
        Assert.Equal("ARScene", EngineHost.CurrentScene);
        Assert.True(World.OnScreen("ScanUI_BackBtn"));
        Assert.True(World.OnScreen("StartUI") == false && World.OnScreen("Main Camera") == false);
    }

    /// <summary>
    /// The object tracker must be running while ScanUI is open and stopped by ScanUI's back button.
    /// Going back to Main loads through StartUI again, so the test waits up to 6 seconds plus a
    /// frame before checking the scene name.
    /// </summary>
    [Fact]
    public void ScanUiRunsTheTrackerAndItsButtonsGoToTheCameraAndBackToMain()
    {
        AR.Enter("Earth");
        Assert.True(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
        Assert.False(World.OnScreen("ScanUI_IosTip"));
        World.Click("ScanUI_CameraBtn");
        Assert.False(World.OnScreen("ScanUI"));
        World.Click("CameraUI_BackBtn");
        Assert.True(World.OnScreen("ScanUI_BackBtn") && !World.OnScreen("CameraUI"));

        World.Click("ScanUI_BackBtn");
        Assert.False(TrackerManager.Instance.GetTracker<ObjectTracker>().IsActive);
        Assert.True(World.RunUntil(() => World.OnScreen("StartUI_StartBtn"), 6f));
        EngineHost.Frame();
        Assert.Equal("Main", EngineHost.CurrentScene);
        // The card objects belong to the AR scene, so none is left once Main is current.
        Assert.False(World.OnScreen("EarthTarget"));
    }

    /// <summary>
    /// A NOT_FOUND report turns off both the model's renderer and its collider, and TRACKED turns
    /// both back on. Once Mars is lifted, a TRACKED report for Earth leaves Earth's renderer off.
    /// </summary>
    [Fact]
    public void AFoundCardShowsItsModelALostOneHidesItAndABrokenOutCardKeepsThemHidden()
    {
        AR.Enter("Earth", "Mars");
        TrackableBehaviour earth = AR.Trackable("Earth");
        Renderer model = GameObject.Find("Earth").GetComponent<Renderer>();
        earth.ReportStatus(TrackableBehaviour.Status.NOT_FOUND);
        Assert.False(model.enabled || GameObject.Find("Earth").GetComponent<Collider>().enabled);
        earth.ReportStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(model.enabled && GameObject.Find("Earth").GetComponent<Collider>().enabled);

        AR.Lift("Mars");
        earth.ReportStatus(TrackableBehaviour.Status.TRACKED);
        Assert.False(model.enabled);
    }

    /// <summary>
    /// The lifted copy is a clone of the tapped model. It is parented to the AR camera at local (0,
    /// 0, 5.5), loses its SphereCollider, and appears with the robot, which carries RobootControl.
    /// DetailUI replaces ScanUI, and the models on the cards are hidden.
    /// </summary>
    [Fact]
    public void TappingAPlanetLiftsACopyBeforeTheCameraWithTheRobotAndOpensDetails()
    {
        AR.Enter("Earth", "Mars");
        AR.Lift("Earth");
        GameObject copy = Singleton<BreakCard>.Instance.BreakObj;
        Assert.Equal("Earth(Clone)", copy.name);
        Assert.Same(AR.Camera.transform, copy.transform.parent);
        Assert.Equal(new Vector3(0, 0, 5.5f), copy.transform.localPosition);
        Assert.Null(copy.GetComponent<SphereCollider>());
        Assert.NotNull(AR.Robot.GetComponent<RobootControl>());
        Assert.True(World.OnScreen("DetailUI_ReadBtn") && !World.OnScreen("ScanUI"));
        Assert.False(GameObject.Find("Earth").GetComponent<Renderer>().enabled || GameObject.Find("Mars").GetComponent<Renderer>().enabled);

        // While a copy is lifted, Mars is reported again and its collider is switched on by hand
        // so the tap can hit it. BreakObj must still be the same copy afterwards.
        AR.Trackable("Mars").ReportStatus(TrackableBehaviour.Status.TRACKED);
        GameObject.Find("Mars").GetComponent<Collider>().enabled = true;
        AR.Tap(GameObject.Find("Mars"));
        Assert.Same(copy, Singleton<BreakCard>.Instance.BreakObj);
    }

    /// <summary>
    /// For the Sun, public01 plays at once and sun01 within 1.2 seconds. The copy gets scale 10, z
    /// 55 and the rotate and scale controls. The robot idles on daiji, is still on daiji 9.5
    /// seconds later, then within 0.7 seconds turns with toleft and the roobot sound. After that it
    /// speaks sun02 with speakleft and settles on daijileft.
    /// </summary>
    [Fact]
    public void TheRobotIntroducesThenNarratesInOrderIdlesWalksAndSpeaksAgain()
    {
        AR.Enter("Sun");
        AR.Lift("Sun");
        Assert.True(AR.Playing("public01"));
        Assert.True(World.RunUntil(() => AR.Playing("sun01"), 1.2f));
        GameObject copy = Singleton<BreakCard>.Instance.BreakObj;
        Assert.Equal(new Vector3(10, 10, 10), copy.transform.localScale);
        Assert.Equal(55f, copy.transform.localPosition.z);
        Assert.NotNull(copy.GetComponent<RotateControl>());
        Assert.NotNull(copy.GetComponent<ModelScaleOp>());
        Assert.True(World.RunUntil(() => AR.RobotClip == "daiji", 1.2f));
        EngineHost.Run(9.5f);
        Assert.Equal("daiji", AR.RobotClip);
        Assert.True(World.RunUntil(() => AR.RobotClip == "toleft" && AR.Playing("roobot"), 0.7f));
        Assert.True(World.RunUntil(() => AR.Playing("sun02") && AR.RobotClip == "speakleft", 2.2f));
        Assert.True(World.RunUntil(() => AR.RobotClip == "daijileft", 1.2f));

        // A tap on the robot while it idles on daijileft starts toright at once, and sun01 plays
        // again within 2.2 seconds.
        AR.Tap(AR.Robot);
        Assert.Equal("toright", AR.RobotClip);
        Assert.True(World.RunUntil(() => AR.Playing("sun01"), 2.2f));
    }

    /// <summary>
    /// Read does nothing while the robot is still introducing, so earth-cn is not playing. Once the
    /// robot idles on daiji, Read plays earth-cn without public02. While BaikeUI is open the robot
    /// stays on daiji for 12 seconds. After coming back it is still on daiji 9 seconds later, and
    /// it reaches speakleft with earth02 within 4 seconds more.
    /// </summary>
    [Fact]
    public void ReadSpeaksTheNameWhileIdleAndLeavingDetailsStopsSpeechUntilItReturns()
    {
        AR.Enter("Earth");
        AR.Lift("Earth");
        World.Click("DetailUI_ReadBtn");
        Assert.False(AR.Playing("earth-cn"));
        Assert.True(World.RunUntil(() => AR.RobotClip == "daiji", 2.5f));
        EngineHost.Run(1f);
        World.Click("DetailUI_ReadBtn");
        Assert.True(AR.Playing("earth-cn"));
        Assert.False(AR.Playing("public02"));

        World.Click("DetailUI_BaikeBtn");
        EngineHost.Run(12f);
        Assert.Equal("daiji", AR.RobotClip);
        World.Click("BaikeUI_BackBtn");
        EngineHost.Run(9f);
        Assert.Equal("daiji", AR.RobotClip);
        Assert.True(World.RunUntil(() => AR.RobotClip == "speakleft" && AR.Playing("earth02"), 4f));
    }

    /// <summary>
    /// An Earth card shows neither RishiBtn nor FireBtn. Switching the language toggle on changes
    /// the read sprite from Earth-cn to Earth-en and stores "1" under GameDataManager.LanguageKey.
    /// </summary>
    [Fact]
    public void DetailButtonsFollowTheCardAndTheLanguageToggleIsSaved()
    {
        AR.Enter("Earth", "Sun");
        AR.Lift("Earth");
        Assert.False(World.OnScreen("DetailUI_RishiBtn") || World.OnScreen("DetailUI_FireBtn"));
        Image read = GameObject.Find("DetailUI_ReadBtn").GetComponent<Image>();
        Assert.Equal("Earth-cn", read.sprite.name);
        GameObject.Find("DetailUI_LanguageToggle").GetComponent<Toggle>().isOn = true;
        Assert.Equal("Earth-en", read.sprite.name);
        Assert.Equal("1", PlayerPrefs.GetString(GameDataManager.LanguageKey));

        // Three Read clicks are made: two straight away, then one after 2 seconds. Together they
        // must raise Roboot_Read exactly twice, each time with true.
        List<bool> reads = new List<bool>();
        Singleton<EventCenter>.Instance.RegisterEvent(new EventListener("Roboot_Read", e => reads.Add(e.GetContent<bool>())));
        World.Click("DetailUI_ReadBtn");
        World.Click("DetailUI_ReadBtn");
        EngineHost.Run(2f);
        World.Click("DetailUI_ReadBtn");
        Assert.Equal(new[] { true, true }, reads);

        // Back returns to ScanUI and clears the lifted state: IsBreakCard is false, BreakObj is
        // null and the robot is gone. Earth's model shows again on the next TRACKED report.
        World.Click("DetailUI_BackBtn");
        Assert.True(World.OnScreen("ScanUI_BackBtn"));
        Assert.False(Singleton<GlobalMark>.Instance.IsBreakCard);
        Assert.Null(Singleton<BreakCard>.Instance.BreakObj);
        Assert.Null(AR.Robot);
        AR.Trackable("Earth").ReportStatus(TrackableBehaviour.Status.TRACKED);
        Assert.True(GameObject.Find("Earth").GetComponent<Renderer>().enabled);

        // The English setting carries over to the next card, so the Sun's read sprite is Sun-en.
        // The Sun also gets RishiBtn and the scale-10 copy again.
        AR.Lift("Sun");
        Assert.True(World.OnScreen("DetailUI_RishiBtn"));
        Assert.Equal("Sun-en", GameObject.Find("DetailUI_ReadBtn").GetComponent<Image>().sprite.name);
        Assert.True(World.RunUntil(() => AR.Playing("sun01"), 1.2f));
        Assert.Equal(new Vector3(10, 10, 10), Singleton<BreakCard>.Instance.BreakObj.transform.localScale);
    }

    [Fact]
    public void TheEncyclopediaShowsTheCurrentPlanetAndBackReopensDetails()
    {
        AR.Enter("Mars");
        AR.Lift("Mars");
        World.Click("DetailUI_BaikeBtn");
        // The encyclopedia's content sprite is named after the lifted card, Mars here.
        Assert.Equal("Mars", GameObject.Find("BaikeUI_Content").GetComponent<Image>().sprite.name);
        Assert.False(World.OnScreen("DetailUI"));
        World.Click("BaikeUI_BackBtn");
        Assert.True(World.OnScreen("DetailUI_BaikeBtn") && !World.OnScreen("BaikeUI"));
    }

    /// <summary>
    /// Each row gives the card, the eclipse object it builds, the clip name prefix and the number
    /// of clips. The eclipse object's camera must render into the same texture that
    /// EclipseUI_RawImg shows.
    /// </summary>
    [Theory]
    [InlineData("Sun", "Rishi(Clone)", "suneclipse0", 4)]
    [InlineData("Moon", "Yueshi(Clone)", "mooneclipse0", 3)]
    public void AnEclipseRendersIntoTheScreenAndStepsThroughItsNarrationInALoop(string star, string scene, string clip, int clips)
    {
        AR.Enter(star);
        AR.Lift(star);
        World.Click("DetailUI_RishiBtn");
        GameObject eclipse = GameObject.Find(scene);
        Assert.Same(eclipse.GetComponent<Camera>().targetTexture, GameObject.Find("EclipseUI_RawImg").GetComponent<RawImage>().texture);
        Transform moon = eclipse.transform.Find("moon");
        // RunUntil evaluates the lambda before the loop moves on, so the captured i is always the
        // current clip number, for example suneclipse01 up to suneclipse04.
        for (int i = 1; i <= clips; i++)
            Assert.True(World.RunUntil(() => AR.Playing(clip + i), 1.2f), clip + i);
        Assert.True(eclipse.transform.Find("line").gameObject.activeSelf);
        // After the last clip stops there is a pause: clip 1 is still silent 4.5 seconds later and
        // must restart within 1 second more, with the line child hidden again.
        Assert.True(World.RunUntil(() => !AR.Playing(clip + clips), 1.2f));
        EngineHost.Run(4.5f);
        Assert.False(AR.Playing(clip + 1));
        Assert.True(World.RunUntil(() => AR.Playing(clip + 1), 1f));
        Assert.False(eclipse.transform.Find("line").gameObject.activeSelf);

        Texture screen = GameObject.Find("EclipseUI_RawImg").GetComponent<RawImage>().texture;
        World.Click("EclipseUI_BackBtn");
        // Back destroys both the eclipse object and its render texture, and the test relies on a
        // destroyed object comparing equal to null. Narration stops and DetailUI returns.
        Assert.True(eclipse == null && screen == null);
        Assert.False(AR.Playing(clip + 1));
        Assert.True(World.OnScreen("DetailUI_RishiBtn"));
    }

    /// <summary>
    /// The moon is more than 10 units off centre at 3 seconds, back at exactly zero by 6.5 seconds,
    /// and still at zero a second later, so it makes one orbit only.
    /// </summary>
    [Fact]
    public void TheMoonOrbitsOnceAndStopsWhereItStarted()
    {
        AR.Enter("Sun");
        AR.Lift("Sun");
        World.Click("DetailUI_RishiBtn");
        Transform moon = GameObject.Find("Rishi(Clone)").transform.Find("moon");
        EngineHost.Run(3f);
        Assert.True(Mathf.Abs(moon.localPosition.x) > 10);
        EngineHost.Run(3.5f);
        Assert.Equal(Vector3.zero, moon.localPosition);
        EngineHost.Run(1f);
        Assert.Equal(Vector3.zero, moon.localPosition);
    }

    /// <summary>
    /// Rocket01 shows FireBtn but neither ReadBtn nor BaikeBtn, and it brings no robot. Two Fire
    /// clicks in a row must still give a single flight.
    /// </summary>
    [Fact]
    public void TheRocketFiresOnceThenTheAnimatorFlightEndsBackOnTheScanScreen()
    {
        AR.Enter("Rocket01");
        AR.Lift("Rocket01");
        GameObject copy = Singleton<BreakCard>.Instance.BreakObj;
        Assert.False(copy.transform.Find("rocket/effect").gameObject.activeSelf);
        Assert.True(World.OnScreen("DetailUI_FireBtn") && !World.OnScreen("DetailUI_ReadBtn") && !World.OnScreen("DetailUI_BaikeBtn"));
        Assert.Null(AR.Robot);
        World.Click("DetailUI_FireBtn");
        World.Click("DetailUI_FireBtn");
        Assert.True(copy.transform.Find("rocket/effect").gameObject.activeSelf);
        Assert.Equal("fire", copy.transform.Find("rocket").GetComponent<Animation>().m_player.Playing);
        Assert.True(AR.Playing("rocket"));
        // AR.Card gives the fire clip a length of 1 second, so after 1.1 seconds the copy is
        // hidden, DetailUI is closed and rocketAnimator is shown. The launch clip is 2 seconds
        // long, so ScanUI returns within 2.1 seconds and IsBreakCard is cleared.
        EngineHost.Run(1.1f);
        Assert.False(copy.activeSelf);
        Assert.False(World.OnScreen("DetailUI"));
        Assert.True(World.OnScreen("rocketAnimator"));
        Assert.True(World.RunUntil(() => World.OnScreen("ScanUI_BackBtn"), 2.1f));
        Assert.False(Singleton<GlobalMark>.Instance.IsBreakCard);
        Assert.False(World.OnScreen("rocketAnimator"));

        // The clips are shared: a second flight, and one after the scene is entered again, end once each.
        int fireEnds = 0, flightEnds = 0;
        Singleton<EventCenter>.Instance.RegisterEvent(new EventListener("Rocket_FireEnd", e => fireEnds++));
        Singleton<EventCenter>.Instance.RegisterEvent(new EventListener("RocketAnimator_End", e => flightEnds++));
        // Each pass lifts the rocket, fires and waits up to 3.2 seconds, which is the 1-second
        // fire plus the 2-second flight. It then goes back to Main and reloads the scene, so the
        // second pass runs on a fresh load that shares the same clip assets.
        for (int flight = 0; flight < 2; flight++)
        {
            AR.Lift("Rocket01");
            World.Click("DetailUI_FireBtn");
            Assert.True(World.RunUntil(() => World.OnScreen("ScanUI_BackBtn"), 3.2f));
            World.Click("ScanUI_BackBtn");
            Assert.True(World.RunUntil(() => World.OnScreen("StartUI_StartBtn"), 6f));
            AR.Load();
        }
        Assert.Equal(2, fireEnds);
        Assert.Equal(2, flightEnds);
    }

    /// <summary>
    /// Two quick Take clicks must save exactly one arposter jpg, 1280 wide. That file is the only
    /// entry in the activity's gallery, and ShareUI's thumbnail uses the capture's sprite.
    /// </summary>
    [Fact]
    public void TakeSavesAPhotoToTheGalleryAndShareClosesOnSuccess()
    {
        AR.Enter("Earth");
        AR.Lift("Earth");
        World.Click("DetailUI_CameraBtn");
        World.Click("CameraUI_TakeBtn");
        World.Click("CameraUI_TakeBtn");
        EngineHost.Run(0.2f);
        string[] photos = Directory.GetFiles(Application.persistentDataPath, "arposter*.jpg");
        Assert.Single(photos);
        StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(photos[0]));
        Assert.Equal(1280, image.Width);
        Assert.Equal(new[] { photos[0] }, EngineHost.Activity.Gallery);
        Assert.Same(Singleton<ScreenCapture>.Instance.GetSprite(), GameObject.Find("ShareUI_ThumbImg").GetComponent<Image>().sprite);

        // Share closes ShareUI within one frame. After another Take and 1.2 seconds, Close closes
        // it too, and CameraUI's back button returns to DetailUI.
        World.Click("ShareUI_ShareBtn");
        EngineHost.Frame();
        Assert.False(World.OnScreen("ShareUI"));
        World.Click("CameraUI_TakeBtn");
        EngineHost.Run(1.2f);
        World.Click("ShareUI_CloseBtn");
        Assert.False(World.OnScreen("ShareUI"));
        World.Click("CameraUI_BackBtn");
        Assert.True(World.OnScreen("DetailUI_CameraBtn") && !World.OnScreen("CameraUI"));
    }

    /// <summary>
    /// The full-screen capture is 1280 wide. The rectangle from (100, 600) to (500, 200) is 400
    /// wide, that is 500 minus 100. The first file is deleted so that Assert.Single sees only the
    /// second.
    /// </summary>
    [Fact]
    public void TheFullScreenAndRectangleCapturesSaveTheirFilesToo()
    {
        AR.Enter("Earth");
        Singleton<ScreenCapture>.Instance.CaptureFullScreen();
        EngineHost.Run(0.2f);
        string full = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "arposter*.jpg"));
        Assert.Equal(1280, StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(full)).Width);
        File.Delete(full);
        Singleton<ScreenCapture>.Instance.CaptureByPos(new Vector2(100, 600), new Vector2(500, 200));
        EngineHost.Run(0.2f);
        string rect = Assert.Single(Directory.GetFiles(Application.persistentDataPath, "arposter*.jpg"));
        Assert.Equal(400, StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(rect)).Width);
    }

    /// <summary>
    /// A drag must change the copy's rotation once it has settled for 1.2 seconds.
    /// </summary>
    [Fact]
    public void ADragTurnsTheLiftedModelAndAPinchMovesItWithinItsRange()
    {
        AR.Enter("Earth");
        AR.Lift("Earth");
        EngineHost.Run(1.2f);
        GameObject copy = Singleton<BreakCard>.Instance.BreakObj;
        Quaternion before = copy.transform.rotation;
        EngineHost.Drag(100, 0);
        Assert.NotEqual(before, copy.transform.rotation);

        // The two touches spread from 80 apart to 478 apart, which brings the copy in to z 22, the
        // near end of its range.
        for (int i = 0; i < 200; i++)
        {
            EngineHost.SetTouches(new Touch { position = new Vector2(600 - i, 360), phase = TouchPhase.Moved },
                new Touch { position = new Vector2(680 + i, 360), phase = TouchPhase.Moved });
            EngineHost.Frame();
        }
        Assert.Equal(22f, copy.transform.localPosition.z);
        // The touches repeatedly close in from 480 apart to 82 apart, which pushes the copy out to
        // z 88, the far end.
        for (int i = 0; i < 400; i++)
        {
            EngineHost.SetTouches(new Touch { position = new Vector2(400 + i % 200, 360), phase = TouchPhase.Moved },
                new Touch { position = new Vector2(880 - i % 200, 360), phase = TouchPhase.Moved });
            EngineHost.Frame();
        }
        Assert.Equal(88f, copy.transform.localPosition.z);
    }
}
