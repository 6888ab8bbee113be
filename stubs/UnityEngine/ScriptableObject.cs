// Stand-in for Unity's ScriptableObject: a data asset; CreateInstance calls Awake and OnEnable.
using System;

namespace UnityEngine
{
    /// <summary>
    /// SetDirty does nothing in this stub; in Unity it marks the object as changed.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(string className)
        {
            var t = Layout.FindType(className);
            return t == null ? null : CreateInstance(t);
        }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Call(so, "Awake");
            Engine.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        internal static ScriptableObject CreateRaw(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
        public void SetDirty() { }
    }
}
