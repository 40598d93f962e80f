/*
 * A clickable color swatch that keeps a color and an index; a pointer click reports the color, the
 * index, and both together through three inspector-wired events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ColorBlockUI : MonoBehaviour, IPointerClickHandler {

    private Color _color;
    public Color Color {
        get { return Image.color; }
        // Without transparency, the incoming color is blended toward white by its own alpha and
        // then made opaque; for example, alpha 0.25 moves it a quarter of the way to white and
        // ends with alpha 1.
        set {
            if ( !_allowTransparency ) {
                var newValue = Color.Lerp(value, Color.white, value.a);
                newValue.a = 1f;
                value = newValue;
            }
            _color = value;
            if ( Image ) {
                Image.color = _color;
            }
        }
    }
    
    private Image _image;
    /// <summary>
    /// The Image is fetched lazily on first access, so the Color setter works even if it runs
    /// before any other setup.
    /// </summary>
    private Image Image {
        get {
            if ( !_image ) {
                _image = GetComponent<Image>();
            }

            return _image;
        }
    }

    private int _colorIndex;
    public int ColorIndex {
        get { return _colorIndex; }
        set { _colorIndex = value; }
    }

    [SerializeField]
    private bool _allowTransparency;

    [SerializeField]
    private ColorEvent _OnSelected;
    [SerializeField]
    private ColorIndexEvent _OnSelectedIndex;
    [SerializeField]
    private ColorIndexAdvanceEvent _OnSelectColorIndex;
        
    public void OnPointerClick (PointerEventData eventData) {
        _OnSelected.Invoke( _color );
        _OnSelectedIndex.Invoke( _colorIndex );
        _OnSelectColorIndex.Invoke( _colorIndex, _color );
    }

    [System.Serializable]
    public class  ColorEvent : UnityEvent< Color > { }
    [System.Serializable]
    public class  ColorIndexEvent : UnityEvent< int > { }
    [System.Serializable]
    public class  ColorIndexAdvanceEvent : UnityEvent< int, Color > { }
}
