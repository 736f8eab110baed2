/*
 * Clones the model a tracked card shows and attaches the clone to the main camera, so it stays on
 * screen without the card. It then runs the follow-up sequence. OnBreakCard replaces any earlier
 * clone, stores the target's name in GlobalData.CurStarName and branches on it. ROCKET01 is placed
 * by a field-of-view formula and waits for the fire event; other names sit in front of the camera
 * and bring in the robot. Handlers then chain OnFire, OnFireEnd and OnRocketAnimatorEnd, or
 * OnStartPlayEnd for the robot, and BackBreakCard undoes the state and drops every listener.
 */
using UnityEngine;
using System.Collections.Generic;
using GalriLor;

/// <summary>
/// Snapshot of a transform, taken when the info is created: world position, rotation and lossy
/// (world) scale.
/// </summary>
public class GameObjInfo
{
    Vector3 m_position = Vector3.zero;

    Quaternion m_rotation = new Quaternion();

    Vector3 m_scale = Vector3.one;

    public GameObjInfo(Vector3 pos, Quaternion rot, Vector3 scale)
    {
        m_position = pos;
        m_rotation = rot;
        m_scale = scale;
    }

    public Vector3 Position { get { return m_position; }}
    public Quaternion Rotation { get { return m_rotation; } }
    public Vector3 Scale { get { return m_scale; } }
}

public class BreakCard : Singleton<BreakCard>
{
    /// <summary>
    /// The camera-attached clone. OnBreakCard and BackBreakCard destroy the previous one, so only
    /// one exists at a time.
    /// </summary>
    GameObject m_obj = null;

    /// <summary>
    /// Registries keyed by name. The first entry added for a name is kept and later ones are
    /// ignored.
    /// </summary>
    Dictionary<string, GameObjInfo> m_dicGameObjInfo = new Dictionary<string, GameObjInfo>();

    /// <summary>
    /// Robot instance. LoadBack loads it once; after that it is only shown or hidden until
    /// ClearData destroys it.
    /// </summary>
    GameObject m_roboot = null;

    Dictionary<string, GameObject> m_dicObjs = new Dictionary<string, GameObject>();

    Dictionary<string, GameObject> m_dicImageTargets = new Dictionary<string, GameObject>();

    /// <summary>
    /// Listeners by event id. This lets RigisterListener register each id at most once and lets
    /// UnrigisterAllListener drop them all together.
    /// </summary>
    Dictionary<string, EventListener> m_listeners = new Dictionary<string, EventListener>();

    GameObject m_rocketEffect = null;

    GameObject m_rocketAnimator = null;

    public GameObject BreakObj{get{ return m_obj; }}

    /// <summary>
    /// A repeat call with an id already held does nothing, even if the handler differs, so calling
    /// it on every fire does not stack handlers.
    /// </summary>
    void RigisterListener(string id, EventHandle handle)
    {
        if (!m_listeners.ContainsKey(id))
        {
            EventListener listener = new EventListener(id, handle, this);
            Singleton<EventCenter>.Instance.RegisterEvent(listener);
            m_listeners.Add(id, listener);
        }
    }

    void UnRigisterListener(string id)
    {
        if (m_listeners.ContainsKey(id))
        {
            Singleton<EventCenter>.Instance.UnRegisterEvent(m_listeners[id]);
            m_listeners.Remove(id);
        }
    }

    void UnrigisterAllListener()
    {
        // Everything is unregistered first and the map is cleared after the loop, because removing
        // entries inside foreach would throw.
        foreach(var item in m_listeners)
        {
            Singleton<EventCenter>.Instance.UnRegisterEvent(item.Value);
        }
        m_listeners.Clear();
    }

    // init rocket animator
    public void InitRocketAnimator(GameObject obj)
    {
        // Only stored here; OnFireEnd does nothing until this is set.
        m_rocketAnimator = obj;

        Debug.Log(">>>>>>>>>>>>>> " + obj);
    }

    /// <summary>
    /// add gameobjinfo
    /// </summary>
    /// <param name="name"></param>
    /// <param name="obj"></param>
    public void AddGameObjInfo(string name, GameObject obj)
    {
        // A null name or object is ignored. For a known name, neither the snapshot nor the stored
        // object is replaced.
        if (name == null || obj == null)
            return;

        GameObjInfo info = null;
 
        if (m_dicGameObjInfo.TryGetValue(name, out info))
        {
        }
        else
        {
            m_dicGameObjInfo.Add(name, new GameObjInfo(obj.transform.position, obj.transform.rotation, obj.transform.lossyScale));
        }

        if (!m_dicObjs.ContainsKey(name))
        {
            m_dicObjs.Add(name, obj);
        }
    }

