/*
 * A pooled floating label. Each SetText resets its text, color, position and lifetime and picks a
 * random unit direction. Update then moves it along that direction at a fixed speed, and once the
 * lifetime runs out it hands itself back to the game manager.
 */
using TMPro;
using UnityEngine;


public class FloatingText : MonoBehaviour {

    private TextMeshProUGUI _text;
    private Vector2 _direction;
    private RectTransform _rectTransform;

    [SerializeField]
    private float _speed;
    [SerializeField]
    private float _lifeTime;
    private float _currentLifeTime;

    void Awake() {
        Setup();
    }

    private Color _originalColor;
    private bool _setup = false;
    private void Setup () {
        if ( _setup ) {
            return;
        }
        _setup = true;
        _text = GetComponent<TextMeshProUGUI>();
        _rectTransform = GetComponent<RectTransform>();
        _originalColor = _text.color;
    }

    /// <summary>
    /// Setup is repeated here so the text can be configured even if Awake has not run yet, such as
    /// on an inactive instance.
    /// </summary>
    public void SetText (string text, Vector2 position) {
        Setup();
        _text.text = text;
        _text.color = _originalColor;
        _rectTransform.position = position;
        _currentLifeTime = _lifeTime;
        _direction = UnityEngine.Random.insideUnitCircle.normalized;
    }

    public void SetText (float number, Vector2 position) {
        SetText( number.ToString(), position );
    }

    public void SetText (string text, Vector2 position, Color tint, float tintAmount = 0f) {
        SetText( text, position );
        // Colour is always derived from the colour captured at setup, so repeated tints do not
        // stack, and an untinted text gets that colour back.
        _text.color = Color.Lerp(_originalColor, tint, tintAmount);
    }

    private void Return () {
        GameManager.Instance.ReturnDamageText( this );
    }
    
    void Update () {
        _currentLifeTime -= Time.deltaTime;
        // The return comes before the move and ends this frame's update, so an expired text is not
        // moved again.
        if (_currentLifeTime <= 0f) {
            Return ();
            return;
        }
        _rectTransform.Translate( _direction * Time.deltaTime * _speed );
    }
}
