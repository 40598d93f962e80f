// Stand-in for the Unity engine (UnityEngine.Serialization): FormerlySerializedAs, the old serialized name of a field.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        private readonly string _oldName;

        public FormerlySerializedAsAttribute(string oldName)
        {
            _oldName = oldName;
        }

        public string oldName
        {
            get { return _oldName; }
        }
    }
}
