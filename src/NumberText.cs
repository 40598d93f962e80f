/*
 * Animates an integer text counting up to a target. SetValue stores the target and starts counting
 * only when auto start is set; otherwise StartCounter begins it. The counting speed grows by the
 * acceleration each second. A sound plays and the change event fires whenever the shown integer
 * changes, and the finish event fires at the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NumberText : MonoBehaviour {

    [SerializeField]
    private bool _autoStart;

    [Space]
    [SerializeField]
    private Text _text;
    [SerializeField]
    private float _speed;
    [SerializeField]
    private float _acceleration;
    private int _value;
    private int _newValue;

    [SerializeField]
    private string _format;

    [SerializeField]
    private GameSetup.AudioAsset _sound;

    [SerializeField]
    private UnityEvent _onChange;
    [SerializeField]
    private UnityEvent _onFinish;

    [SerializeField]
    private bool _playAudio = true;
    public void ResetValue () {
        _value = 0;
        UpdateText();
    }

    public void SetValueInstant (int value) {
        _value = value;
        UpdateText();
    }
    
    /// <summary>
    /// Adds to the pending target, not to the shown value, so quick repeated calls accumulate.
    /// </summary>
    public void AddValue (int value) {
        _newValue += value;
        SetValue( _newValue );
    }

    public void SetValue (int value) {

        _newValue = value;
        if ( _autoStart ) {
            StopAllCoroutines();
            StartCoroutine(setValue());
        }
        
    }

    public void StartCounter () {
        StopAllCoroutines();
        StartCoroutine(setValue());
    }

    IEnumerator setValue () {
        var speed = _speed;
        var progress = (float)_value;
        var oldValue = _value;

        // Counts only upward: a target at or below the current value skips the loop and is set at
        // once. Unscaled time keeps the counter running while the game is paused.
        while ( _value < _newValue ) {
            oldValue = _value;
            speed += _acceleration * Time.unscaledDeltaTime;
            progress += speed * Time.unscaledDeltaTime;
            _value = (int)progress;
            UpdateText();
            if ( oldValue != _value ) {
                if ( _playAudio ) {
                    _sound.Play();
                }
                _onChange.Invoke();
            }
            yield return null;
        }
        _value = _newValue;
        UpdateText();
        _onFinish.Invoke();
    }

    private void UpdateText () {
        string text = string.Format( _format, _value );
        _text.text = text;
    }

}
