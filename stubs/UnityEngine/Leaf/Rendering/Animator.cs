// Stand-in for the Unity engine (UnityEngine): Animator, which records its parameters, layer weights and the last state played so they can be read back; no animation runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] private RuntimeAnimatorController m_Controller;

        // Runtime state, keyed by parameter hash (StringToHash); triggers are bools that stay set until reset.
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, float> _layerWeights = new Dictionary<int, float>();
        private string _currentState;

        /// <summary>Changing the controller starts over: parameters, layer weights and the played state are cleared.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                if (ReferenceEquals(m_Controller, value))
                {
                    return;
                }
                m_Controller = value;
                _bools.Clear();
                _floats.Clear();
                _layerWeights.Clear();
                _currentState = null;
            }
        }

        /// <summary>Stand-in API: the name of the state last passed to Play, or null.</summary>
        public string CurrentState
        {
            get { return _currentState; }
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

        public void Play(string stateName)
        {
            _currentState = stateName;
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }

        /// <summary>Sets the trigger; it reads as true through GetBool until ResetTrigger.</summary>
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { _bools[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { _bools[id] = false; }

        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex] = weight; }

        /// <summary>Layer 0 weighs 1 and other layers 0 until set.</summary>
        public float GetLayerWeight(int layerIndex)
        {
            float w;
            if (_layerWeights.TryGetValue(layerIndex, out w))
            {
                return w;
            }
            return layerIndex == 0 ? 1f : 0f;
        }
    }
}
