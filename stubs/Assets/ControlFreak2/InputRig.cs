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

        /// <summary>
        /// Presses a button ("Button1".."Button5"); the press is kept until it is read. Hidden
        /// controls cannot be pressed, and hiding them drops the presses not yet read.
        /// </summary>
        public void PressButton(string name)
        {
            if (isActiveAndEnabled)
            {
                _pressed.Add(name);
            }
        }

        private void OnDisable()
        {
            _pressed.Clear();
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
