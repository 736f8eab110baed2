using System.Collections.Generic;
using GalriLor;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    [Fact]
    public void DebugExPrintsOnlyMessagesAtOrAboveItsLevel()
    {
        World.Reset();
        DebugEx.Loglevel = LogLevel.ERROR;
        DebugEx.Log("info line");
        DebugEx.LogError("error line");
        DebugEx.Loglevel = LogLevel.INFO;
        DebugEx.Log("second info line");
        Assert.Equal(new[] { "ERROR: error line", "second info line" }, EngineHost.Log);
    }

    [Fact]
    public void ResourceManagerLoadsAPrefabOnceAndAnswersLaterRequestsFromTheCache()
    {
        World.Reset();
        ResourceManager res = Singleton<ResourceManager>.Instance;
        res.Init();
        List<LoadItem> answers = new List<LoadItem>();
        res.AddLoadItem("UI/StartUI", item => answers.Add(item));
        res.AddLoadItem("UI/StartUI", item => answers.Add(item));
        Assert.Equal(2, answers.Count);
        Assert.Same(answers[0], answers[1]);
        Assert.Equal("StartUI", answers[0].ResAsset.name);
        Assert.Null(GameObject.Find("StartUI"));
    }

    [Fact]
    public void ScreensLoadingUnderTheOtherPrefabNamesGetTheirDisplays()
    {
        World.StartApp();
        BaikeUI baike = Singleton<UIManager>.Instance.AddUI<BaikeUI>();
        HelpUI help = Singleton<UIManager>.Instance.AddUI<HelpUI>();
        Assert.NotNull(baike.MyDisplay);
        Assert.NotNull(help.MyDisplay);
        Assert.True(World.OnScreen("BaikeUI_BackBtn") && World.OnScreen("HelpUI_NextBtn"));
    }
}
