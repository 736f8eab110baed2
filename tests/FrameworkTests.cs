/*
 * Exercises the framework services directly, mostly outside the start-up path: the log level,
 * loading and caching in the resource manager, the audio manager, the event center, eviction in
 * the object pool, time conversion, and coroutines grouped by owner. Tests that use scene
 * singletons begin with World.Reset or World.StartApp. They then call the service and step the
 * engine with EngineHost.Frame or Run so that asynchronous loads, sounds and coroutines can
 * advance. FrameworkTests covers logging, prefab loading and the screen prefabs;
 * FrameworkServiceTests covers the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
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
        // At level ERROR the info line is dropped and the error line gets an ERROR: prefix; after
        // the switch to INFO, the plain info line is printed.
        Assert.Equal(new[] { "ERROR: error line", "second info line" }, EngineHost.Log);
    }

    [Fact]
    public void ResourceManagerLoadsAPrefabOnceAndAnswersLaterRequestsFromTheCache()
    {
        World.Reset();
        ResourceManager res = Singleton<ResourceManager>.Instance;
        res.Init();
        List<LoadItem> answers = new List<LoadItem>();
        // Prefab requests are answered before AddLoadItem returns; the second request gets the
        // same LoadItem from the cache.
        res.AddLoadItem("UI/StartUI", item => answers.Add(item));
        res.AddLoadItem("UI/StartUI", item => answers.Add(item));
        Assert.Equal(2, answers.Count);
        Assert.Same(answers[0], answers[1]);
        Assert.Equal("StartUI", answers[0].ResAsset.name);
        // Loading only returns the prefab asset and puts nothing into the scene.
        Assert.Null(GameObject.Find("StartUI"));

        // A ResourceMono put on the scene's GameMain object: GameMain's Awake reads its Instance first.
        World.Reset();
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        new GameObject("UIRoot") { tag = "UIRoot" };
        GameObject main = new GameObject("GameMain");
        // The object stays inactive while both components are added, so their Awake calls run only
        // on activation, when ResourceMono is already attached.
        main.SetActive(false);
        main.AddComponent<GameMain>();
        ResourceMono mono = main.AddComponent<ResourceMono>();
        main.SetActive(true);
        EngineHost.Frame();
        Assert.True(main != null && mono != null);
        // The start-up path must reuse the ResourceMono that is already there instead of creating
        // another.
        Assert.Same(mono, UnitySingleton<ResourceMono>.Instance);
        Assert.True(World.OnScreen("StartUI_StartBtn"));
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

public class FrameworkServiceTests
{
    [Fact]
    public void AnAssetBundleLoadsThroughWWWFromTheAppsPackageAndALaterRequestJoinsIt()
    {
        World.Reset();
        // Application.dataPath is written as a zip holding StreamingAssets/planets, which gives
        // the WWW bundle load a file to read.
        Directory.CreateDirectory(Path.GetDirectoryName(Application.dataPath));
        File.Delete(Application.dataPath);
        using (ZipArchive zip = ZipFile.Open(Application.dataPath, ZipArchiveMode.Create))
            using (StreamWriter w = new StreamWriter(zip.CreateEntry("StreamingAssets/planets").Open()))
                w.Write("bundle");
        ResourceManager res = Singleton<ResourceManager>.Instance;
        res.Init();
        List<LoadItem> answers = new List<LoadItem>();
        res.AddLoadItem("planets", answers.Add, ResourceType.ASSET);
        res.AddLoadItem("planets", answers.Add, ResourceType.ASSET);
        // ASSET loads are asynchronous: nothing is answered until frames run.
        Assert.Empty(answers);
        EngineHost.Run(0.5f);
        Assert.Equal(2, answers.Count);
        // The second request joined the load already in progress, so both callbacks receive one
        // LoadItem.
        Assert.Same(answers[0], answers[1]);
        Assert.True(answers[0].ResAsset is AssetBundle, answers[0].ResWWW.error);
        // Seven more loads push the finished bundle out of the cache, so asking again loads it again.
        for (int i = 0; i < 7; i++)
            res.AddLoadItem("none" + i, item => { });
        res.AddLoadItem("planets", answers.Add, ResourceType.ASSET);
        EngineHost.Run(0.5f);
        Assert.Equal(3, answers.Count);
        // A different LoadItem shows the bundle was loaded again instead of being served from the
        // cache.
        Assert.NotSame(answers[0], answers[2]);
        Assert.True(answers[2].ResAsset is AssetBundle, answers[2].ResWWW.error);
        res.AddLoadItem("planets", answers.Add, ResourceType.ASSET);
        // This request is answered at once from the cache, with no frames run.
        Assert.Same(answers[2], answers[3]);

        res.AddLoadItem("missing", answers.Add, ResourceType.ASSET);
        EngineHost.Run(0.5f);
        // A missing entry still calls back, with no asset and the WWW error set.
        Assert.Null(answers[4].ResAsset);
        Assert.NotNull(answers[4].ResWWW.error);
    }

    [Fact]
    public void AudioManagerPlaysMusicOnceByNameWithPauseResumeStopAndRemove()
    {
        World.StartApp();
        AudioManager audio = Singleton<AudioManager>.Instance;
        // Clips are grouped by planet; the EARTH group holds these four names in this order.
        Assert.Equal(new[] { "earth01", "earth02", "earth-cn", "earth-en" }, audio.StarAudio[AudioGroup.EARTH].Select(i => i.GetName));
        List<string> finished = new List<string>();
        // MusicPlayFinish carries the finished sound's name as its content.
        Singleton<EventCenter>.Instance.RegisterEvent(new EventListener(EventIDDefine.MusicPlayFinish, e => finished.Add(e.GetContent<string>())));

        audio.PauseMusic("appbg");
        Assert.False(audio.IsMusicPlaying("appbg"));
        audio.PlayMusic("appbg");
        // Adding appbg while it is already playing adds no second player under GameMain.
        audio.AddMusic(GameObject.Find("GameMain"), "appbg");
        Assert.True(audio.IsMusicPlaying("appbg"));
        Assert.Single(GameObject.Find("GameMain").GetComponentsInChildren<AudioSourcePlay>(true));

        audio.AddMusic("earth01");
        audio.AddMusic("no such sound");
        audio.AddAudioClip(this, "public02");
        EngineHost.Run(1.2f);
        // Within 1.2 seconds only earth01 is reported as finished; the unknown name and the clip
        // added for this test object add nothing to the list.
        Assert.Equal(new[] { "earth01" }, finished);
        Assert.False(audio.IsMusicPlaying("earth01"));
        Assert.True(audio.IsMusicPlaying("appbg"));

        audio.StopMusic("appbg");
        Assert.False(audio.IsMusicPlaying("appbg"));
        audio.AddMusic("earth02");
        // RemoveMusic takes effect by the next frame, when no earth02 object remains.
        audio.RemoveMusic();
        EngineHost.Frame();
        Assert.Null(GameObject.Find("earth02"));
        Assert.False(audio.IsMusicPlaying("earth02"));

        // A list with a dotted volume, read on a phone whose culture writes a comma, and an entry
        // in no group before a planet's.
        string list = Path.Combine(Application.persistentDataPath, "Sounds");
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(list + ".xml", "<audios><object id='100' name='ungrouped' resPath='Audio/public02' volume='0.5'/>"
            + "<object id='101' name='moon03' group='moon' subgroup='x' resPath='Audio/moon02' volume='1'/></audios>");
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German formatting writes decimals with a comma, so the assertion below shows the volume
        // 0.5 is still read as 0.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            audio.LoadAudio(list, Singleton<ResourceManager>.Instance);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        // The moon entry reaches the MOON group even though it comes after an entry with no group.
        Assert.Contains(audio.StarAudio[AudioGroup.MOON], i => i.GetName == "moon03");
        audio.AddMusic("ungrouped");
        Assert.Equal(0.5f, GameObject.Find("ungrouped").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void EventCenterSendsInOrderToTheListenersRegisteredWhenTheSendBegan()
    {
        World.Reset();
        EventCenter center = Singleton<EventCenter>.Instance;
        List<string> calls = new List<string>();
        EventListener b = new EventListener("X", e => calls.Add("b"));
        EventListener a = new EventListener("X", e => { calls.Add("a:" + e.GetContent<string>()); center.UnRegisterEvent(b); });
        center.RegisterEvent(a);
        center.RegisterEvent(b);
        center.SendEvent("X", null, "one");
        center.SendEvent("X", null, "two");
        center.SendEvent("Y");
        // a unregisters b during the first send, yet b still gets that send because the send uses
        // the listeners present when it began. b gets nothing from the second send, and Y has no
        // listener.
        Assert.Equal(new[] { "a:one", "b", "a:two" }, calls);

        // Listeners added one by one are removed too.
        AddedListener added = new AddedListener();
        center.SendEvent("W");
        added.Stop();
        center.SendEvent("W");
        // Received stays at 1 because the send after Stop reaches nothing.
        Assert.Equal(1, added.Received);

        GameObject go = new GameObject("listener");
        TestAPI mono = go.AddComponent<TestAPI>();
        mono.RegisterMessage("Z", e => calls.Add("z1"));
        // A second registration of the same name on this object is not added: one send leaves the
        // count at 4, the three earlier calls plus z1.
        mono.RegisterMessage("Z", e => calls.Add("z2"));
        center.SendEvent("Z");
        mono.UnRegisterAllMessage();
        center.SendEvent("Z");
        Assert.Equal("z1", calls.Last());
        Assert.Equal(4, calls.Count);
    }

    /// <summary>
    /// Listens through EventBase: AddEvent registers a name, and UnRegisterEvent removes the
    /// listeners added this way.
    /// </summary>
    private class AddedListener : EventBase
    {
        public int Received;

        public AddedListener()
        {
            // The base class's name list is created here, before AddEvent registers W.
            listRst = new List<string>();
            AddEvent("W");
        }

        public void Stop()
        {
            UnRegisterEvent();
        }

        protected override void OnEvent(EventMessage evt)
        {
            Received++;
        }
    }

    [Fact]
    public void ThePoolKeepsSevenEntriesAndEvictsAStaleOneFirstElseTheLeastRead()
    {
        ObjectPoolManager<string, string> pool = new ObjectPoolManager<string, string>();
        for (int i = 0; i < 7; i++)
            pool["k" + i] = "v" + i;
        // Seven entries, k0 to k6, fill the pool; each is read three times except k3, which is
        // read once.
        for (int i = 0; i < 7; i++)
            for (int reads = 0; reads < (i == 3 ? 1 : 3); reads++)
                Assert.Equal("v" + i, pool["k" + i]);
        pool["k7"] = "v7";
        // Adding an eighth entry evicts the least-read one, k3.
        Assert.Null(pool["k3"]);
        Assert.Equal("v7", pool["k7"]);

        // With a negative LoseTime every entry counts as stale. The least-read entry would be k7,
        // read once, but k0 is evicted instead, so stale entries go first.
        pool.LoseTime = -1;
        pool["k8"] = "v8";
        Assert.Null(pool["k0"]);
        Assert.Equal("v1", pool["k1"]);
    }

    [Fact]
    public void TimeUtilsConvertsUnixTimeBothWaysAndComparesDaysAndWeeks()
    {
        long now = TimeUtils.DateTimeToUnix(DateTime.Now);
        // The round trip compares whole Unix seconds.
        Assert.Equal(now, TimeUtils.DateTimeToUnix(TimeUtils.UnixToDateTime(now)));
        Assert.Equal(TimeUtils.DateTimeToUnix(new DateTime(2016, 9, 25, 8, 30, 0)), TimeUtils.DateTimeToUnix(2016, 9, 25, 8, 30));
        Assert.True(TimeUtils.IsSameDay(now));
        // 86400 seconds is one day, so a time one day back is not the same day.
        Assert.False(TimeUtils.IsSameDay(now - 86400));
        DateTime monday = new DateTime(2026, 12, 14);
        Assert.True(TimeUtils.IsSameWeekd(monday, monday.AddDays(2)));
        Assert.True(TimeUtils.IsSameWeekd(monday.AddHours(9), monday.AddHours(18)));
        // This date is a Monday; Saturday (day 5) and Sunday (day 6) fall in different weeks, so
        // the boundary lies between them.
        Assert.False(TimeUtils.IsSameWeekd(monday.AddDays(5), monday.AddDays(6)));
        Assert.False(TimeUtils.IsSameWeekd(monday, monday.AddDays(7)));
    }

    /// <summary>
    /// Logs its name once per frame until it is stopped.
    /// </summary>
    private IEnumerator Count(List<string> log, string name)
    {
        while (true)
        {
            log.Add(name);
            yield return null;
        }
    }

    [Fact]
    public void EnumeratorManagerRunsCoroutinesPerOwnerAndStopsAnOwnersTogether()
    {
        World.Reset();
        List<string> log = new List<string>();
        object a = "owner a", b = "owner b";
        Singleton<EnumeratorManager>.Instance.StartCoroutine(Count(log, "a1"), a);
        Singleton<EnumeratorManager>.Instance.StartCoroutine(Count(log, "a2"), a);
        Singleton<EnumeratorManager>.Instance.StartCoroutine(Count(log, "b"), b);
        EngineHost.Frame();
        // Stops both of owner a's coroutines and leaves owner b's running, as the log then shows.
        Singleton<EnumeratorManager>.Instance.StopAllCoroutines(a);
        log.Clear();
        EngineHost.Run(0.2f);
        Assert.NotEmpty(log);
        Assert.All(log, name => Assert.Equal("b", name));
        // Afterwards no scene object carries owner a's name.
        Assert.Null(GameObject.Find("owner a"));
    }
}
