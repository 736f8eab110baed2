// Stand-in for the Unity engine's player loop, and the host's entry points: the start program and
// the tests build scenes, run frames, give input and read what the screen shows through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly List<GameObject> s_roots = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<Object> s_destroyQueue = new List<Object>();
        private static readonly List<Tuple<string, string, object>> s_messages = new List<Tuple<string, string, object>>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<AsyncOperation> SceneLoads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Object> LoadedResources = new Dictionary<string, Object>();
        internal static readonly List<string> GuiLines = new List<string>();
        internal static string GuiClick;

        /// <summary>The game time of a frame.</summary>
        public static float DeltaTime = 1f / 30f;
        public static string DataPath = AppContext.BaseDirectory;
        public static string PersistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested;
        public static AndroidActivity Activity = new AndroidActivity();
        public static readonly List<string> Log = new List<string>();
        public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        public static string CurrentScene;

        /// <summary>The picture held before the camera, top row first.</summary>
        internal static Color32[] CameraPicture;
        internal static int CameraPictureWidth, CameraPictureHeight;

        /// <summary>A new, empty world: no objects, time zero, saved data under the given folder.</summary>
        public static void Reset(string persistentDataPath)
        {
            s_roots.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            s_messages.Clear();
            SceneLoads.Clear();
            LoadedResources.Clear();
            SceneBuilders.Clear();
            Log.Clear();
            PersistentDataPath = persistentDataPath;
            PlayerPrefs.Forget();
            QuitRequested = false;
            Activity = new AndroidActivity();
            CameraPicture = null;
            CurrentScene = null;
            RenderTexture.active = null;
            Time.time = 0;
            Time.frameCount = 0;
            Time.deltaTime = DeltaTime;
            ClearInput();
        }

        /// <summary>Debug.Log's line, from any thread.</summary>
        public static void WriteLog(string line)
        {
            lock (Log)
                Log.Add(line);
            Console.WriteLine(line);
        }

        // ---- scenes ----

        /// <summary>Destroys every root object not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in s_roots.ToArray())
                if (!go.m_keepOnLoad)
                    DestroyNow(go);
            CurrentScene = name;
            Action build;
            if (SceneBuilders.TryGetValue(name, out build))
                build();
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go))
                s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        /// <summary>Every object of the scene, parents before children.</summary>
        internal static List<GameObject> SceneObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in s_roots.ToArray())
                AddTree(root, all);
            return all;
        }

        private static void AddTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_children)
                AddTree(child.gameObject, all);
        }

        // ---- messages ----

        private static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (!s_methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                s_methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a message method by name, private ones too; an exception is logged.</summary>
        internal static object Invoke(MonoBehaviour target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
                return null;
            }
        }

        private static void LogException(Exception e)
        {
            string where = e.StackTrace == null ? string.Empty : e.StackTrace.Split('\n')[0].Trim();
            WriteLog("ERROR: " + e.GetType().Name + ": " + e.Message + " " + where);
        }

        internal static void SendTo(Behaviour b, string name, object arg = null)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null)
                return;
            object result = Invoke(mb, name, arg);
            if (name == "Start" && result is IEnumerator routine)
                StartCoroutine(mb, routine, null);
        }

        internal static void SendToAll(GameObject go, string name, object arg)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_destroyed)
                    SendTo(mb, name, arg);
        }

        /// <summary>A message that arrives at the start of the next frame, as UnitySendMessage does.</summary>
        internal static void SendMessageNextFrame(string objectName, string method, object arg)
        {
            s_messages.Add(Tuple.Create(objectName, method, arg));
        }

        // ---- lifecycle ----

        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || b.m_awoken)
                return;
            b.m_awoken = true;
            SendTo(b, "Awake");
            if (b.enabled && !b.m_destroyed && b.gameObject.Live)
                Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b is MonoBehaviour)
                SendTo(b, "OnEnable");
            else
                b.OnLive();
        }

        /// <summary>After an object's activation or parent changed: Awake and OnEnable, or OnDisable
        /// and its coroutines stopped, through the part of the hierarchy that changed.</summary>
        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            bool live = go.Live;
            if (live != wasLive)
                SetLive(go, live);
        }

        private static void SetLive(GameObject go, bool live)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                Behaviour b = c as Behaviour;
                if (b == null || b.m_destroyed || go.Live != live)
                    continue;
                if (live && !b.m_awoken)
                    Awaken(b);
                else if (live && b.enabled)
                    Enable(b);
                else if (!live && b.m_awoken)
                {
                    if (b.enabled)
                        SendTo(b, "OnDisable");
                    StopCoroutines(b as MonoBehaviour, null);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf)
                    SetLive(child.gameObject, live);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!Object.IsNull(obj))
                s_destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_children.ToArray())
                    DestroyNow(child.gameObject);
                bool live = go.Live;
                foreach (Component c in go.m_components.ToArray())
                    DestroyComponent(c, live);
                if (go.transform.m_parent != null)
                    go.transform.m_parent.m_children.Remove(go.transform);
                else
                    RemoveRoot(go);
                go.m_destroyed = true;
            }
            else if (comp != null && !(comp is Transform))
            {
                DestroyComponent(comp, comp.gameObject.Live);
                comp.gameObject.m_components.Remove(comp);
            }
            else if (comp == null)
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyComponent(Component c, bool live)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.m_awoken && !b.m_destroyed)
            {
                if (live && b.enabled)
                    SendTo(b, "OnDisable");
                StopCoroutines(b as MonoBehaviour, null);
                SendTo(b, "OnDestroy");
            }
            c.m_destroyed = true;
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = original.ShallowCopy();
                copy.m_destroyed = false;
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (Object o in map.Values)
                if (o is Component c)
                    Remap(c, map);
            SetInScene(root);
            AddRoot(root);
            LiveChanged(root, false);
            return original is GameObject ? root : map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            RectTransform srcRect = src.transform as RectTransform;
            GameObject dst = new GameObject(src.name, srcRect != null, false) { tag = src.tag, layer = src.layer };
            dst.m_activeSelf = src.m_activeSelf;
            Transform t = dst.transform;
            t.m_localPosition = src.transform.m_localPosition;
            t.m_localRotation = src.transform.m_localRotation;
            t.m_localScale = src.transform.m_localScale;
            if (srcRect != null)
            {
                RectTransform rt = (RectTransform)t;
                rt.m_size = srcRect.m_size;
                rt.offsetMin = srcRect.offsetMin;
                rt.offsetMax = srcRect.offsetMax;
            }
            map[src] = dst;
            map[src.transform] = t;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed)
                    continue;
                Component copy = CopyComponent(c);
                copy.m_gameObject = dst;
                dst.m_components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_children)
                CopyTree(child.gameObject, t, map);
            return dst;
        }

        /// <summary>A built-in component is copied whole; a script gets its public fields, as Unity
        /// serializes them, and its other fields start anew.</summary>
        private static Component CopyComponent(Component src)
        {
            Component dst;
            if (!(src is MonoBehaviour))
            {
                dst = (Component)src.ShallowCopy();
                dst.OnCloned();
            }
            else
            {
                dst = (Component)Activator.CreateInstance(src.GetType(), true);
                ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
                // Only public, non-NonSerialized fields are copied, so a private field marked
                // SerializeField starts anew here, although Unity's Instantiate copies it; a
                // public field of any type is copied by reference, so a public List ends up shared
                // by original and copy, where Unity would give the copy a list of its own.
                foreach (FieldInfo f in Fields(src.GetType(), typeof(MonoBehaviour)))
                    if (f.IsPublic && !f.IsNotSerialized)
                        f.SetValue(dst, f.GetValue(src));
            }
            if (dst is Behaviour b)
            {
                b.m_awoken = false;
                b.m_started = false;
            }
            return dst;
        }

        /// <summary>References into the copied hierarchy point into the copy.</summary>
        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(c.GetType(), typeof(Component)))
            {
                Object value = f.GetValue(c) as Object;
                Object copy;
                if (!ReferenceEquals(value, null) && map.TryGetValue(value, out copy))
                    f.SetValue(c, copy);
            }
        }

        /// <summary>The instance fields, private ones too, that the type and its bases below
        /// <paramref name="stopAt"/> declare; null for all of them.</summary>
        internal static IEnumerable<FieldInfo> Fields(Type type, Type stopAt)
        {
            for (Type t = type; t != stopAt; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static void SetInScene(GameObject go)
        {
            go.m_inScene = true;
            foreach (Transform child in go.transform.m_children)
                SetInScene(child.gameObject);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.Live)
            {
                WriteLog("ERROR: Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_methodName = methodName };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_coroutines)
                if (co.m_owner == (object)owner && (methodName == null || co.m_methodName == methodName))
                    co.m_done = true;
        }

        /// <summary>Runs the coroutine to its next yield that waits.</summary>
        private static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                if (co.m_stack.Count == 0)
                {
                    co.m_done = true;
                    return;
                }
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    LogException(e);
                    co.m_done = true;
                    return;
                }
                if (co.m_done)
                    return;
                if (!moved)
                {
                    co.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                co.m_wait = y;
                co.m_readyFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w)
                    co.m_resumeAt = Time.time + w.m_seconds;
                return;
            }
        }

        private static bool Ready(Coroutine co)
        {
            object y = co.m_wait;
            if (y is WaitForSeconds)
                return Time.time >= co.m_resumeAt - 1e-4f;
            if (y is WWW www)
            {
                // Game time and the clock keep step while a download is under way.
                www.m_task.Wait(TimeSpan.FromSeconds(DeltaTime));
                return www.isDone;
            }
            if (y is AsyncOperation op)
                return op.isDone;
            if (y is Coroutine other)
                return other.m_done;
            return !(y is WaitForEndOfFrame) && co.m_readyFrame <= Time.frameCount;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done)
                    continue;
                if (Object.IsNull(co.m_owner) || !co.m_owner.gameObject.Live)
                    co.m_done = true;
                else if (endOfFrame ? co.m_wait is WaitForEndOfFrame : Ready(co))
                    Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- the frame ----

        private static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.m_components)
                        if (c is Behaviour b && b.enabled && !b.m_destroyed)
                            list.Add(b);
            return list;
        }

        private static bool StillLive(Behaviour b)
        {
            return !b.m_destroyed && b.enabled && b.gameObject.Live;
        }

        /// <summary>One frame: messages, scene loads, Start, Update, coroutines, animations, the end
        /// of the frame, OnGUI, then the destroyed objects go.</summary>
        public static void Frame()
        {
            Time.deltaTime = DeltaTime;
            // Game time moves by the fixed DeltaTime every frame, however long the frame took on
            // the clock, whereas Unity's Time.deltaTime follows real time; at 1/30 a second,
            // Run(1) gives exactly 30 frames and adds one second to Time.time.
            Time.time += DeltaTime;
            Time.frameCount++;
            foreach (Tuple<string, string, object> m in s_messages.ToArray())
            {
                s_messages.Remove(m);
                GameObject target = GameObject.Find(m.Item1);
                if (target != null)
                    SendToAll(target, m.Item2, m.Item3);
            }
            AdvanceSceneLoads();
            foreach (Behaviour b in LiveBehaviours())
            {
                if (b is MonoBehaviour && !b.m_started && StillLive(b))
                {
                    b.m_started = true;
                    // Unity tells each behaviour as it starts that the app is not paused.
                    SendTo(b, "OnApplicationPause", false);
                    SendTo(b, "Start");
                }
            }
            // Update is the only per-frame script message; no LateUpdate or FixedUpdate is ever
            // sent, unlike Unity, so code in those methods does not run here.
            foreach (Behaviour b in LiveBehaviours())
                if (b.m_started && StillLive(b))
                    SendTo(b, "Update");
            RunCoroutines(false);
            foreach (Behaviour b in LiveBehaviours())
                if (!(b is MonoBehaviour) && StillLive(b))
                    b.Tick();
            RunCoroutines(true);
            GuiLines.Clear();
            // OnGUI is sent once per frame; Unity calls it several times a frame, once for each
            // GUI event such as layout and repaint.
            foreach (Behaviour b in LiveBehaviours())
                if (StillLive(b))
                    SendTo(b, "OnGUI");
            foreach (Object o in s_destroyQueue.ToArray())
                DestroyNow(o);
            s_destroyQueue.Clear();
            // Touches and keys last only the frame they were given for, so between a Began and an
            // Ended touch a held finger shows no touch at all, where Unity would report it with
            // the Stationary phase.
            ClearInput();
        }

        /// <summary>Frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / DeltaTime - 1e-3);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        private static void AdvanceSceneLoads()
        {
            foreach (AsyncOperation op in SceneLoads.ToArray())
            {
                if (op.progress < 0.9f)
                {
                    // Progress climbs by 0.1 a frame whatever the scene holds, so a load that
                    // starts at 0 reaches 0.9 on its ninth frame, the step from 0.8 being set to
                    // 0.9 exactly; it waits there until allowSceneActivation is true, and then the
                    // next frame builds the scene and sets it done.
                    op.progress = op.progress >= 0.8f - 1e-4f ? 0.9f : op.progress + 0.1f;
                }
                else if (op.allowSceneActivation)
                {
                    SceneLoads.Remove(op);
                    LoadScene(op.m_scene);
                    op.progress = 1f;
                    op.m_done = true;
                }
            }
        }

        // ---- input ----

        private static void ClearInput()
        {
            Input.s_touches = new Touch[0];
            Input.s_keysDown.Clear();
            GuiClick = null;
        }

        /// <summary>The touches of the next frame.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            Input.s_touches = touches;
        }

        /// <summary>A key pressed in the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.s_keysDown.Add(key);
        }

        /// <summary>A finger put down and lifted at a screen point, over two frames.</summary>
        public static void Tap(float x, float y)
        {
            Vector2 p = new Vector2(x, y);
            SetTouches(new Touch { position = p, phase = TouchPhase.Began });
            Frame();
            SetTouches(new Touch { position = p, phase = TouchPhase.Ended });
            Frame();
        }

        /// <summary>One finger dragged from the middle of the screen by (dx, dy) over ten frames.</summary>
        public static void Drag(float dx, float dy)
        {
            Vector2 p = new Vector2(Screen.width / 2f, Screen.height / 2f), step = new Vector2(dx / 10, dy / 10);
            SetTouches(new Touch { position = p, phase = TouchPhase.Began });
            Frame();
            for (int i = 0; i < 10; i++)
            {
                p = p + step;
                SetTouches(new Touch { position = p, deltaPosition = step, deltaTime = DeltaTime, phase = TouchPhase.Moved });
                Frame();
            }
            SetTouches(new Touch { position = p, phase = TouchPhase.Ended });
            Frame();
        }

        /// <summary>A click on the active object of that name reaches the EventTrigger handlers of
        /// it or of its nearest parent that has them, as Unity's event system does.</summary>
        public static bool Click(string objectName)
        {
            GameObject go = GameObject.Find(objectName);
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                EventTrigger[] triggers = t.gameObject.m_components.OfType<EventTrigger>().Where(StillLive).ToArray();
                if (triggers.Length == 0)
                    continue;
                // No raycast is made and the event data carries no position, so the named object
                // gets the click even when something lies over it, whereas Unity's event system
                // only sends it to what the pointer hits first.
                PointerEventData data = new PointerEventData();
                foreach (EventTrigger trigger in triggers)
                {
                    try
                    {
                        trigger.OnPointerDown(data);
                        trigger.OnPointerUp(data);
                        trigger.OnPointerClick(data);
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>A click on the OnGUI button with that text in the next frame.</summary>
        public static void ClickGUI(string text)
        {
            GuiClick = text;
        }

        /// <summary>The picture held before the phone's camera (a PNG file), or null for none.</summary>
        public static void HoldPicture(string pngPath)
        {
            if (pngPath == null)
            {
                CameraPicture = null;
                return;
            }
            StbImageSharp.ImageResult image = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(pngPath), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            CameraPicture = new Color32[image.Width * image.Height];
            for (int i = 0; i < CameraPicture.Length; i++)
                CameraPicture[i] = new Color32(image.Data[i * 4], image.Data[i * 4 + 1], image.Data[i * 4 + 2], image.Data[i * 4 + 3]);
            CameraPictureWidth = image.Width;
            CameraPictureHeight = image.Height;
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (Behaviour b in LiveBehaviours())
                SendTo(b, "OnApplicationPause", paused);
        }

        public static void ApplicationQuit()
        {
            // Only OnApplicationQuit is sent; unlike Unity on quitting, no object is disabled or
            // destroyed afterwards, so OnDisable and OnDestroy do not run.
            foreach (Behaviour b in LiveBehaviours())
                SendTo(b, "OnApplicationQuit");
        }

        // ---- what the screen shows ----

        /// <summary>The active UI objects with their texts, the sounds playing and the GUI lines.</summary>
        public static string Describe()
        {
            StringBuilder sb = new StringBuilder();
            GameObject ui = GameObject.FindGameObjectWithTag("UIRoot");
            if (ui != null)
                foreach (Transform child in ui.transform)
                    DescribeTree(child.gameObject, 0, sb);
            List<string> sounds = SceneObjects().Select(go => go.GetComponent<AudioSource>())
                .Where(s => s != null && s.isPlaying).Select(s => s.clip.name).ToList();
            sb.AppendLine("sounds playing: " + string.Join(", ", sounds));
            foreach (string line in GuiLines)
                sb.AppendLine("gui: " + line);
            return sb.ToString();
        }

        private static void DescribeTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy)
                return;
            UI.Text text = go.GetComponent<UI.Text>();
            UI.Slider slider = go.GetComponent<UI.Slider>();
            sb.Append(new string(' ', depth * 2)).Append(go.name);
            if (text != null && text.text.Length > 0)
                sb.Append(": \"").Append(text.text).Append('"');
            if (slider != null)
                sb.Append(": ").Append(slider.value.ToString("0.00"));
            sb.AppendLine();
            foreach (Transform child in go.transform)
                DescribeTree(child.gameObject, depth + 1, sb);
        }
    }
}
