// Stand-in for Unity's UnityEngine.Object: names, instance ids, Destroy (end of frame), Instantiate (hierarchy clone), destroyed-equals-null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int nextId;
        internal int instanceId = ++nextId;
        internal bool isDestroyed;        // compares equal to null from now on
        internal bool destroyPending;     // Destroy called, takes effect at end of frame
        string m_Name = "";

        public HideFlags hideFlags { get; set; }

        public string name
        {
            get { var c = this as Component; return c != null && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
            set { var c = this as Component; if (c != null && (object)c.m_GameObject != null) c.m_GameObject.m_Name = value ?? ""; else m_Name = value ?? ""; }
        }
        internal string m_NameRaw { get { return m_Name; } set { m_Name = value ?? ""; } }

        public int GetInstanceID() { return instanceId; }
        internal void RenewId() { instanceId = ++nextId; }
        internal object CloneRaw() { return MemberwiseClone(); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { var o = other as Object; if ((object)o == null && other != null) return false; return this == o; }
        public override int GetHashCode() { return instanceId; }

        internal static bool Alive(Object o) { return (object)o != null && !o.isDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// allowDestroyingAssets is ignored here and the call goes to the same immediate destroy as
        /// the one-argument overload, whereas Unity refuses to destroy an asset unless this flag is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }

        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null); }
        public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, true, new ClonePose(position, rotation)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, true, new ClonePose(position, rotation)); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, false, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Instantiate(original, parent, worldPositionStays, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Instantiate(original, null, true, new ClonePose(position, rotation)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Instantiate(original, parent, true, new ClonePose(position, rotation)); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in FindObjectsOfType(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { var l = new List<T>(); foreach (var o in FindObjectsOfType(typeof(T))) l.Add((T)o); return l.ToArray(); }
        /// <summary>
        /// Only active GameObjects and the live components on them are searched, and disabled
        /// Behaviours are skipped, so types such as ScriptableObject or TextAsset yield nothing
        /// here, unlike Unity, which also returns other loaded objects of the type.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var l = new List<Object>();
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { l.Add(go); continue; }
                foreach (var c in go.m_Components)
                    if (Alive(c) && type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled)) l.Add(c);
            }
            return l.ToArray();
        }
    }

    internal struct ClonePose { public Vector3 position; public Quaternion rotation; public ClonePose(Vector3 p, Quaternion r) { position = p; rotation = r; } }
}
