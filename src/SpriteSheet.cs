/*
 * Steps an Image through an array of sprites using overrideSprite, one frame per Next call. Begin
 * restarts the sequence at the first sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteSheet : MonoBehaviour
{
    [SerializeField]
    private Sprite[] _sprites;

    [SerializeField]
    private Image _image;
    private int _currentSprite;

    //============================================

    public void Sprites(Sprite[] sprites)
    {
        // The array is shown from its first entry at once, so an empty array throws here.
        _sprites = sprites;
        _image.overrideSprite = _sprites[0];
    }
    //--------------------------------------------

    public void Begin()
    {
        // Starts at -1 so that the increment in Next lands on index 0.
        _currentSprite = -1;
        Next();
    }

    //--------------------------------------------

    public void Next()
    {
        _currentSprite++;
        // Past the end, the last sprite stays shown while the index keeps growing until Begin
        // resets it.
        if (_currentSprite >= _sprites.Length) return;
        _image.overrideSprite = _sprites[_currentSprite];
    }
}
