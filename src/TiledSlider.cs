/*
 * Shows an integer amount as a row of tiles. SetTiles destroys the previous clones and builds a
 * new row under the start tile's parent: one copy of the start template followed by copies of the
 * middle template. SetValue then makes the first value tiles opaque and the rest transparent.
 * SetValue affects nothing until SetTiles has built tiles.
 */
using UnityEngine;

public class TiledSlider : MonoBehaviour {

    [SerializeField]
    private CanvasGroup _startTile;

    [SerializeField]
    private CanvasGroup _middleTile;

    private CanvasGroup[] _tiles = new CanvasGroup[0];

    //============================================

    public void SetTiles(int tiles)
    {
        // The templates are hidden, so only the clones are visible.
        _startTile.gameObject.SetActive(false);
        _middleTile.gameObject.SetActive(false);

        var parent = _startTile.transform.parent;

        for (int i = 0; i < _tiles.Length; i++)
        {
            Destroy(_tiles[i].gameObject);
        }

        // A count of 0 leaves no slot for the start tile, so SetTiles needs at least 1.
        _tiles = new CanvasGroup[tiles];

        _tiles[0] = Instantiate(_startTile, parent);
        _tiles[0].gameObject.SetActive(true);

        for (int i = 1; i < _tiles.Length; i++)
        {
            _tiles[i] = Instantiate(_middleTile, parent);
            _tiles[i].gameObject.SetActive(true);
        }
    }


    //--------------------------------------------

    public void SetValue(int value)
    {
        // Out-of-range values are clamped to the tile count.
        value = Mathf.Clamp(value, 0, _tiles.Length);

        for (int i = 0; i < _tiles.Length; i++)
        {
            // Example: with 5 tiles and a value of 3, tiles 0 to 2 are opaque and tiles 3 and 4
            // are transparent.
            if (value < i + 1)
            {
                _tiles[i].alpha = 0;
            }
            else
            {
                _tiles[i].alpha = 1;
            }
        }
    }
}
