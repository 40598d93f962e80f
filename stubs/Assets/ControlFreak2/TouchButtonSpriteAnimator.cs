// Stand-in for ControlFreak2's TouchButtonSpriteAnimator (the look of an on-screen button): nothing is
// drawn here, so the sprite it is given changes nothing.
using UnityEngine;

namespace ControlFreak2
{
    public class TouchButtonSpriteAnimator : MonoBehaviour
    {
        public void SetSprite(Sprite sprite)
        {
        }
    }
}
