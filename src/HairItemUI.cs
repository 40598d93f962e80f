using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Hair choice entry; a null hair shows an empty, fully transparent icon, a hair its opaque icon.
/// </summary>
public class HairItemUI : MonoBehaviour {

    private Hair _hair;
    [SerializeField]
    private Image _icon;
    
    public void Setup (Hair hair) {
        _hair = hair;
        
        Sprite icon = null;
        var color = _icon.color;
        
        if ( _hair ) {
            icon = _hair.Icon;
            color.a = 1f;
        } else {
            color.a = 0f;
        }
        
        _icon.sprite = icon;

        _icon.color = color;
    }

    [SerializeField]
    private HairEvent _onSelect;

    /// <summary>
    /// Only selection fires the event; deselection does nothing.
    /// </summary>
    public void Select (bool select) {
        if ( select ) {
            _onSelect.Invoke( _hair );
        }
    }
    
    [System.Serializable]
    public class HairEvent : UnityEvent< Hair > { }
}
