// Stand-in for Unity's UnityEngine.GameObject: components, activation (activeSelf/activeInHierarchy with lifecycle calls), Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal string m_Name { get { return m_NameRaw; } set { m_NameRaw = value; } }
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool isTemplate;         // a prefab asset: never awake, not part of any scene
        internal bool keepOnLoad;         // DontDestroyOnLoad
        internal Transform m_Transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            m_Name = name ?? "";
            Engine.Register(this);
            // Each object gets a RectTransform in this stub, where Unity gives a new object a
            // plain Transform.
            m_Transform = (Transform)AddComponentRaw(typeof(RectTransform));
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool template)
        {
            m_Name = name ?? "";
            isTemplate = template;
            Engine.Register(this);
            m_Transform = (Transform)AddComponentRaw(typeof(RectTransform));
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Compares any string here, while Unity logs an error when the tag is not defined in the
        /// Tag Manager.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }
        public bool isStatic { get; set; }

        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (isTemplate || isDestroyed) return false;
                for (var t = m_Transform; (object)t != null; t = t.m_Parent) if (!t.m_GameObject.m_Active) return false;
                return true;
            }
        }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (m_Active == value || isDestroyed) return;
            bool was = activeInHierarchy;
            m_Active = value;
            bool now = activeInHierarchy;
            if (was != now) Engine.HierarchyActivationChanged(this, now);
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || componentType.IsAbstract) return null;
            if (typeof(Transform).IsAssignableFrom(componentType)) return GetComponent(componentType);
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = AddComponentRaw(componentType);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { var c = GetComponent(typeof(T)); return c == null ? default(T) : (T)(object)c; }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (Alive(c) && c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (var c in m_Components) if (Alive(c) && type.IsInstanceOfType(c)) l.Add(c); return l.ToArray(); }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_Components) if (Alive(c) && c is T) l.Add((T)(object)c); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !isTemplate) return null;
            var c = GetComponent(type); if (c != null) return c;
            foreach (var ch in m_Transform.m_Children)
            {
                if (!Alive(ch)) continue;
                if (!includeInactive && !ch.m_GameObject.m_Active) continue;
                var r = ch.m_GameObject.GetComponentInChildren(type, includeInactive); if (r != null) return r;
            }
            return null;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { var c = GetComponentInChildren(typeof(T), includeInactive); return c == null ? default(T) : (T)(object)c; }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>(); CollectInChildren(this, typeof(T), includeInactive, l, true); return l.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var l = new List<Component>(); CollectInChildren(this, type, includeInactive, l, true); return l.ToArray();
        }
        static void CollectInChildren<T>(GameObject go, Type type, bool includeInactive, List<T> l, bool top)
        {
            if (!includeInactive && !go.m_Active) return;
            foreach (var c in go.m_Components) if (Alive(c) && type.IsInstanceOfType(c)) l.Add((T)(object)c);
            foreach (var ch in go.m_Transform.m_Children) if (Alive(ch)) CollectInChildren(ch.m_GameObject, type, includeInactive, l, false);
        }
        public T GetComponentInParent<T>() { var c = GetComponentInParent(typeof(T)); return c == null ? default(T) : (T)(object)c; }
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; (object)t != null; t = t.m_Parent) { var c = t.m_GameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (var t = m_Transform; (object)t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) l.AddRange(t.m_GameObject.GetComponents<T>());
            return l.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool any = false;
            for (var t = m_Transform; (object)t != null; t = t.m_Parent) if (t.m_GameObject.activeInHierarchy) any |= Engine.SendMessageTo(t.m_GameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = Broadcast(this, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        static bool Broadcast(GameObject go, string m, object p)
        {
            if (!go.activeInHierarchy) return false;
            bool any = Engine.SendMessageTo(go, m, p);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) if (Alive(ch)) any |= Broadcast(ch.m_GameObject, m, p);
            return any;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool path = name.Contains("/");
            foreach (var go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (!path) { if (go.m_Name == name) return go; continue; }
                if ((object)go.m_Transform.m_Parent != null && !name.StartsWith("/")) continue;
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                if (go.m_Name != parts[0]) continue;
                if (parts.Length == 1) return go;
                var t = go.m_Transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply finds nothing here, unlike Unity, which throws a
            // UnityException.
            foreach (var go in Engine.LiveObjects()) if (go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
        /// <summary>
        /// As with FindGameObjectWithTag, a tag that is not defined gives an empty array here
        /// rather than Unity's UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>(); foreach (var go in Engine.LiveObjects()) if (go.activeInHierarchy && go.tag == tag) l.Add(go); return l.ToArray();
        }
    }
}
