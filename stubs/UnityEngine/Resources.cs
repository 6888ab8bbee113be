// Stand-in for Unity's Resources and TextAsset: data from Resources/<path>.json|.txt beside the Game assembly, prefabs built from Layout.json, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return m_Bytes; } }
        public long dataSize { get { return m_Bytes.Length; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        static readonly ConditionalWeakTable<Object, string> paths = new ConditionalWeakTable<Object, string>();

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>The Resources path an asset was loaded from (null for others).</summary>
        public static string PathOf(Object asset) { string p; return (object)asset != null && paths.TryGetValue(asset, out p) ? p : null; }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;
            var t = systemTypeInstance ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go;
                if (!templates.TryGetValue(path, out go) || !Object.Alive(go))
                {
                    go = Layout.BuildTemplate(path, t);
                    if ((object)go == null) return null;
                    templates[path] = go;
                    paths.AddOrUpdate(go, path);
                }
                return t == typeof(GameObject) ? (Object)go : go.GetComponent(t);
            }
            string key = t.FullName + "|" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && Object.Alive(o)) return o;
            o = LoadAsset(path, t);
            if ((object)o != null) { cache[key] = o; paths.AddOrUpdate(o, path); }
            return o;
        }

        static string FindFile(string path, params string[] extensions)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            var file = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var e in extensions) { var p = Path.Combine(dir, file + e); if (File.Exists(p)) return p; }
            return null;
        }
        static string AnyFile(string path)
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            var file = Path.GetFileName(path);
            return Directory.GetFiles(dir, file + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f.EndsWith(".txt") ? 0 : f.EndsWith(".json") ? 1 : 2).FirstOrDefault();
        }

        static Object LoadAsset(string path, Type t)
        {
            var last = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(ScriptableObject) && !t.IsAbstract)
            {
                var f = FindFile(path, ".json", ".asset.json");
                if (f == null) return null;
                var so = ScriptableObject.CreateRaw(t);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(f), so);
                so.name = last;
                return so;
            }
            if (t == typeof(TextAsset) || t == typeof(Object))
            {
                var f = AnyFile(path);
                if (f == null)
                {
                    if (t == typeof(Object)) { var go = Load(path, typeof(GameObject)); return go; }
                    return null;
                }
                return new TextAsset(File.ReadAllBytes(f)) { name = last };
            }
            // Any other type gets a fresh blank asset whether or not a file exists at the path,
            // whereas Unity's Resources.Load returns null when no asset is found.
            return BlankAsset(t, last, 0);
        }

        // a blank asset (art and the like) named as given; null for types that cannot be made
        internal static Object BlankAsset(Type t, string name, int depth)
        {
            if (t.IsAbstract || t == typeof(Object)) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(t)) { var so = ScriptableObject.CreateRaw(t); so.name = name; return so; }
            try { var o = (Object)Serial.New(t); o.name = name; return o; }
            catch (Exception e) { Debug.LogWarning("Resources: cannot make a blank " + t.Name + ": " + e.Message); return null; }
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Root, path.Trim('/'));
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).Select(f => Load<T>(path.Trim('/') + "/" + Path.GetFileNameWithoutExtension(f))).Where(x => x != null).ToArray();
        }
        /// <summary>
        /// This stub does nothing here and the asset stays in the cache, so a later Load returns
        /// the same object, while Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        /// <summary>
        /// The operation comes back already complete and nothing is unloaded, whereas Unity frees
        /// unused assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }

        internal static void Reset()
        {
            foreach (var go in templates.Values) if (Object.Alive(go)) Engine.DestroyNow(go);
            templates.Clear(); cache.Clear();
        }
    }
}
