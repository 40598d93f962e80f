using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One page of a comic strip. It shows its text blocks one at a time, then asks the strip to move
/// on.
/// </summary>
public class ComicPanel : MonoBehaviour
{
    private ComicStrip _strip;
    [SerializeField] Image _panelImage;

    private ComicStripData.StripData.PanelData _panelData;
    private int _currentTextBlock;

    public void Setup(ComicStrip strip, ComicStripData.StripData.PanelData panelData)
    {
        // get the information data
        _strip = strip;
        _panelData = panelData;

        // setup the panel
        _panelImage.sprite = _panelData.Image;
    }

    public void Begin()
    {
        // A panel with no text blocks shows no text and waits for Next.
        if (_panelData.TextBlocks.Length > 0)
            _strip.SetText(_panelData.TextBlocks[_currentTextBlock]);
    }

    /// <summary>
    /// Each call moves to the next text block. After the last one, control passes to the strip.
    /// </summary>
    public void Next()
    {
        // next text block
        _currentTextBlock++;

        // if passed all blocks
        if (_currentTextBlock >= _panelData.TextBlocks.Length)
            // next panel
            _strip.Next();
        // else, go to next text block
        else
            _strip.SetText(_panelData.TextBlocks[_currentTextBlock]);
    }
}
