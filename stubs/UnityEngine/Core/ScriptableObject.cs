// Stand-in for the Unity engine (UnityEngine): ScriptableObject (data assets).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        /// <summary>A new instance with Unity's serialization defaults applied.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(instance);
            return instance;
        }
    }
}
