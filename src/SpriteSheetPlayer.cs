/*
 * Gives this object a Next method that advances the referenced SpriteSheet by one frame.
 */
using UnityEngine;

public class SpriteSheetPlayer : MonoBehaviour
{
    [SerializeField]
    private SpriteSheet _spriteSheet;

    //============================================

    public void Next()
    {
        _spriteSheet.Next();
    }
}