    /// <summary>
    /// add image targets
    /// </summary>
    /// <param name="name"></param>
    /// <param name="obj"></param>
    public void AddImageTarget(string name, GameObject obj)
    {
        // For a duplicate name, the first object is kept.
        if (!m_dicImageTargets.ContainsKey(name))
        {
            m_dicImageTargets.Add(name, obj);
        }
    }

    /// <summary>
    /// on break card
    /// </summary>
    /// <param name="obj"></param>
    public void OnBreakCard(GameObject obj)
    {
        Transform tlCamera = Camera.main.transform;

        Vector3 screenPos = new Vector3(tlCamera.position.x, tlCamera.position.y, tlCamera.position.z);

        if (obj == null)
            return; 

        // Any earlier clone is destroyed before the new one is made, so switching cards never
        // leaves two on screen.
        if (m_obj != null)
        {
            GameObject.Destroy(m_obj);
            m_obj = null;
        }

        // The target's name comes from the handler on obj's parent. If there is none, CurStarName
        // keeps its previous value, and that value drives the branch below.
        Vuforia.DefaultTrackableEventHandler eventHandle = obj.transform.parent.GetComponent<Vuforia.DefaultTrackableEventHandler>();

        if (eventHandle != null)
        {
            Singleton<GlobalData>.Instance.CurStarName = eventHandle.GetTrackableName();
        }

        m_obj = GameObject.Instantiate(obj) as GameObject;

        if(Singleton<GlobalData>.Instance.CurStarName.ToUpper().Equals("ROCKET01"))
        {
            // DestroyImmediate removes the collider within this frame rather than at frame end.
            // The tag is cleared only when the collider was there.
            if (m_obj.GetComponent<BoxCollider>() != null)
            {
                GameObject.DestroyImmediate(m_obj.GetComponent<BoxCollider>());
                m_obj.tag = "Untagged";
            }

            m_obj.transform.parent = Camera.main.transform;

            m_obj.transform.localScale = Vector3.one;

            // Distance follows the field of view. With 60°: 43·cos30°/cos18° ≈ 43·0.866/0.951 ≈
            // 39.2, and y = −6 − (43 − 39.2)·tan15° ≈ −7.0. A wider view therefore pulls the
            // rocket closer and lower.
            float dis = 43f*Mathf.Cos(Camera.main.fieldOfView*0.5f*Mathf.Deg2Rad)/Mathf.Cos(18 * Mathf.Deg2Rad);

            float y = -6.0f - (43f - dis)*Mathf.Tan(15 * Mathf.Deg2Rad);

            m_obj.transform.localPosition = new Vector3(0f, y, dis);

            // For ROCKET01 this tilts the model −15° about x.
            m_obj.transform.localEulerAngles = GetEulaAbgle(Singleton<GlobalData>.Instance.CurStarName);

            // The effect child starts hidden; OnFire turns it on.
            m_rocketEffect =  m_obj.transform.FindChild("rocket/effect").gameObject;

            if(m_rocketEffect)
            {
                m_rocketEffect.SetActive(false);
            }
            // OnFire runs only once the detail UI sends its fire event.
            RigisterListener(EventIDDefine.DetailUI_NotifyFireRocket, OnFire);
        }
        else
        {
            if (m_obj.GetComponent<SphereCollider>() != null)
            {
                GameObject.DestroyImmediate(m_obj.GetComponent<SphereCollider>());
                m_obj.tag = "Untagged";
            }

            m_obj.transform.parent = Camera.main.transform;

            // Other models sit 5.5 units straight ahead. OnStartPlayEnd later moves them to 55 and
            // scales them by 10.
            m_obj.transform.localPosition = new Vector3(0f, 0f, 5.5f);

            m_obj.transform.localEulerAngles = GetEulaAbgle(Singleton<GlobalData>.Instance.CurStarName);

            m_obj.transform.localScale = Vector3.one;
 

            // show roboot
            AddRoboot();
        }

     

        // Both BackBreakCard and OnRocketAnimatorEnd check this flag before acting.
        Singleton<GlobalMark>.Instance.IsBreakCard = true;

        // hide ui
        Singleton<EventCenter>.Instance.SendEvent(EventIDDefine.ScanUI_JumpDetailUI);

        // hide image targets
        foreach (GameObject item in m_dicImageTargets.Values)
        {
            // Each registered target that still exists is told through ExecBreakCard. Destroyed
            // targets compare equal to null and are skipped.
            if (item != null && item.GetComponent<Vuforia.DefaultTrackableEventHandler>() != null)
                item.GetComponent<Vuforia.DefaultTrackableEventHandler>().ExecBreakCard();
        }
    }

