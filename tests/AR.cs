using System.Linq;
using GalriLor;
using UnityEngine;
using Vuforia;
using Xunit;

/// <summary>
/// Behind the activation: the tests open the AR scene themselves (LoadingUI for ARScene, as the
/// activated Start does) and build its objects, as scenes are not written: the AR camera, and cards
/// with a TrackableBehaviour, the DefaultTrackableEventHandler and a model tagged TrackableObj.
/// </summary>
public static class AR
{
    public static Camera Camera;

    /// <summary>The rocket's clips: assets, shared by every load of the scene, as Unity's are.</summary>
    private static AnimationClip s_fire, s_launch;

    public static void Enter(params string[] cards)
    {
        World.StartApp();
        s_fire = new AnimationClip { name = "fire", length = 1 };
        s_launch = new AnimationClip { name = "launch", length = 2 };
        EngineHost.SceneBuilders["ARScene"] = () =>
        {
            Camera = new GameObject("AR Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            for (int i = 0; i < cards.Length; i++)
                Card(cards[i], new Vector3(-3 + 3 * i, 0, 10));
        };
        Load();
    }

    /// <summary>The AR scene opened from StartUI as the activated Start opens it.</summary>
    public static void Load()
    {
        Singleton<UIManager>.Instance.RemoveUI<StartUI>();
        Singleton<GlobalMark>.Instance.SceneName = "ARScene";
        Singleton<UIManager>.Instance.AddUI<LoadingUI>();
        Assert.True(World.RunUntil(() => World.OnScreen("ScanUI") && !World.OnScreen("LoadingUI"), 6f));
        EngineHost.Frame();
    }

    public static TrackableBehaviour Card(string name, Vector3 position)
    {
        GameObject card = new GameObject(name + "Target");
        card.transform.position = position;
        TrackableBehaviour trackable = card.AddComponent<TrackableBehaviour>();
        trackable.TrackableName = name;
        card.AddComponent<DefaultTrackableEventHandler>();
        GameObject model = new GameObject(name) { tag = "TrackableObj" };
        model.transform.parent = card.transform;
        model.transform.localPosition = Vector3.zero;
        model.AddComponent<MeshRenderer>();
        if (name == "Rocket01")
        {
            model.AddComponent<BoxCollider>();
            GameObject rocket = new GameObject("rocket");
            rocket.transform.parent = model.transform;
            rocket.AddComponent<Animation>().m_player.m_clips.Add(s_fire);
            new GameObject("effect").transform.parent = rocket.transform;
            GameObject animator = new GameObject("rocketAnimator");
            animator.AddComponent<Animator>().m_player.m_clips.Add(s_launch);
            animator.AddComponent<RockectAnimatorMonoBrhaviour>();
        }
        else
        {
            model.AddComponent<SphereCollider>();
        }
        return trackable;
    }

    public static TrackableBehaviour Trackable(string name)
    {
        return GameObject.Find(name + "Target").GetComponent<TrackableBehaviour>();
    }

    /// <summary>A tap on the screen point where the AR camera sees the object.</summary>
    public static void Tap(GameObject target)
    {
        Vector3 p = Quaternion.Inverse(Camera.transform.rotation) * (target.transform.position - Camera.transform.position);
        float tan = Mathf.Tan(Camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        EngineHost.Tap((p.x / p.z / (tan * Camera.aspect) + 1) / 2 * Screen.width, (p.y / p.z / tan + 1) / 2 * Screen.height);
    }

    /// <summary>The card found by the device, and its model tapped.</summary>
    public static void Lift(string name)
    {
        Trackable(name).ReportStatus(TrackableBehaviour.Status.TRACKED);
        Tap(GameObject.Find(name));
        EngineHost.Frame();
    }

    public static bool Playing(string sound)
    {
        return EngineHost.SceneObjects().Any(go => go.activeInHierarchy && go.GetComponent<AudioSource>() != null
            && go.GetComponent<AudioSource>().isPlaying && go.GetComponent<AudioSource>().clip.name == sound);
    }

    public static GameObject Robot { get { return GameObject.FindGameObjectWithTag("RobootTag"); } }

    public static string RobotClip { get { return Robot.GetComponent<Animation>().m_player.Playing; } }
}
