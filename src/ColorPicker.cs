/*
 * Mixes two colors taken from gradients. SetColor1 sets the first color from a gradient position
 * or directly. SetColor2 sets the second color and how strongly it is blended in. Every change
 * raises its own event and then raises the mixed color.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColorPicker : MonoBehaviour {

    [SerializeField]
    private ColorEvent _onColor1Change;
    [SerializeField]
    private ColorEvent _onColor2Change;
    [SerializeField]
    private ColorEvent _onColorMixChange;

    [SerializeField]
    private Gradient _gradient1;
    [SerializeField]
    private Gradient _gradient2;

    private Color _color1;
    private Color _color2;
    private float _color2Strenght;

    public void SetColor1 (float amount) {
        _color1 = _gradient1.Evaluate( amount );
        _onColor1Change.Invoke( _color1 );
        MixColors();
    }

    public void SetColor2 (float amount) {
        _color2Strenght = amount;
        // Strength is twice the distance of the amount from 0.5: an amount of 0 or 1 gives full
        // strength, 0.5 gives none, and 0.25 and 0.75 both give 0.5.
        if ( _color2Strenght < 0.5f ) {
            _color2Strenght *= 2f;
            _color2Strenght = 1f - _color2Strenght;

        } else {
            _color2Strenght *= 2f;
            _color2Strenght -= 1f;
        }
        _color2 = _gradient2.Evaluate( amount );
        _onColor2Change.Invoke( _color2 );
        MixColors();
    }

    public void SetColor1 (Color color) {
        _color1 = color;
        _onColor1Change.Invoke( _color1 );
        MixColors();
    }

    private void MixColors () {
        var mix = Color.Lerp(_color1, _color2, _color2Strenght);
        
        _onColorMixChange.Invoke(mix);
    }

    [System.Serializable]
    public class ColorEvent : UnityEvent< Color > { }

}
