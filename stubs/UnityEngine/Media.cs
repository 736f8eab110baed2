// Stand-in for the Unity engine (UnityEngine.dll): sound, animation, textures and the phone's
// camera. Sounds and clips run over game time; pictures are real pixels, encoded to real PNG and
// JPG files; the camera shows the picture the host holds before it.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public AudioRolloffMode rolloffMode;
        /// <summary>
        /// Play time is counted in game time (Time.time), so Time.timeScale stretches it, and no
        /// sound is made; volume and rolloffMode are only stored, while Unity's playback follows
        /// the audio output, which timeScale does not slow.
        /// </summary>
        private bool m_playing;
        private float m_played;
        private float m_from;

        /// <summary>Starts the clip, or resumes it where Pause left it.</summary>
        public void Play()
        {
            m_from = Time.time;
            m_playing = true;
        }

        public void Pause()
        {
            if (isPlaying)
                m_played += Time.time - m_from;
            m_playing = false;
        }

        public void Stop()
        {
            m_playing = false;
            m_played = 0;
        }

        public bool isPlaying
        {
            get
            {
                return m_playing && clip != null && gameObject.Live
                    && (loop || m_played + Time.time - m_from < clip.length);
            }
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;
        internal List<AnimationEvent> m_events = new List<AnimationEvent>();

        public AnimationEvent[] events { get { return m_events.ToArray(); } }

        /// <summary>Changes the shared clip: every object playing it gets the event.</summary>
        public void AddEvent(AnimationEvent evt)
        {
            m_events.Add(evt);
        }
    }

    public class AnimationState
    {
        public float length;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;
    }

    /// <summary>Plays one clip at a time over game time and calls its events' functions on the
    /// object's behaviours as their times pass, the clip's end included.</summary>
    internal class ClipPlayer
    {
        internal List<AnimationClip> m_clips = new List<AnimationClip>();
        private AnimationClip m_current;
        private float m_time;
        private readonly Queue<string> m_queue = new Queue<string>();

        internal ClipPlayer Copy()
        {
            return new ClipPlayer { m_clips = m_clips };
        }

        internal AnimationClip GetClip(string name)
        {
            return m_clips.Find(c => c.name == name);
        }

        internal string Playing { get { return m_current == null ? null : m_current.name; } }

        internal bool Play(string name)
        {
            m_queue.Clear();
            m_current = GetClip(name);
            m_time = 0;
            return m_current != null;
        }

        internal void Queue(string name)
        {
            if (m_current == null)
                Play(name);
            else
                m_queue.Enqueue(name);
        }

        internal void Tick(GameObject owner)
        {
            AnimationClip clip = m_current;
            if (clip == null)
                return;
            float from = m_time;
            m_time += Time.deltaTime;
            foreach (AnimationEvent e in clip.m_events.ToArray())
            {
                if ((e.time > from || (from == 0 && e.time == 0)) && e.time <= m_time)
                    EngineHost.SendToAll(owner, e.functionName, null);
                if (m_current != clip)
                    return;
            }
            if (m_time >= clip.length && clip.wrapMode == WrapMode.Loop)
            {
                m_time -= clip.length;
            }
            else if (m_time >= clip.length)
            {
                m_current = m_queue.Count > 0 ? GetClip(m_queue.Dequeue()) : null;
                m_time = 0;
            }
        }
    }

    public class Animation : Behaviour
    {
        internal ClipPlayer m_player = new ClipPlayer();

        public AnimationState this[string name]
        {
            // Builds a new state holding only the clip's length on each call, where Unity returns
            // the animation's own state for that clip.
            get { AnimationClip c = GetClip(name); return c == null ? null : new AnimationState { length = c.length }; }
        }

        public AnimationClip GetClip(string name)
        {
            return m_player.GetClip(name);
        }

        public bool Play(string name)
        {
            return m_player.Play(name);
        }

        public AnimationState CrossFadeQueued(string name)
        {
            // No fade is done: the queued clip replaces the current one when it ends, where Unity
            // blends the two over the fade length.
            m_player.Queue(name);
            return this[name];
        }

        internal override void OnCloned() { m_player = m_player.Copy(); }

        internal override void Tick() { m_player.Tick(gameObject); }
    }

    /// <summary>Plays its controller's first clip, with its events, each time it goes live.</summary>
    public class Animator : Behaviour
    {
        internal ClipPlayer m_player = new ClipPlayer();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return new RuntimeAnimatorController { animationClips = m_player.m_clips.ToArray() }; }
        }

        internal override void OnCloned() { m_player = m_player.Copy(); }

        internal override void OnLive()
        {
            if (m_player.m_clips.Count > 0)
                m_player.Play(m_player.m_clips[0].name);
        }

        internal override void Tick() { m_player.Tick(gameObject); }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Pixels are kept as Unity keeps them: bottom row first.</summary>
    public class Texture2D : Texture
    {
        internal Color32[] m_pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// format and mipmap are ignored and every pixel keeps four channels, where Unity stores
        /// the texture in the format asked for.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            m_pixels = new Color32[width * height];
        }

        /// <summary>Reads from the active render texture, else from the screen, which shows the
        /// main camera's background colour.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            RenderTexture rt = RenderTexture.active;
            Camera cam = Camera.main;
            Color32 screen = cam != null ? (Color32)cam.backgroundColor : new Color32(0, 0, 0, 255);
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y;
                    Color32 c = rt != null && sx < rt.width && sy < rt.height ? rt.m_pixels[sy * rt.width + sx] : screen;
                    c.a = 255;
                    m_pixels[(destY + y) * width + destX + x] = c;
                }
            }
        }

        /// <summary>
        /// Does nothing, as pixels are read straight from m_pixels; Unity uploads the changed
        /// pixels to the GPU here.
        /// </summary>
        public void Apply() { }

        public Color32[] GetPixels32()
        {
            return (Color32[])m_pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            Array.Copy(colors, m_pixels, Math.Min(colors.Length, m_pixels.Length));
        }

        public byte[] EncodeToJPG()
        {
            MemoryStream ms = new MemoryStream();
            new ImageWriter().WriteJpg(TopFirstRgba(), width, height, ColorComponents.RedGreenBlueAlpha, ms, 75);
            return ms.ToArray();
        }

        private byte[] TopFirstRgba()
        {
            byte[] data = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = m_pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            }
            return data;
        }
    }

    public class RenderTexture : Texture2D
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) : base(width, height) { }

        internal void Fill(Color color)
        {
            for (int i = 0; i < m_pixels.Length; i++)
                m_pixels[i] = color;
        }
    }

    public struct WebCamDevice
    {
        public string name;
    }

    /// <summary>The phone's one camera. Its frame is blank but for the picture the host holds
    /// before it, drawn at its own size in the middle.</summary>
    public class WebCamTexture : Texture
    {
        public int requestedWidth = 640;
        public int requestedHeight = 480;
        private bool m_playing;
        private bool m_started;

        public WebCamTexture() { }

        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
        }

        /// <summary>
        /// Always one device with a fixed name, where Unity lists the cameras the device really
        /// has.
        /// </summary>
        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera 0" } }; } }

        public override int width
        {
            // After Play the requested size is given exactly, where Unity may pick a nearby size
            // the camera supports.
            get { return m_started ? requestedWidth : 16; }
            set { requestedWidth = value; }
        }

        public override int height
        {
            get { return m_started ? requestedHeight : 16; }
            set { requestedHeight = value; }
        }

        public bool isPlaying { get { return m_playing; } }

        public void Play() { m_playing = m_started = true; }

        public void Pause() { m_playing = false; }

        public void Stop() { m_playing = false; }

        /// <summary>A block of the current frame, bottom row first.</summary>
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color32 blank = new Color32(255, 255, 255, 255);
            Color32[] picture = EngineHost.CameraPicture;
            int pw = EngineHost.CameraPictureWidth, ph = EngineHost.CameraPictureHeight;
            int left = (width - pw) / 2, top = (height - ph) / 2;
            Color[] block = new Color[blockWidth * blockHeight];
            for (int by = 0; by < blockHeight; by++)
            {
                for (int bx = 0; bx < blockWidth; bx++)
                {
                    int px = x + bx - left, py = height - 1 - (y + by) - top;
                    bool inside = picture != null && px >= 0 && px < pw && py >= 0 && py < ph;
                    block[by * blockWidth + bx] = inside ? picture[py * pw + px] : blank;
                }
            }
            return block;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // rect and pivot are ignored, so the sprite covers the whole texture and always has
            // the same name, where Unity cuts the sprite from rect around pivot.
            return new Sprite { texture = texture, name = "capture" };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }
}
