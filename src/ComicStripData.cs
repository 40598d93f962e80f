/*
 * Holds the data for one comic strip as an inspector-edited asset. It carries a prefab reference
 * plus the strip content: the panels, each with an image and text blocks; the fade speed and
 * colour used between panels; and the action to run once the last panel has passed.
 */
using UnityEngine;

public class ComicStripData : ScriptableObject
{
    // comic strip prefab
    [SerializeField] ResourceAsset _strip;
    public ResourceAsset Strip
    {
        get
        {
            return _strip;
        }
    }

    // strip content
    [SerializeField] StripData _stripInfo;
    public StripData StripInfo
    {
        get
        {
            return _stripInfo;
        }
    }

    #region internal classes
    [System.Serializable]
    public class StripData
    {
        // end comic action
        [SerializeField] finishAction _finishAction;
        /// <summary>
        /// ComicStrip adds deltaTime × speed × 2 to the overlay alpha each frame, so at 1 each fade
        /// in or out lasts about half a second.
        /// </summary>
        [SerializeField]
        float _transitionSpeed = 1f;
        public float TransitionSpeed
        {
            get
            {
                return _transitionSpeed;
            }
        }

        [SerializeField]
        Color _transitionColor = Color.black;
        public Color TransitionColor
        {
            get
            {
                return _transitionColor;
            }
        }
        // panels
        [SerializeField] PanelData[] _panels;

        public PanelData[] Panels
        {
            get
            {
                return _panels;
            }
        }

        public finishAction FinishAction
        {
            get
            {
                return _finishAction;
            }
        }

        [System.Serializable]
        public class PanelData
        {
            [SerializeField]
            Sprite _image;

            public Sprite Image
            {
                get
                {
                    return _image;
                }
            }
            // text
            [SerializeField, TextArea] string[] _textBlocks;

            /// <summary>
            /// ComicPanel shows these one at a time; advancing past the last one moves the strip on
            /// to the next panel.
            /// </summary>
            public string[] TextBlocks
            {
                get
                {
                    return _textBlocks;
                }
            }
        }
    }

    /// <summary>
    /// None matches no case in ComicStrip.Finish, so the strip just ends with no follow-up
    /// navigation.
    /// </summary>
    public enum finishAction
    {
        None,// default
        GoLastLevel,
        BackToMap
    }
    #endregion
}
