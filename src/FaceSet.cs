using UnityEngine;

/// <summary>
/// The face textures of a fighter and the rule that picks one from the fighter's state. CharacterFace
/// asks every frame and uses a copy of the asset, because the blink timer lives here.
/// </summary>
public class FaceSet : ScriptableObject
{
    [SerializeField] private Texture _normal;
    [SerializeField, Tooltip("Stunned, knocked down or low on life")] private Texture _hurt;
    [SerializeField] private Texture _dead;
    [SerializeField, Tooltip("While a move runs")] private Texture _attack;
    [SerializeField, Range(0f, 1f), Tooltip("Life share at or below which the hurt face shows")]
    private float _lowLife = 0.25f;

    [Space]
    [SerializeField, Tooltip("Eyes closed, shown briefly now and then on the normal face")] private Texture _blink;
    [SerializeField] private float _blinkInterval = 3f;
    [SerializeField] private float _blinkDuration = 0.15f;

    private float _blinkTimer;

    /// <summary>
    /// First match wins: dead (no life left), hurt (stunned or down), attack (a move runs), hurt
    /// (life at or below the low share), else normal, blinking for a moment every interval. A face
    /// without a texture falls back to the normal one.
    /// </summary>
    public Texture GetFace(ControlsScript control)
    {
        CharacterInfo info = control.myInfo;
        if (info && info.currentLifePoints <= 0)
        {
            return Pick(_dead);
        }

        if (control.currentSubState == SubStates.Stunned || control.currentState == PossibleStates.Down)
        {
            return Pick(_hurt);
        }

        if (control.currentMove)
        {
            return Pick(_attack);
        }

        if (info && info.lifePoints > 0 && info.currentLifePoints / info.lifePoints <= _lowLife)
        {
            return Pick(_hurt);
        }

        _blinkTimer += Time.deltaTime;
        if (_blinkTimer >= _blinkInterval + _blinkDuration)
        {
            _blinkTimer = 0f;
        }
        if (_blinkTimer >= _blinkInterval)
        {
            return Pick(_blink);
        }

        return _normal;
    }

    private Texture Pick(Texture face)
    {
        if (face)
        {
            return face;
        }
        return _normal;
    }
}
