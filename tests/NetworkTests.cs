/*
 * Checks how the app gets the time from network services. GlobalData's TimeStamp takes the served
 * timestamp when the service answers, and falls back to the device clock when the connection is
 * refused. TestGetTime logs a Beijing time on its first frame, and its GUI button logs the time
 * API's raw answer.
 */
using System;
using System.Globalization;
using GalriLor;
using UnityEngine;
using Xunit;

/// <summary>The time services, reached by the app's own URLs.</summary>
public class NetworkTests
{
    [Fact]
    public void TimeStampTakesTheTimeServicesAnswerElseTheDeviceClock()
    {
        Net.OneAnswer("{\"success\":\"1\",\"result\":{\"timestamp\":\"1234567890\"}}");
        World.StartApp();
        Assert.True(World.RunUntil(() => Singleton<GlobalData>.Instance.TimeStamp == 1234567890, 5f));

        // Nothing listens on this port, so the request fails and the timestamp must land within
        // five seconds of the device clock.
        Net.UseProxy(Net.ClosedPort());
        World.StartApp();
        EngineHost.Run(0.5f);
        Assert.InRange(Singleton<GlobalData>.Instance.TimeStamp, TimeUtils.DateTimeToUnix(DateTime.Now) - 5, TimeUtils.DateTimeToUnix(DateTime.Now));
    }

    [Fact]
    public void TestGetTimeReadsBeijingTimeAndItsButtonLogsTheTimeApisAnswer()
    {
        Net.UseServers();
        World.Reset();
        new GameObject("time").AddComponent<TestGetTime>();
        EngineHost.Frame();
        string line = EngineHost.Log.Find(l => l.StartsWith(">>>> : "));
        DateTime beijing = DateTime.Parse(line.Substring(7), CultureInfo.CurrentCulture);
        // Beijing time is UTC plus eight hours; a five-second window allows for the frame.
        Assert.InRange((beijing - DateTime.UtcNow.AddHours(8)).TotalSeconds, -5, 5);
        Assert.Contains("[get]", EngineHost.Describe());

        EngineHost.ClickGUI("get");
        EngineHost.Frame();
        Assert.True(World.RunUntil(() => World.Logged(">>>>>:{\"success\":\"1\",\"result\":{\"timestamp\""), 5f));
    }
}
