// Stand-in for ControlFreak2's TouchButtonSpriteAnimator (the look of an on-screen button): keeps the
// sprite it was given.
using UnityEngine;

namespace ControlFreak2
{
    public class TouchButtonSpriteAnimator : MonoBehaviour
    {
        [SerializeField] private Sprite _sprite;

        public void SetSprite(Sprite sprite)
        {
            _sprite = sprite;
        }
    }
}
