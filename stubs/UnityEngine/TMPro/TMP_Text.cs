// Stand-in for the Unity engine (TMPro): TMP_Text and TextMeshProUGUI, UI text holding its string.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string _text = "";

        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
