// Stand-in for ControlFreak2's InputRig (the on-screen touch controls): holds the axes and the button
// presses the host makes; the fighting engine reads them each fixed step.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    public class InputRig : MonoBehaviour
    {
        private readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private readonly HashSet<string> _pressed = new HashSet<string>();

        /// <summary>Presses a button ("Button1".."Button5"); the press is kept until it is read.</summary>
        public void PressButton(string name)
        {
            _pressed.Add(name);
        }

        /// <summary>Sets an axis ("Horizontal", "Vertical"); it keeps its value until set again.</summary>
        public void SetAxis(string name, float value)
        {
            _axes[name] = value;
        }

        public float GetAxis(string name)
        {
            float value;
            return name != null && _axes.TryGetValue(name, out value) ? value : 0f;
        }

        /// <summary>Whether the button was pressed since the last read; reading clears the press.</summary>
        public bool ReadButton(string name)
        {
            return name != null && _pressed.Remove(name);
        }
    }
}
