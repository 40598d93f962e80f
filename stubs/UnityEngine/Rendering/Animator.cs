// Stand-in for the Unity engine (UnityEngine): Animator, a plain holder of its controller; no animation runs,
// so parameters, triggers, layer weights and states asked for change nothing.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>The same name always gives the same id (32-bit FNV-1a of the UTF-16 code units).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261u;
                foreach (char c in name)
                {
                    hash = (hash ^ (byte)c) * 16777619u;
                    hash = (hash ^ (byte)(c >> 8)) * 16777619u;
                }
                return (int)hash;
            }
        }

        public void Play(string stateName) { }
        public void SetBool(string name, bool value) { }
        public void SetFloat(int id, float value) { }
        public void SetTrigger(string name) { }
        public void SetTrigger(int id) { }
        public void ResetTrigger(string name) { }
        public void SetLayerWeight(int layerIndex, float weight) { }
    }
}
