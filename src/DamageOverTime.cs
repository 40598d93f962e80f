/*
 * Every _frequency seconds, damages the target by a share of its extra damage, reapplies follow-up
 * curses, triggers a death hit once, and can show the damage as text.
 */
using UnityEngine;

public class DamageOverTime : Curse
{
    [SerializeField][Range(0,2)] float _damagePercent;
    [SerializeField] float _frequency;
    [SerializeField] Color _damageTextColor;
    [SerializeField] Curse[] _damageCurses;
    /// <summary>
    /// Starts at zero, so the first tick lands on the first update; Cast does not reset it.
    /// </summary>
    float _currentFrequency;
    /// <summary>
    /// Reset on each cast so that DeathHit fires at most once per cast, even if later ticks also
    /// report death.
    /// </summary>
    bool died;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);
        died = false;
    }

    public override void UpdateCycle()
    {
        base.UpdateCycle();
        _currentFrequency -= Time.deltaTime;
        if(_currentFrequency <= 0)
        {
            _currentFrequency = _frequency;
            float _extraDamage = _target.ExtraDamage * _damagePercent;
            bool isDead = _target.DamageMe(_extraDamage, false, true);
            _target.AddSkillInstances(_damageCurses, _caster);
            if (isDead && !died)
            {
                died = true;
                _target.DeathHit();
            }

            if (GameManager.Instance.GameSetup.DamageText)
            {
                Vector2 _screenPos = _target.transform.position;
                _screenPos = Camera.main.WorldToScreenPoint(_screenPos);

                GameManager.Instance.GetDamageText().SetText(((int)_target.LastDamage).ToString(), _screenPos, _damageTextColor, 1);
            }
        }
    }


}
