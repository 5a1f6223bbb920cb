// Stand-in for the Unity engine's rendering, animation, audio and GUI types. It renders and plays
// nothing: these are placeholders holding what would be drawn or heard, and how long it would last.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        // The properties this stand-in holds.
        public bool HasProperty(string propertyName) { return propertyName == "_Color" || propertyName == "_MainTex"; }
    }

    public class Renderer : Component
    {
        // Which renderer made its own copies of mats (a copy made by Instantiate clones them again).
        static readonly ConditionalWeakTable<Renderer, Material[]> instanced = new ConditionalWeakTable<Renderer, Material[]>();
        Material[] mats;
        public bool enabled = true;

        public Material[] materials
        {
            get
            {
                Material[] own;
                if (!instanced.TryGetValue(this, out own) || own != mats)
                {
                    Material[] src = mats ?? new[] { new Material() };
                    mats = Array.ConvertAll(src, m => new Material(m));
                    instanced.AddOrUpdate(this, mats);
                }
                return mats;
            }
            set { mats = value; instanced.AddOrUpdate(this, mats); }
        }
        public Material material { get { return materials[0]; } set { materials = new[] { value }; } }
    }

    public class MeshRenderer : Renderer { }

    public class AnimationClip : Object
    {
        public float length { get; private set; }
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
    }

    // Plays named clips for their length in scaled time (Time.time).
    public class Animation : Behaviour
    {
        AnimationClip[] clips = new AnimationClip[0];
        AnimationClip current;
        float startTime;
        public AnimationClip clip;

        public void AddClip(AnimationClip clip, string newName)
        {
            var c = new AnimationClip(newName, clip.length);
            var list = new List<AnimationClip>(clips);
            list.RemoveAll(x => x.name == newName);
            list.Add(c);
            clips = list.ToArray();
        }

        AnimationClip Find(string name)
        {
            foreach (var c in clips) if (c.name == name) return c;
            return clip != null && clip.name == name ? clip : null;
        }

        bool Running(AnimationClip c)
        {
            return c != null && c == current && Time.time - startTime < c.length;
        }

        bool Play(AnimationClip c, string name)
        {
            if (c == null)
            {
                Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            // Playing a clip that is already playing does not restart it (Rewind does).
            if (!Running(c)) { current = c; startTime = Time.time; }
            return true;
        }

        public bool Play() { return Play(clip, "(default)"); }
        public bool Play(string animation) { return Play(Find(animation), animation); }
        public bool IsPlaying(string name) { return current != null && current.name == name && Running(current); }
        public bool isPlaying { get { return Running(current); } }
        public void Rewind() { if (Running(current)) startTime = Time.time; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int frequency { get; private set; }
        public AudioClip(string name, float length, int frequency = 44100) { this.name = name; this.length = length; this.frequency = frequency; }

        // Length from a WAV header; other formats are not read (length 0).
        internal static AudioClip FromFile(string name, byte[] d)
        {
            if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE")
                return new AudioClip(name, 0);
            int rate = 44100, byteRate = 0, dataSize = 0;
            for (int i = 12; i + 8 <= d.Length; i += 8 + BitConverter.ToInt32(d, i + 4) + (BitConverter.ToInt32(d, i + 4) & 1))
            {
                string id = Encoding.ASCII.GetString(d, i, 4);
                if (id == "fmt ") { rate = BitConverter.ToInt32(d, i + 12); byteRate = BitConverter.ToInt32(d, i + 16); }
                else if (id == "data") { dataSize = BitConverter.ToInt32(d, i + 4); break; }
            }
            return new AudioClip(name, byteRate > 0 ? (float)dataSize / byteRate : 0, rate);
        }
    }

    // Plays its clip for clip.length seconds of real time (scaled by pitch), endlessly when it loops.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        bool playing;
        float startPos, startReal;

        float Position { get { return playing ? startPos + (Time.realtimeSinceStartup - startReal) * pitch : startPos; } }
        public bool isPlaying { get { return playing && clip != null && (loop || Position < clip.length); } }

        public void Play()
        {
            if (playing) startPos = 0;
            startReal = Time.realtimeSinceStartup;
            playing = clip != null;
        }

        public void Stop() { playing = false; startPos = 0; }

        public int timeSamples
        {
            get
            {
                if (clip == null || (playing && !isPlaying)) return 0;
                float p = Position;
                if (loop && clip.length > 0) p %= clip.length;
                return (int)(p * clip.frequency);
            }
            set { startPos = clip == null ? 0 : (float)value / clip.frequency; startReal = Time.realtimeSinceStartup; }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    // Holds no pixels: nothing is ever rendered, so every image is blank.
    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }

        // Copies from RenderTexture.active, which holds nothing drawn: the pixels stay blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        // Uploads the pixels to the graphics card, of which there is none.
        public void Apply() { }

        // A real PNG of this size, all pixels zero (black, transparent when it has alpha).
        public byte[] EncodeToPNG()
        {
            bool rgb = format == TextureFormat.RGB24;
            int bpp = rgb ? 3 : 4;
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new MemoryStream();
            WriteBE(ihdr, width); WriteBE(ihdr, height);
            ihdr.Write(new byte[] { 8, (byte)(rgb ? 2 : 6), 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            var idat = new MemoryStream();
            using (var z = new ZLibStream(idat, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[1 + width * bpp];
                for (int y = 0; y < height; y++) z.Write(row);
            }
            Chunk(png, "IDAT", idat.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteBE(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, td, 0);
            data.CopyTo(td, 4);
            uint c = 0xFFFFFFFF;
            foreach (byte b in td)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            WriteBE(s, data.Length);
            s.Write(td);
            WriteBE(s, (int)~c);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public RenderTexture targetTexture;

        // Would draw the scene into targetTexture; nothing is drawn here.
        public void Render() { }

        // Screen px (origin bottom-left), z = distance in front of the camera, to world space (orthographic).
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * orthographicSize * aspect, (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class Sprite : Object { }

    public class GUISkin : Object { }

    // Immediate-mode GUI: draws nothing; a button is pressed when the host's click of this frame
    // (GUI coords, origin top-left) falls in its rect. The first such control takes the click.
    public static class GUI
    {
        public static GUISkin skin;
        // What the last OnGUI pass drew: texts and the drawn textures' names, for the host's look.
        public static readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();
        internal static bool Clicked(Rect r)
        {
            if (!Host.GuiClick.HasValue || !r.Contains(Host.GuiClick.Value)) return false;
            Host.GuiClick = null;
            return true;
        }
        public static void DrawTexture(Rect position, Texture image) { Shown.Add(image.name); }
        public static void Box(Rect position, string text) { Shown.Add(text); }
        public static bool Button(Rect position, string text) { Shown.Add(text); return Clicked(position); }
    }

    public class GUILayoutOption
    {
        internal float minWidth, minHeight;
    }

    // Stacks controls top-down from the screen's top-left, each as wide as the screen.
    public static class GUILayout
    {
        const float lineHeight = 20, spacing = 4;
        static float y;
        static int depth;

        static Rect Next(GUILayoutOption[] options)
        {
            float w = Screen.width, h = lineHeight;
            foreach (var o in options) { w = Math.Max(w, o.minWidth); h = Math.Max(h, o.minHeight); }
            var r = new Rect(0, y, w, h);
            y += h + spacing;
            return r;
        }

        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption { minWidth = minWidth }; }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption { minHeight = minHeight }; }
        public static void BeginVertical(params GUILayoutOption[] options) { if (depth++ == 0) y = 0; }
        public static void EndVertical() { depth--; }
        public static void Space(float pixels) { y += pixels; }
        public static void Label(string text, params GUILayoutOption[] options) { Next(options); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(Next(options)); }

        // A click on the slider sets the value at the clicked point.
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            Rect r = Next(options);
            Vector2? click = Host.GuiClick;
            if (!GUI.Clicked(r)) return value;
            return leftValue + (rightValue - leftValue) * Mathf.Clamp01((click.Value.x - r.x) / r.width);
        }
    }
}
