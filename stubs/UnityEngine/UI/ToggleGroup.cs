// Stand-in for the Unity engine (UnityEngine.UI): ToggleGroup, which keeps at most one of its toggles on.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class ToggleGroup : MonoBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff = false;

        // Members are the enabled toggles whose group is this one (they register themselves).
        private readonly List<Toggle> _toggles = new List<Toggle>();

        /// <summary>Whether a click may turn the last on toggle off.</summary>
        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        /// <summary>Turns every other member off (each raising its onValueChanged).</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            _toggles.RemoveAll(t => t == null);
            foreach (Toggle other in _toggles.ToArray())
            {
                if (!ReferenceEquals(other, toggle))
                {
                    other.isOn = false;
                }
            }
        }
    }
}
