// Stand-in for XftWeapon's XWeaponTrail (a weapon swing trail renderer): keeps whether the trail is
// shown and fades it out over the time StopSmoothly gives.
using UnityEngine;

namespace XftWeapon
{
    public class XWeaponTrail : MonoBehaviour
    {
        private float _fadeLeft;

        public bool Active { get; private set; }
        public bool Fading { get; private set; }

        public void Activate()
        {
            Active = true;
            Fading = false;
            _fadeLeft = 0f;
        }

        public void Deactivate()
        {
            Active = false;
            Fading = false;
            _fadeLeft = 0f;
        }

        public void StopSmoothly(float fadeTime)
        {
            if (!Active || Fading)
            {
                return;
            }
            if (fadeTime <= 0f)
            {
                Deactivate();
                return;
            }
            Fading = true;
            _fadeLeft = fadeTime;
        }

        private void Update()
        {
            if (!Fading)
            {
                return;
            }
            _fadeLeft -= Time.deltaTime;
            if (_fadeLeft <= 0f)
            {
                Deactivate();
            }
        }
    }
}
