/*
 * Drives the activation screen end to end. Each test first chooses where the app's requests go,
 * then OpenActivation starts the app and presses Start to reach the scanner. The test holds a QR
 * picture in front of the camera and steps frames until the tip label shows an expected message.
 * The four cases are the screen's opening state, a code of the wrong form, a well-formed code
 * refused by the server, and a connection that closes without any answer.
 */
using GalriLor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The QR-code activation, a licence check: the stand-in server refuses every key.</summary>
public class ActivationTests
{
    /// <summary>
    /// Looks the tip label up by name on every call instead of keeping it, so each wait below reads
    /// the label as it is now.
    /// </summary>
    private static string Tip()
    {
        return GameObject.Find("QRCodeUI_TipText").GetComponent<Text>().text;
    }

    private static void OpenActivation()
    {
        World.StartApp();
        World.Click("StartUI_StartBtn");
        // One more frame after the click lets the screen finish what it sets up on its first
        // frame, such as starting the camera, before a test reads it.
        EngineHost.Frame();
    }

    [Fact]
    public void TheActivationScreenShowsTheCameraTheDeviceAndThePrompt()
    {
        Net.UseServers();
        OpenActivation();
        WebCamTexture camera = GameObject.Find("QRCodeUI_RawImageBg").GetComponent<RawImage>().texture as WebCamTexture;
        Assert.True(camera != null && camera.isPlaying);
        // The device line is the prefix AND: followed by the device id; the third test expects
        // this same value, URL-encoded, as the imei field of the posted request.
        Assert.Equal("AND:" + SystemInfo.deviceUniqueIdentifier, GameObject.Find("deviceInfo").GetComponent<Text>().text);
        Assert.Equal(GlobalString.ScanStr, Tip());
        World.Click("QRCodeUI_BackBtn");
        // Back must stop the camera as well as return to the start screen.
        Assert.False(camera.isPlaying);
        Assert.True(World.OnScreen("StartUI_StartBtn"));
    }

    [Fact]
    public void ACodeNotOfTheFormIsInvalidAndTheThirdFailureKeepsTheSupportText()
    {
        Net.UseServers();
        OpenActivation();
        EngineHost.HoldPicture(Net.QrPng("hello"));
        // Each failure shows the invalid tip within about 1.1 seconds, and the scan prompt returns
        // within 2.1 seconds. The third failure shows the support text in place of the invalid
        // text.
        Assert.True(World.RunUntil(() => Tip() == GlobalString.InvalidStr, 1.1f));
        Assert.Equal("hello", GameObject.Find("Text").GetComponent<Text>().text);
        Assert.True(World.RunUntil(() => Tip() == GlobalString.ScanStr, 2.1f));
        Assert.True(World.RunUntil(() => Tip() == GlobalString.InvalidStr, 1.1f));
        Assert.True(World.RunUntil(() => Tip() == GlobalString.ScanStr, 2.1f));
        Assert.True(World.RunUntil(() => Tip() == GlobalString.KefuStr, 1.1f));
        // With the picture removed, three more seconds must leave the support text on screen
        // instead of returning to the scan prompt.
        EngineHost.HoldPicture(null);
        EngineHost.Run(3f);
        Assert.Equal(GlobalString.KefuStr, Tip());
    }

    [Fact]
    public void AWellFormedCodeIsPostedAndTheServersRefusalLeavesTheAppNotActivated()
    {
        Net.UseServers();
        OpenActivation();
        // A 32-character key, five letters followed by 27 digits; unlike hello, it is posted to
        // the server.
        string key = "lucky" + new string('7', 27);
        EngineHost.HoldPicture(Net.QrPng(key));
        // A refusal shows the same invalid tip as a malformed code, so the posted request line is
        // what tells the two cases apart.
        Assert.True(World.RunUntil(() => Tip() == GlobalString.InvalidStr, 5f));
        Assert.Contains("POST http://res1.arcards.example/arCheck/checkkey.php imei=AND%3A" + SystemInfo.deviceUniqueIdentifier + "&key=" + key, Servers.Served);
        Assert.False(Singleton<GameDataManager>.Instance.GetActiveData().GetActive("Universe-SolarSystem"));
        World.Click("QRCodeUI_BackBtn");
        World.Click("StartUI_StartBtn");
        // The product was not marked active, so Start still opens the scanner.
        Assert.True(World.OnScreen("QRCodeUI_RawImageBg"));
    }

    [Fact]
    public void BackWaitsForTheCheckAndANetworkFailureShowsTheNetworkMessage()
    {
        // This server holds the connection for 1.5 seconds and closes it without answering, so the
        // check fails as a network error, not as a refusal.
        Net.OneAnswer(null);
        OpenActivation();
        EngineHost.HoldPicture(Net.QrPng("lucky" + new string('1', 27)));
        // 1.1 seconds lets the code be read and the request start before Back is pressed.
        EngineHost.Run(1.1f);
        World.Click("QRCodeUI_BackBtn");
        // Back is ignored while the check is still running, so the scanner stays on screen.
        Assert.True(World.OnScreen("QRCodeUI_RawImageBg"));
        Assert.True(World.RunUntil(() => Tip() == GlobalString.TimeOutStr, 3f));
        // Once the timeout message is shown, Back works again.
        World.Click("QRCodeUI_BackBtn");
        Assert.True(World.OnScreen("StartUI_StartBtn"));
    }
}
