// Stand-in for Unity's media and art: Camera, Animator (plays states from Resources/<controller path>.json), AudioSource/AudioListener/AudioClip, ParticleSystem, VideoPlayer, Sprite, Texture, Material, WWW (a file:// URL read): state only, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Returns a new shader for any name, even one that does not exist, while Unity returns
        /// null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public virtual int width { get { return m_Width; } set { m_Width = value; } }
        public virtual int height { get { return m_Height; } set { m_Height = value; } }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        // takes the size from a PNG or JPEG header; no pixels are kept
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte m = data[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        m_Height = (data[i + 5] << 8) | data[i + 6];
                        m_Width = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + ((data[i + 2] << 8) | data[i + 3]);
                }
            }
            return false;
        }
        /// <summary>
        /// Does nothing, since no pixels are kept, while Unity uploads the changed pixels to the
        /// GPU.
        /// </summary>
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; this.depth = depth; }
        public int depth { get; set; }
        public bool Create() { return true; }
        public void Release() { }
        /// <summary>
        /// Always true here, even after Release; in Unity it is false until the texture is created
        /// and again after Release.
        /// </summary>
        public bool IsCreated() { return true; }
    }

    public class Sprite : Object
    {
        internal Texture2D m_Texture;
        internal Rect m_Rect;
        internal Vector2 m_Pivot;
        internal float m_PixelsPerUnit = 100f;

        protected Sprite() { }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
        public Rect textureRect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
        public float pixelsPerUnit { get { return m_PixelsPerUnit; } }
        public Vector4 border { get { return Vector4.zero; } }
        /// <summary>
        /// Centred on the origin whatever the pivot, unlike Unity, where the bounds are shifted so
        /// the pivot sits at the origin; a 200 by 100 rect at 100 pixels per unit gives a size of 2
        /// by 1.
        /// </summary>
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f)); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException("texture");
            return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_PixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            // Copies only the shader, colour, main texture with its offset and scale, and the
            // name, while Unity copies every property of the source material.
            shader = source.shader; color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; name = source.name;
        }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        /// <summary>
        /// The property name is ignored, so both methods use the main texture offset, whereas Unity
        /// reads and writes the named texture property.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) { mainTextureOffset = value; }
        public Vector2 GetTextureOffset(string name) { return mainTextureOffset; }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; } = -1f;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // the enabled camera of an active object tagged MainCamera, else the first such camera; null when none
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var go in Engine.LiveObjects())
                {
                    if (!go.activeInHierarchy) continue;
                    var c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.CompareTag("MainCamera")) return c;
                    // Falls back to the first enabled camera without the tag, whereas Unity's
                    // Camera.main is null when no enabled camera is tagged MainCamera.
                    if (first == null) first = c;
                }
                return first;
            }
        }
        public static Camera current { get { return main; } }

        // nothing is projected: points pass through unchanged
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToViewportPoint(Vector3 position) { return Screen.width == 0 || Screen.height == 0 ? position : new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }
    }

    public class RuntimeAnimatorController : Object
    {
        /// <summary>
        /// Always empty here, while Unity lists the clips the controller uses.
        /// </summary>
        public AnimationClip[] animationClips { get { return new AnimationClip[0]; } }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name, m_Path;
        internal float m_NormalizedTime, m_Length, m_Speed;
        internal bool m_Loop;
        internal string m_StateName;

        public int fullPathHash { get { return m_Path; } }
        public int shortNameHash { get { return m_Name; } }
        public int nameHash { get { return m_Path; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }
        public int tagHash { get { return 0; } }
        public bool IsName(string name) { return name != null && (name == m_StateName || name.EndsWith("." + m_StateName) || Animator.StringToHash(name) == m_Name); }
        /// <summary>
        /// States carry no tag here, so this is always false and tagHash is 0; Unity compares the
        /// tag set on the state.
        /// </summary>
        public bool IsTag(string tag) { return false; }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public float time { get; set; }
    }

    // Plays a state for the length and with the events that the controller's data gives:
    // Resources/<path the controller was loaded from>.json, {"states":[{"name","length","loop","events":[{"time","function",
    // "stringParameter","intParameter","floatParameter"}]}]}. No data, or no such state: nothing happens.
    public class Animator : Behaviour
    {
        sealed class StateData
        {
            public string name; public float length; public bool loop;
            public List<AnimationEvent> events = new List<AnimationEvent>();
        }

        static readonly Dictionary<string, Dictionary<string, StateData>> s_DataCache = new Dictionary<string, Dictionary<string, StateData>>();
        static readonly List<Animator> s_Playing = new List<Animator>();
        static bool s_Hooked;

        RuntimeAnimatorController m_Controller;
        readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
        StateData m_State;
        string m_StateName;
        float m_Time;       // seconds into the state
        int m_NextEvent;    // index of the next event to fire in this loop

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public bool isInitialized { get { return m_Controller != null; } }
        public int layerCount { get { return 1; } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { if (ReferenceEquals(m_Controller, value)) return; m_Controller = value; Halt(); }
        }

        public static int StringToHash(string name)
        {
            // Unity uses CRC32 of the name; a stable hash is all the callers need
            uint h = 0xFFFFFFFF;
            foreach (char ch in name ?? "")
            {
                h ^= ch;
                for (int k = 0; k < 8; k++) h = (h & 1) != 0 ? (h >> 1) ^ 0xEDB88320u : h >> 1;
            }
            return (int)~h;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        /// <summary>
        /// The layer is ignored because there is one layer; a name such as "Base Layer.Jump" that
        /// is not a key is retried as "Jump", and a state that is still not found does nothing,
        /// where Unity logs a warning.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var data = StatesOf(m_Controller);
            StateData s = null;
            if (data == null || stateName == null || !data.TryGetValue(stateName, out s))
            {
                if (data != null && stateName != null) { var dot = stateName.LastIndexOf('.'); if (dot >= 0) data.TryGetValue(stateName.Substring(dot + 1), out s); }
                if (s == null) return;
            }
            m_State = s;
            m_StateName = s.name;
            float nt = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            m_Time = nt * s.length;
            m_NextEvent = 0;
            while (m_NextEvent < s.events.Count && s.events[m_NextEvent].time < m_Time) m_NextEvent++;
            Hook();
            if (!s_Playing.Contains(this)) s_Playing.Add(this);
        }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f)
        {
            Play(stateName, layer, 0f);
            if (m_State != null && m_State.length > 0f) Play(stateName, layer, fixedTime / m_State.length);
        }
        /// <summary>
        /// Jumps straight to the state with no blend, so IsInTransition stays false, while Unity
        /// blends over the given duration.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { Play(stateName, layer, normalizedTimeOffset); }

        /// <summary>
        /// Stays set until ResetTrigger or Rebind, since no transition here reads it, while in
        /// Unity a transition that uses the trigger clears it.
        /// </summary>
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { m_Params.Remove(StringToHash(name)); }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
        public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
        /// <summary>
        /// Damping is ignored and the value is set at once, while Unity moves it toward the value
        /// over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public bool GetBool(string name) { object v; return m_Params.TryGetValue(StringToHash(name), out v) && v is bool && (bool)v; }
        public int GetInteger(string name) { object v; return m_Params.TryGetValue(StringToHash(name), out v) && v is int ? (int)v : 0; }
        public float GetFloat(string name) { object v; return m_Params.TryGetValue(StringToHash(name), out v) && v is float ? (float)v : 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var i = new AnimatorStateInfo { m_Speed = 1f };
            if (m_State == null) return i;
            i.m_StateName = m_StateName;
            i.m_Name = StringToHash(m_StateName);
            i.m_Path = StringToHash("Base Layer." + m_StateName);
            i.m_Length = m_State.length;
            i.m_Loop = m_State.loop;
            // A looping state stays below 1 because Advance wraps the time, while in Unity the
            // whole part counts completed loops; a state of zero length reports 1.
            i.m_NormalizedTime = m_State.length > 0f ? m_Time / m_State.length : 1f;
            return i;
        }
        public bool IsInTransition(int layerIndex) { return false; }
        public void Rebind() { Halt(); m_Params.Clear(); }
        public void Update(float deltaTime) { Advance(deltaTime); }

        void Halt() { m_State = null; m_StateName = null; m_Time = 0f; m_NextEvent = 0; s_Playing.Remove(this); }

        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            PlayerLoop.Update += Tick;
            PlayerLoop.Reset += () => { s_Playing.Clear(); s_DataCache.Clear(); };
        }

        static void Tick()
        {
            foreach (var a in s_Playing.ToArray())
            {
                if (!Alive(a)) { s_Playing.Remove(a); continue; }
                if (!a.isActiveAndEnabled) continue;   // an animator does not run while disabled or inactive
                // AnimatePhysics advances by the frame's delta here, where Unity steps such an
                // animator with physics in the fixed update.
                var dt = a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
                var anim = a;
                Engine.Safe(() => anim.Advance(dt));
            }
        }

        // moves the state on by dt seconds and fires the events it passes (each once per loop)
        void Advance(float dt)
        {
            var s = m_State;
            if (s == null) return;
            m_Time += dt * speed;
            while (true)
            {
                while (m_NextEvent < s.events.Count && s.events[m_NextEvent].time <= m_Time + 1e-4f)
                {
                    var e = s.events[m_NextEvent++];
                    Fire(e);
                    if (m_State != s || !Alive(this)) return;   // an event may have started another state
                }
                if (!s.loop || s.length <= 0f || m_Time < s.length) break;
                m_Time -= s.length;
                m_NextEvent = 0;
            }
            if (!s.loop && m_Time >= s.length) { m_Time = s.length; if (m_NextEvent >= s.events.Count) s_Playing.Remove(this); }
        }

        // like Unity's AnimationEvent: the method by name on the object's scripts, its parameter from the event
        void Fire(AnimationEvent e)
        {
            bool any = false;
            foreach (var c in gameObject.m_Components.ToArray())
            {
                if (!Alive(c) || !(c is MonoBehaviour)) continue;
                var m = FindEventMethod(c.GetType(), e.functionName);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                object[] args = null;
                if (ps.Length == 1)
                {
                    var pt = ps[0].ParameterType;
                    if (pt == typeof(string)) args = new object[] { e.stringParameter };
                    else if (pt == typeof(int)) args = new object[] { e.intParameter };
                    else if (pt == typeof(float)) args = new object[] { e.floatParameter };
                    else if (pt == typeof(AnimationEvent)) args = new object[] { e };
                    else if (pt.IsEnum) args = new object[] { Enum.ToObject(pt, e.intParameter) };
                    else args = new object[] { e.objectReferenceParameter };
                }
                try { m.Invoke(c, args); }
                catch (Exception ex) { Engine.Report(ex); }
            }
            if (!any) Debug.LogError("'" + gameObject.name + "' AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
        }

        static MethodInfo FindEventMethod(Type type, string name)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(all))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) return m;
            return null;
        }

        static Dictionary<string, StateData> StatesOf(RuntimeAnimatorController controller)
        {
            if (controller == null) return null;
            var path = Resources.PathOf(controller) ?? controller.name;
            if (string.IsNullOrEmpty(path)) return null;
            Dictionary<string, StateData> d;
            if (s_DataCache.TryGetValue(path, out d)) return d;
            d = null;
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (File.Exists(file))
            {
                try { d = Parse(File.ReadAllText(file)); }
                catch (Exception ex) { Debug.LogError("Animator: cannot read " + path + ".json: " + ex.Message); }
            }
            s_DataCache[path] = d;
            return d;
        }

        static Dictionary<string, StateData> Parse(string json)
        {
            var d = new Dictionary<string, StateData>();
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
            {
                JsonElement states;
                if (!doc.RootElement.TryGetProperty("states", out states) || states.ValueKind != JsonValueKind.Array) return d;
                foreach (var st in states.EnumerateArray())
                {
                    var s = new StateData { name = Str(st, "name"), length = Num(st, "length"), loop = Bool(st, "loop") };
                    JsonElement evs;
                    if (st.TryGetProperty("events", out evs) && evs.ValueKind == JsonValueKind.Array)
                        foreach (var ev in evs.EnumerateArray())
                            s.events.Add(new AnimationEvent
                            {
                                time = Num(ev, "time"), functionName = Str(ev, "function"), stringParameter = Str(ev, "stringParameter"),
                                intParameter = (int)Num(ev, "intParameter"), floatParameter = Num(ev, "floatParameter")
                            });
                    s.events.Sort((a, b) => a.time.CompareTo(b.time));
                    if (s.name != null) d[s.name] = s;
                }
            }
            return d;
        }
        static string Str(JsonElement e, string p) { JsonElement v; return e.TryGetProperty(p, out v) && v.ValueKind == JsonValueKind.String ? v.GetString() : ""; }
        static float Num(JsonElement e, string p) { JsonElement v; return e.TryGetProperty(p, out v) && v.ValueKind == JsonValueKind.Number ? (float)v.GetDouble() : 0f; }
        static bool Bool(JsonElement e, string p) { JsonElement v; return e.TryGetProperty(p, out v) && v.ValueKind == JsonValueKind.True; }
    }

    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
        public int samples { get; internal set; }
        public int channels { get; internal set; } = 1;
        public int frequency { get; internal set; } = 44100;
    }

    public sealed class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
        /// <summary>
        /// Nothing here reads it, while in Unity it pauses every AudioSource that does not set
        /// ignoreListenerPause.
        /// </summary>
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_Volume = 1f;
        bool m_Playing, m_Paused;
        float m_StartTime, m_PausedAt;

        public AudioClip clip { get; set; }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerPause { get; set; }
        /// <summary>
        /// For a looping clip this runs past the clip length, where Unity's time wraps within the
        /// clip; pitch is not applied.
        /// </summary>
        public float time { get { return !m_Playing ? 0f : m_Paused ? m_PausedAt : Time.time - m_StartTime; } set { m_StartTime = Time.time - value; } }

        // playing from Play until Stop or Pause, or until a non-looping clip has run its length
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null || !isActiveAndEnabled) return false;
                return loop || Time.time - m_StartTime < clip.length;
            }
        }
        public void Play() { if (!isActiveAndEnabled) return; m_Playing = true; m_Paused = false; m_StartTime = Time.time; }
        /// <summary>
        /// The delay is ignored and the clip starts at once, while Unity waits that many samples at
        /// 44.1 kHz.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); m_StartTime += delay; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_Playing = false; m_Paused = false; }
        public void Pause() { if (m_Playing && !m_Paused) { m_Paused = true; m_PausedAt = Time.time - m_StartTime; } }
        public void UnPause() { if (m_Paused) { m_Paused = false; m_StartTime = Time.time - m_PausedAt; } }
        /// <summary>
        /// Creates nothing here, while Unity makes a temporary object with an AudioSource that
        /// plays the clip and is destroyed when it ends.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        bool m_Playing, m_Paused;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing && !m_Paused; } }
        public bool isEmitting { get { return isPlaying; } }
        /// <summary>
        /// Always 0, because Play and Emit create no particles, while Unity counts the live
        /// particles.
        /// </summary>
        public int particleCount { get { return 0; } }
        public float time { get; set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { Each(withChildren, p => { p.m_Playing = true; p.m_Paused = false; }); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => { p.m_Playing = false; p.m_Paused = false; }); }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { Stop(withChildren); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { Each(withChildren, p => { if (p.m_Playing) p.m_Paused = true; }); }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public void Emit(int count) { }

        void Each(bool withChildren, Action<ParticleSystem> a)
        {
            if (!withChildren || (object)gameObject == null) { a(this); return; }
            foreach (var p in gameObject.GetComponentsInChildren<ParticleSystem>(true)) a(p);
        }
    }

    // never reaches a network: done at once, with an error and no texture; a file:// URL is read from the disk
    // (its texture takes the image's size, see Texture2D.LoadImage)
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            if (url != null && url.StartsWith("file://") && File.Exists(url.Substring(7))) bytes = File.ReadAllBytes(url.Substring(7));
            else error = "Cannot connect to destination host (no network in this player)";
        }
        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public Texture2D texture { get { if (error != null) return null; var t = new Texture2D(8, 8); t.LoadImage(bytes); return t; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public byte[] bytes { get; private set; } = new byte[0];
        public override bool keepWaiting { get { return false; } }
        public void Dispose() { }
        /// <summary>
        /// Spaces become %20 here, while Unity's EscapeURL writes them as +.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
    }
}

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public sealed class VideoClip : Object
    {
        public double length { get; internal set; }
        public string originalPath { get; internal set; }
    }

    // state only; Prepare (or Play) with a url or a clip raises prepareCompleted on the next frame; the video never reaches its end
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;

        bool m_Playing, m_Paused, m_Prepared, m_Preparing;
        string m_Url;
        VideoClip m_Clip;

        public VideoSource source { get; set; }
        public string url { get { return m_Url; } set { m_Url = value; source = VideoSource.Url; m_Prepared = false; } }
        public VideoClip clip { get { return m_Clip; } set { m_Clip = value; source = VideoSource.VideoClip; m_Prepared = false; } }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public RenderTexture targetTexture { get; set; }
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.RenderTexture;
        public Texture texture { get { return targetTexture; } }
        public double time { get; set; }
        public long frame { get; set; }
        public ulong frameCount { get { return 0; } }
        /// <summary>
        /// A url source has length 0 here, since only a clip carries one, while Unity gives the url
        /// video's length once it is prepared.
        /// </summary>
        public double length { get { return m_Clip == null ? 0 : m_Clip.length; } }
        public bool isPrepared { get { return m_Prepared; } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }

        bool HasSource { get { return source == VideoSource.Url ? !string.IsNullOrEmpty(m_Url) : m_Clip != null; } }

        public void Prepare()
        {
            if (m_Prepared || m_Preparing || !HasSource) return;
            m_Preparing = true;
            Action once = null;
            once = () =>
            {
                PlayerLoop.Update -= once;
                if (!m_Preparing || !Alive(this)) return;
                m_Preparing = false;
                m_Prepared = true;
                var h = prepareCompleted; if (h != null) h(this);
                if (m_Playing && !m_Paused) { var s = started; if (s != null) s(this); }
            };
            PlayerLoop.Update += once;
        }
        public void Play()
        {
            if (!HasSource) return;
            m_Playing = true; m_Paused = false;
            // When the player is already prepared, this raises no started event, while Unity
            // raises started whenever playback begins.
            if (!m_Prepared) Prepare();
        }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void Stop() { m_Playing = false; m_Paused = false; m_Prepared = false; m_Preparing = false; time = 0; frame = 0; }
    }
}
