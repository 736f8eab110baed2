/*
 * Covers the small behaviours and test scripts put on scene objects, starting each test from a
 * bare scene after World.Reset. Each test adds a component to a fresh GameObject and fills in any
 * fields the behaviour reads. It then steps frames or seconds through EngineHost and reads
 * transforms, camera state, log lines or the description of the on-screen GUI. None of these tests
 * go through the app's start screen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>The author's test scripts and the small behaviours put on scene objects.</summary>
public class ScriptsTests
{
    [Fact]
    public void TestApiLogsEachLifecycleStepAndTestUvsClickAddsOne()
    {
        World.Reset();
        GameObject go = new GameObject("api");
        go.AddComponent<TestAPI>();
        EngineHost.Frame();
        go.SetActive(false);
        Object.Destroy(go);
        EngineHost.Frame();
        // SetActive(false) causes OnDisable, and Destroy takes effect on the next frame, which
        // causes OnDestroy; the log must hold exactly these five steps.
        Assert.Equal(new[] { "--> Awake!!!!!", "--> OnEnable!!!!!", "--> Start!!!!!", "--> OnDisable!!!!!", "--> OnDestroy!!!!!" }, EngineHost.Log);

        TestUV uv = new GameObject("uv").AddComponent<TestUV>();
        uv.OnClick();
        uv.OnClick();
        // Each click adds one more TestAPI below the uv object.
        Assert.Equal(2, uv.GetComponentsInChildren<TestAPI>(true).Length);
    }

    [Fact]
    public void TestScriptsTogglesTheFieldOfViewAndTestAddComponentAddsAScanner()
    {
        World.Reset();
        Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        TestScripts scripts = new GameObject("scripts").AddComponent<TestScripts>();
        // The field of view toggles: the first click sets 36 degrees, the second 40.
        scripts.OnBtnClick();
        Assert.Equal(36f, camera.fieldOfView);
        scripts.OnBtnClick();
        Assert.Equal(40f, camera.fieldOfView);

        TestAddComponent adder = new GameObject("adder").AddComponent<TestAddComponent>();
        // The scanner component is present after one frame.
        EngineHost.Frame();
        Assert.NotNull(adder.GetComponent<ScanningQRCode>());
    }

    [Fact]
    public void TestRotateTurnsItsTaggedModelOnlyWhileTheFingerIsDown()
    {
        World.Reset();
        GameObject holder = new GameObject("holder");
        // The tagged child is what turns; the holder carrying the behaviour must keep a zero
        // rotation.
        GameObject model = new GameObject("model") { tag = GlobalUtils.RotateTag };
        model.transform.parent = holder.transform;
        model.transform.eulerAngles = new Vector3(30, 0, 0);
        holder.AddComponent<TestRotate>();
        EngineHost.Frame();
        // A 200-pixel horizontal drag turns the model about y while x keeps its 30 degrees.
        EngineHost.Drag(200, 0);
        Vector3 turned = model.transform.eulerAngles;
        Assert.NotEqual(0f, turned.y);
        Assert.Equal(30f, turned.x, 2);
        Assert.Equal(Vector3.zero, holder.transform.eulerAngles);
        // Half a second with no finger down must not move it further.
        EngineHost.Run(0.5f);
        Assert.Equal(turned, model.transform.eulerAngles);
    }

    [Fact]
    public void ShowFpsShowsTheSmoothedFrameTimeAndRate()
    {
        World.Reset();
        new GameObject("fps").AddComponent<ShowFPS>();
        EngineHost.Run(4f);
        // 33.3 ms is 1000 divided by 30, which matches the 30.0 frames per second on the same
        // line.
        Assert.Contains(" 当前每帧渲染间隔：33.3 ms (30.0 帧每秒)", EngineHost.Describe());
    }

    [Fact]
    public void DigitalEyewearInstanceFindsTheScenesOne()
    {
        World.Reset();
        // Instance is null until one exists in the scene, and then returns that component.
        Assert.Null(DigitalEyewearBehaviour.Instance);
        DigitalEyewearBehaviour eyewear = new GameObject("eyewear").AddComponent<DigitalEyewearBehaviour>();
        Assert.Same(eyewear, DigitalEyewearBehaviour.Instance);
    }

    [Fact]
    public void TestAndroidCallsTheActivityAndSwapsTheButtonsSprite()
    {
        World.Reset();
        GameObject button = new GameObject("openWX");
        button.AddComponent<Image>();
        TestAndroid android = new GameObject("android").AddComponent<TestAndroid>();
        android.buttonopenWX = button;
        // The first frame runs before the clicks so the behaviour has started.
        EngineHost.Frame();
        android.OnClickOpenWX();
        android.OnClickShare();
        android.OnScanPic();
        android.onScannerMessage("done");
        Assert.Equal("02-stars", button.GetComponent<Image>().sprite.name);
        Assert.True(World.Logged("[android] open WeChat"));
        Assert.True(World.Logged("[android] share to WeChat: test -> fail"));
        // The host logs each call made into the Android activity with its arguments, so these
        // lines show which calls were made.
        Assert.True(World.Logged(".launchScannerImpl(currentActivity, True, 扫描二维码, 0, True)"));
        Assert.True(World.Logged(".colseSelf()"));
    }

    [Fact]
    public void TestHttpShowsTheCameraOnItsRenderersMaterial()
    {
        World.Reset();
        GameObject quad = new GameObject("quad");
        MeshRenderer renderer = quad.AddComponent<MeshRenderer>();
        quad.AddComponent<TestHttp>();
        EngineHost.Frame();
        // The camera texture goes onto the renderer's material and is already playing after one
        // frame.
        WebCamTexture camera = renderer.material.mainTexture as WebCamTexture;
        Assert.True(camera != null && camera.isPlaying);
    }

    [Fact]
    public void CameraControlResetsItselfAndTheMainCameraAtTheEndOfTheFrame()
    {
        World.Reset();
        Transform camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>().transform;
        camera.localPosition = new Vector3(1, 2, 3);
        camera.localEulerAngles = new Vector3(10, 20, 0);
        GameObject control = new GameObject("control");
        control.transform.localScale = new Vector3(2, 2, 2);
        control.AddComponent<CameraControl>();
        EngineHost.Frame();
        GalriLor.Singleton<GalriLor.EventCenter>.Instance.SendEvent("Camera_Reset");
        // Camera_Reset changes nothing at once; the reset waits for the end of the frame.
        Assert.Equal(new Vector3(1, 2, 3), camera.localPosition);
        EngineHost.Frame();
        Assert.Equal(Vector3.zero, camera.localPosition);
        Assert.Equal(Vector3.zero, camera.localEulerAngles);
        // At the end of the frame the main camera's local position and rotation are zeroed, and
        // the control's scale is set to one.
        Assert.Equal(Vector3.one, control.transform.localScale);
    }

    [Fact]
    public void CameraAutoFocusTurnsOnContinuousFocusAfterASecondAndAgainAfterAPause()
    {
        World.Reset();
        new GameObject("focus").AddComponent<CameraAutoFocus>();
        // After 0.9 seconds focus is still normal; by 1.1 seconds continuous focus is set.
        EngineHost.Run(0.9f);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.CurrentFocusMode);
        EngineHost.Run(0.2f);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
        // After focus is forced back to normal and the app is paused, another 1.1 seconds restores
        // continuous focus.
        EngineHost.ApplicationPause(true);
        EngineHost.Run(1.1f);
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);
    }

    [Fact]
    public void SunMonoKeepsItsParticleSizesInStepWithTheSunsScale()
    {
        World.Reset();
        GameObject sun = new GameObject("sun");
        SunMono mono = sun.AddComponent<SunMono>();
        ParticleSystem[] glows = new ParticleSystem[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject glow = new GameObject("guang0" + (i + 1));
            glow.transform.parent = sun.transform;
            glows[i] = glow.AddComponent<ParticleSystem>();
            glows[i].startSize = 3 + i;
        }
        mono.m_guang01 = glows[0];
        mono.m_guang02 = glows[1];
        mono.m_guang03 = glows[2];
        EngineHost.Frame();
        // Start sizes are 3, 4 and 5; a scale of 2 must double them to 6, 8 and 10.
        sun.transform.localScale = new Vector3(2, 2, 2);
        // 1.1 seconds gives the behaviour time to apply the new scale.
        EngineHost.Run(1.1f);
        Assert.Equal(new[] { 6f, 8f, 10f }, glows.Select(g => g.startSize));
    }

    [Fact]
    public void ZxingTestTestShowsTheCameraAndDecodesScreenCapturesOnItsOwnThread()
    {
        World.Reset();
        GameObject ui = (GameObject)Object.Instantiate(Resources.Load("UI/QRCodeUI"));
        ZxingTestTest test = ui.AddComponent<ZxingTestTest>();
        test.m_test = ui.transform.Find("QRCodeUI_RawImageBg").GetComponent<RawImage>();
        test.camsx = ui.transform.Find("QRCodeUI_RawImageBg/QRCodeUI_Box").gameObject.AddComponent<RawImage>();
        test.Rstext = ui.transform.Find("Text").GetComponent<Text>();
        // The fields are set before the first frame, when the behaviour reads them.
        EngineHost.Frame();
        WebCamTexture camera = (WebCamTexture)test.camsx.texture;
        Assert.True(camera.isPlaying);
        Assert.Same(camera, test.m_test.material.mainTexture);
        Assert.Equal(0.3125f, test.camsx.uvRect.width);
        Assert.Equal("www.baidu.com", test.Rstext.text);
        Assert.Contains(SystemInfo.deviceUniqueIdentifier, EngineHost.Describe());
        // The decoding thread runs on the clock, not on frames.
        for (int i = 0; i < 300 && !World.Logged("160000"); i++)
        {
            EngineHost.Frame();
            System.Threading.Thread.Sleep(10);
        }
        Assert.True(World.Logged("160000"));
        // Quit is sent only after the decoding thread has logged.
        EngineHost.ApplicationQuit();
    }
}
