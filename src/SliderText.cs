/*
 * Writes a Slider's value as text into a Text or TextMeshPro component on the same object. It can
 * show the bare value, the value with the total, or a whole percent. With _reverse set, it shows
 * the remaining part, maxValue minus value, instead. Start waits for the end of the first frame,
 * draws once, and then redraws on every onValueChanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SliderText : MonoBehaviour
{
    public enum mode {AbsoluteValue, AbsoluteValue_Total, Percent }

    private Slider _slider;
    private Text _text;
    private TextMeshProUGUI _textPro;

    [SerializeField]
    private mode _mode;

    [SerializeField]
    private bool _reverse;

    // Use this for initialization
    void Awake()
    {
        // GetComponentInParent also checks this object itself before its parents.
        _slider = GetComponentInParent<Slider>();
        _text = GetComponent<Text>();
        _textPro = GetComponent<TextMeshProUGUI>();
	}

    IEnumerator Start()
    {
        // No text is shown and no listener is attached until the end of the first frame, so
        // earlier value changes appear only at that first Refresh.
        yield return new WaitForEndOfFrame();
        Refresh();
        _slider.onValueChanged.AddListener(delegate
        {
            Refresh();
        });
    }
    
	public void Refresh ()
    {
        string final = string.Empty;

        if (_reverse)
        {
            if (_mode == mode.AbsoluteValue)
            {
                // Example: max 10 and value 3 show "7", or "7/10" with the total.
                final = (_slider.maxValue - _slider.value).ToString();
            }
            else if (_mode == mode.AbsoluteValue_Total)
            {
                final = (_slider.maxValue - _slider.value).ToString() + "/" + _slider.maxValue.ToString();
            }
            else if (_mode == mode.Percent)
            {
                // The cast truncates rather than rounds. Example: value 30 of 120 is 25%, so the
                // reversed text is "75%"; 33.9 would show as "33%".
                final = (int)(100 - ((_slider.value / _slider.maxValue) * 100)) + "%";
            }
        }
        else
        {
            if (_mode == mode.AbsoluteValue)
            {
                final = _slider.value.ToString();
            }
            else if (_mode == mode.AbsoluteValue_Total)
            {
                final = _slider.value.ToString() + "/" + _slider.maxValue.ToString();
            }
            else if (_mode == mode.Percent)
            {
                final = (int)((_slider.value / _slider.maxValue) * 100) + "%";
            }
        }

        // If both components are present, Text is used; if neither is, nothing is written.
        if (_text)
        {
            _text.text = final;
        }
        else if (_textPro)
        {
            _textPro.text = final;
        }
    }
}
