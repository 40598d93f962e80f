using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Trailing bar that follows _target. Rises are copied at once; drops wait _delay seconds, then
/// slide down.
/// </summary>
public class SliderCopier : MonoBehaviour
{
    [SerializeField]
    private Slider _target;
    private Slider _slider;

    [SerializeField]
    private float _delay;
    float _currentDelay;

    [SerializeField]
    private float _speed;
    private float _from;
    private float _to;

    //============================================

    private void Awake()
    {
        _slider = GetComponent<Slider>();

        _target.onValueChanged.AddListener(delegate
        {
            Copy();
        });
    }

    private void Copy()
    {
        _slider.maxValue = _target.maxValue;

        // A new change restarts any running slide from the current value.
        StopAllCoroutines();

        if (_slider.value <= _target.value)
        {
            _slider.value = _target.value;
            // Clearing the delay cancels a pending slide after a rise.
            _currentDelay = 0;
        }
        else
        {
            _from = _slider.value;
            _to = _target.value;
            _currentDelay = _delay;
        }
    }

    //============================================

    private void Update()
    {
        if (_currentDelay > 0)
        {
            _currentDelay -= Time.deltaTime;
            if(_currentDelay <= 0)
            {
                StartCoroutine(slide());
            }
        }
    }

    private IEnumerator slide()
    {
        float time = 0;

        // Larger drops slide more slowly: from 80 to 40, the ratio is 2, so time advances at half
        // _speed. A drop to 0 has no ratio and slides at _speed. Lerp clamps at 1, so the value
        // ends on _to.
        float ratio = _to > 0 ? _from / _to : 1f;

        while(_slider.value != _target.value)
        {
            time += Time.deltaTime * (_speed / ratio);
            _slider.value = Mathf.Lerp(_from, _to, time);
            yield return null;
        }
    }
}