    /// <summary>
    /// show start roboot play end
    /// </summary>
    /// <param name="evt"></param>
    public void OnStartPlayEnd(EventMessage evt)
    {
        // Runs when the robot's intro ends. It asks the camera rig to reset, then, if a clone
        // exists, enlarges and moves it. Each interaction component is added only if missing, so
        // repeated calls do not stack them.
        Singleton<EventCenter>.Instance.SendEvent(new EventMessage(EventIDDefine.Camera_Reset));

        if(m_obj)
        {
            m_obj.transform.localScale = new Vector3(10f, 10f, 10f);

            m_obj.transform.localPosition = new Vector3(0f, 0f, 55f);

            if (m_obj.GetComponent<RotateControl>() == null)
                m_obj.AddComponent<RotateControl>();

            if (m_obj.GetComponent<ModelScaleOp>() == null)
                m_obj.AddComponent<ModelScaleOp>();
        }
    }

    /// <summary>
    /// on fire
    /// </summary>
    /// <param name="evt"></param>
    public void OnFire(EventMessage evt)
    {
        // Does nothing without a clone. The end animation event on the fire clip is what leads on
        // toward OnFireEnd.
        if (m_obj != null)
        {
            Transform tf = m_obj.transform.FindChild("rocket");

            // Registered before playback starts, so the end event cannot arrive before anyone is
            // listening.
            RigisterListener(EventIDDefine.Rocket_FireEnd, OnFireEnd);

            Singleton<EventCenter>.Instance.SendEvent(new EventMessage(EventIDDefine.Camera_Reset));

            // add clip script
            RocketMonoBehaviour mono = tf.GetComponent<RocketMonoBehaviour>();

            // Added before the clip gets its OnFireEnd animation event, because Unity delivers
            // such events to scripts on the animated object.
            if(mono == null)
            {
                tf.gameObject.AddComponent<RocketMonoBehaviour>();
            }

            Animation anim = tf.GetComponent<Animation>();

            // The event is added to the shared clip once, at the clip's full length, so its end
            // handler is called once when playback finishes.
            AnimationEvent endEvent = new AnimationEvent();
            endEvent.time = anim["fire"].length;
            endEvent.functionName = "OnFireEnd";
            anim.GetClip("fire").AddEventOnce(endEvent);


            if (tf != null && tf.GetComponent<Animation>() != null)
            {
                tf.GetComponent<Animation>().Play("fire");
            }

            if(m_rocketEffect != null)
            {
                m_rocketEffect.SetActive(true);
            }

            // play sound
            Singleton<AudioManager>.Instance.AddMusic("rocket");
        }
    }

    private void OnFireEnd(EventMessage msg)
    {
        // Acts only once InitRocketAnimator has supplied the animator. It listens for that
        // animation's end, hides the rocket clone rather than destroying it, closes the detail UI
        // and turns the animator on.
        if(m_rocketAnimator != null)
        {
            RigisterListener(EventIDDefine.RocketAnimator_End, OnRocketAnimatorEnd);

            if(m_obj != null)
                m_obj.SetActive(false);

            Singleton<UIManager>.Instance.RemoveUI<DetailUI>();

            m_rocketAnimator.SetActive(true);
        }
    }

    private void OnRocketAnimatorEnd(EventMessage msg)
    {
        // Ignored once the break-card state is already cleared. Otherwise it swaps the detail UI
        // for the scan UI and tears the state down.
        if (Singleton<GlobalMark>.Instance.IsBreakCard == true)
        {
            Singleton<UIManager>.Instance.RemoveUI<DetailUI>();
            Singleton<UIManager>.Instance.AddUI<ScanUI>();
            BackBreakCard();
        }
    }

