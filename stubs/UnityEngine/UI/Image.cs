// Stand-in for the Unity engine (UnityEngine.UI): Image, a UI picture holding its sprite, override sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;
        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>The sprite shown instead of sprite while set; reads as sprite when none is set.</summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : m_Sprite; }
            set { _overrideSprite = value; }
        }

        /// <summary>Filled part in [0, 1].</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
