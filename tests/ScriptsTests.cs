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
        Assert.Equal(new[] { "--> Awake!!!!!", "--> OnEnable!!!!!", "--> Start!!!!!", "--> OnDisable!!!!!", "--> OnDestroy!!!!!" }, EngineHost.Log);

        TestUV uv = new GameObject("uv").AddComponent<TestUV>();
        uv.OnClick();
        uv.OnClick();
        Assert.Equal(2, uv.GetComponentsInChildren<TestAPI>(true).Length);
    }

    [Fact]
    public void TestScriptsTogglesTheFieldOfViewAndTestAddComponentAddsAScanner()
    {
        World.Reset();
        Camera camera = new GameObject("camera") { tag = "MainCamera" }.AddComponent<Camera>();
        TestScripts scripts = new GameObject("scripts").AddComponent<TestScripts>();
        scripts.OnBtnClick();
        Assert.Equal(36f, camera.fieldOfView);
        scripts.OnBtnClick();
        Assert.Equal(40f, camera.fieldOfView);

        TestAddComponent adder = new GameObject("adder").AddComponent<TestAddComponent>();
        EngineHost.Frame();
        Assert.NotNull(adder.GetComponent<ScanningQRCode>());
    }

    [Fact]
    public void TestRotateTurnsItsTaggedModelOnlyWhileTheFingerIsDown()
    {
        World.Reset();
        GameObject holder = new GameObject("holder");
        GameObject model = new GameObject("model") { tag = GlobalUtils.RotateTag };
        model.transform.parent = holder.transform;
        holder.AddComponent<TestRotate>();
        EngineHost.Frame();
        EngineHost.Drag(200, 0);
        Vector3 turned = model.transform.eulerAngles;
        Assert.NotEqual(0f, turned.y);
        Assert.Equal(Vector3.zero, holder.transform.eulerAngles);
        EngineHost.Run(0.5f);
        Assert.Equal(turned, model.transform.eulerAngles);
    }

    [Fact]
    public void ShowFpsShowsTheSmoothedFrameTimeAndRate()
    {
        World.Reset();
        new GameObject("fps").AddComponent<ShowFPS>();
        EngineHost.Run(4f);
        Assert.Contains(" 当前每帧渲染间隔：33.3 ms (30.0 帧每秒)", EngineHost.Describe());
    }

    [Fact]
    public void DigitalEyewearInstanceFindsTheScenesOne()
    {
        World.Reset();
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
        EngineHost.Frame();
        android.OnClickOpenWX();
        android.OnClickShare();
        android.OnScanPic();
        android.onScannerMessage("done");
        Assert.Equal("02-stars", button.GetComponent<Image>().sprite.name);
        Assert.True(World.Logged("[android] open WeChat"));
        Assert.True(World.Logged("[android] share to WeChat: test -> fail"));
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
        WebCamTexture camera = renderer.material.mainTexture as WebCamTexture;
        Assert.True(camera != null && camera.isPlaying);
    }
}