    /// <summary>
    /// add roboot
    /// </summary>
    public void AddRoboot()
    {
        // The first call starts an asynchronous load, and LoadBack finishes the setup. Later calls
        // reuse the cached robot. Both paths register Roboot_StartPlayEnd and make sure a
        // RobootControl is present.
        if(m_roboot == null)
        {
            Singleton<ResourceManager>.Instance.AddLoadItem("Star/Roboot", LoadBack);
        }
        else
        {
            RigisterListener(EventIDDefine.Roboot_StartPlayEnd, OnStartPlayEnd);

            m_roboot.SetActive(true);

            RobootControl robootControl = m_roboot.GetComponent<RobootControl>();

            if (robootControl == null)
            {
                robootControl = m_roboot.AddComponent<RobootControl>();
            }
        }
    }

    /// <summary>
    /// load back
    /// </summary>
    /// <param name="item"></param>
    public void LoadBack(LoadItem item)
    {
        
        // A failed load (null item or asset) leaves m_roboot null, so the next AddRoboot tries
        // again.
        if (item != null && item.ResAsset != null)
        {
            RigisterListener(EventIDDefine.Roboot_StartPlayEnd, OnStartPlayEnd);
    
            m_roboot = GameObject.Instantiate(item.ResAsset) as GameObject;

            Transform tf = m_roboot.transform;

            tf.parent = Camera.main.transform;

            // Placed in camera space to the right, slightly below and about 4.8 units ahead,
            // turned 180° about y to face the camera.
            tf.localPosition = new Vector3(1.65f, -0.46f, 4.845f);

            tf.localEulerAngles = new Vector3(0f, 180f, 0f);

            tf.localScale = new Vector3(1f, 1f, 1f);

            RobootControl robootControl = m_roboot.GetComponent<RobootControl>();

            if (robootControl == null)
            {
                robootControl = m_roboot.AddComponent<RobootControl>();
            }
        }
    }

    // back
    public void BackBreakCard()
    {
        // Repeat calls do nothing once the flag is clear.
        if (Singleton<GlobalMark>.Instance.IsBreakCard == false)
            return;

        if(m_obj != null)
        {
            GameObject.Destroy(m_obj);
            m_obj = null;
        }

        // The robot and rocket animator are only hidden, not destroyed, so later sessions reuse
        // them.
        if (m_roboot != null && m_roboot.active == true)
        {
            m_roboot.SetActive(false);
        }

        Singleton<GlobalMark>.Instance.IsBreakCard = false;

        if (m_rocketAnimator != null && m_rocketAnimator.active == true)
        {
            m_rocketAnimator.SetActive(false);
        }

        // Every listener is dropped, including the fire and end handlers. The next OnBreakCard
        // registers what it needs again.
        UnrigisterAllListener();
    }

    /// <summary>
    /// Empties the name registries. Destroys the robot, unregistering its RobootControl messages
    /// first, and destroys the rocket animator. AddRoboot will then load the robot afresh, and
    /// InitRocketAnimator must be called again.
    /// </summary>
    public void ClearData()
    {
        m_dicGameObjInfo.Clear();

        m_dicObjs.Clear();

        m_dicImageTargets.Clear();

        if (m_roboot != null)
        {
            RobootControl robootControl = m_roboot.GetComponent<RobootControl>();
            if (robootControl != null)
            {
                robootControl.UnRegisterAllMessage();
                GameObject.Destroy(robootControl);
            }

            GameObject.Destroy(m_roboot);
            m_roboot = null;
        }

        if(m_rocketAnimator != null)
        {
            GameObject.Destroy(m_rocketAnimator);
            m_rocketAnimator = null;
        }
    }

    /// <summary>
    /// The name is upper-cased, so matching is case-insensitive. Each listed star and any unknown
    /// name give zero rotation; only ROCKET01 gives (−15, 0, 0).
    /// </summary>
    private Vector3 GetEulaAbgle(string name)
    {
        Vector3 eulaAngle = Vector3.zero;
        switch(name.ToUpper())
        {
            case "EARTH":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "JUPITER":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "MARS":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "MERCURY":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "MOON":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "NEPTUNE":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "SATURN":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "SUN":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "URANUS":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "VENUS":
                eulaAngle = new Vector3(0f, 0f, 0f);
                break;
            case "ROCKET01":
                eulaAngle = new Vector3(-15f, 0f, 0f);
                break;
            default:
                break;
        }
        return eulaAngle;

    }
}
