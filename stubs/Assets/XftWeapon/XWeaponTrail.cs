// Stand-in for XftWeapon's XWeaponTrail (a weapon swing trail renderer): no renderer here, so showing,
// hiding and fading the trail draw nothing.
using UnityEngine;

namespace XftWeapon
{
    public class XWeaponTrail : MonoBehaviour
    {
        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        public void StopSmoothly(float fadeTime)
        {
        }
    }
}
