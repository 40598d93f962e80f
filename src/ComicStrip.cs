using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Plays a comic: fades to the transition colour, swaps the panel, fades back, and runs the finish
/// action after the last panel.
/// </summary>
public class ComicStrip : MonoBehaviour
{
    private ComicStripData _comicStripData;

    [SerializeField] ComicPanel _panelTemplate;

    private List<ComicPanel> _panels = new List<ComicPanel>();
    /// <summary>
    /// -1 means no panel is shown yet, so the first Next shows panel 0.
    /// </summary>
    private int _currentPanel = -1;

    [SerializeField] Image _transitionEffect;
    [SerializeField] TextMeshProUGUI _text;
    private CanvasGroup _textCanvas;
    private bool _transitioning;

    public void Setup(ComicStripData comic)
    {
        // guarda os dados da tira de HQ
        _comicStripData = comic;

        // cria as telas da HQ
        Transform parent = _panelTemplate.transform.parent;
        // The template stays hidden; only its copies are shown.
        _panelTemplate.gameObject.SetActive(false);

        // instancia cada tela da HQ
        for (int i = 0; i < _comicStripData.StripInfo.Panels.Length; i++)
        {
            // gera a tela a partir da tela de referência
            ComicPanel panel = Instantiate(_panelTemplate, parent);

            // atribui os valores passados para a tela
            panel.Setup(this, _comicStripData.StripInfo.Panels[i]);
            _panels.Add(panel);
        }

        _transitionEffect.color = _comicStripData.StripInfo.TransitionColor;
        _textCanvas = _text.GetComponent<CanvasGroup>();
        SetText(string.Empty);

        // Shows the first panel through the normal transition.
        Next();
    }
    public void SetText(string text)
    {
        _text.text = text;
    }

    public void Next()
    {
        // check if is already transitioning
        if (_transitioning)
            return;

        // start transition
        StartCoroutine(transition());
    }
    private IEnumerator transition()
    {
        _transitioning = true;
        SetText(string.Empty);
        // show the transition
        _transitionEffect.gameObject.SetActive(true);
        Color transitionColor = _transitionEffect.color;
        while (transitionColor.a < 1f)
        {
            // With TransitionSpeed 1, the fade takes about half a second each way.
            transitionColor.a += Time.deltaTime * _comicStripData.StripInfo.TransitionSpeed * 2f;
            _transitionEffect.color = transitionColor;

            yield return null;
        }

        // disable current panel if its not the first one
        if (_currentPanel > -1)
        {
            _panels[_currentPanel].gameObject.SetActive(false);
        }

        // increase current panel id and setup it
        _currentPanel++;

        // if it is the last panel, finish the comic
        if (_currentPanel >= _panels.Count)
        {
            // Destroy takes effect at the end of the frame, so Finish still runs. The coroutine
            // stops with the object, so the code below never reads past the list.
            Destroy(gameObject);
            Finish();
        }
        else
        {
            _panels[_currentPanel].gameObject.SetActive(true);
        }

        // stop transition
        while (transitionColor.a > 0f)
        {
            transitionColor.a -= Time.deltaTime * _comicStripData.StripInfo.TransitionSpeed * 2f;
            _transitionEffect.color = transitionColor;

            yield return null;
        }

        _transitionEffect.gameObject.SetActive(false);

        // Cleared before Begin, so the panel's first Next call isn't ignored.
        _transitioning = false;

        // start current panel
        _panels[_currentPanel].Begin();
    }

    private void Finish()
    {
        // do the finish action
        switch (_comicStripData.StripInfo.FinishAction)
        {
            case ComicStripData.finishAction.GoLastLevel:
                MapManager.Instance.MoveToLastLevel();
                break;
            case ComicStripData.finishAction.BackToMap:
                GameManager.Instance.HaltBackToMap(false);
                break;
        }
    }
}
