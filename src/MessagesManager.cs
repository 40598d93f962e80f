/*
 * A message popup that persists across scenes: the first instance becomes the static Instance and
 * survives scene loads, and later instances destroy themselves. ShowMessage opens the panel
 * through an animator bool and shows an action button only when an action is given. FireAction
 * runs that action and closes without sound, while Hide closes with the close sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagesManager : MonoBehaviour {

    private static MessagesManager _instance;
    public static MessagesManager Instance {
        get { return _instance; }
    }

    [SerializeField]
    private GameObject _container;
    [SerializeField]
    private Text _message;
    private System.Action _action;
    private string _actionName;
    [SerializeField]
    private GameObject _actionButton;
    [SerializeField]
    private Text _actionButtonText;
    [SerializeField]
    private string _openAnimation;
    private Animator _panelAnimation;

    private bool _open = false;
    public bool Open {
        get { return _open; }
    }
    private bool _closing = false;

    [Space]
    [Header("Sounds")]
    [SerializeField]
    private GameSetup.AudioAsset _actionButtonSound;
    [SerializeField]
    private GameSetup.AudioAsset _closeSound;

    void Awake() {
        if ( Instance ) {
            Destroy (gameObject);
            return;
        }
        _instance = this;
        _panelAnimation = GetComponentInChildren<Animator>( true );
        DontDestroyOnLoad( gameObject );
        // The popup starts closed and silent, without the close sound.
        Hide( false );
    }

    public void ShowMessage (string message) {
        ShowMessage( message, null, string.Empty );

    }
    public void ShowMessage (string message, System.Action action, string actionName) {
        _open = true;
        _action = action;
        _container.SetActive( true );
        _message.text = message;
        _panelAnimation.SetBool( _openAnimation, true );
        // The button label changes only when an action is given; a null action hides the button
        // instead.
        if ( _action != null ) {

            _actionButton.SetActive( true );
            _actionButtonText.text = actionName;
        } else {

            _actionButton.SetActive( false );
        }
    }

    public void FireAction () {
        if ( _action != null ) {
            _actionButtonSound.Play();
            _action();
        }
        Hide( false );
    }

    public void Hide () {
        Hide( true );
    }

    /// <summary>
    /// Closing only clears the animator flag; the container stays active, and the closing is left
    /// to the animation.
    /// </summary>
    public void Hide (bool playAudio) {
        _open = false;
        _panelAnimation.SetBool( _openAnimation, false );
        if ( playAudio ) {
            _closeSound.Play();
        }
    }
}
