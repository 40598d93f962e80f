/*
 * Raises the target's opponent's extra damage while the target's health ratio is at or below a
 * threshold, and takes the raise back once healing lifts the ratio above it.
 */
using UnityEngine;

public class DamageByHealth : Ability
{
    enum state { Decreased, Increased}
    [SerializeField][Range(0,1)] float _healthThreshold;
    [SerializeField] float _damagePercenIncrease;
    state _attackState = state.Decreased;
    float _damageIncrease;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        // A boost still applied from an earlier cast is taken back first, so it never stacks.
        if (_attackState == state.Increased)
        {
            // This runs before base.Cast, so _target is still the previous cast's target, whose
            // opponent got the raise.
            _target.OpControlsScript.ExtraDamage -= _damageIncrease;
        }
        base.Cast(target, caster);
        _attackState = state.Decreased;
    }

    public override void OnDamage()
    {
        base.OnDamage();
        // With a 0.3 threshold and 1000 max life, the raise starts once health falls to 300 or
        // less.
        if (_attackState == state.Decreased && (_target.myInfo.currentLifePoints / _target.myInfo.lifePoints <= _healthThreshold))
        {
            _attackState = state.Increased;
            // The amount is computed only at the first trigger and reused after that, so the same
            // amount is added and removed each time.
            if (_damageIncrease == 0)
            {
                _damageIncrease = _target.OpControlsScript.ExtraDamage * _damagePercenIncrease;
            }
            _target.OpControlsScript.ExtraDamage += _damageIncrease;
        }
    }

    public override void OnHeal()
    {
        base.OnHeal();
        if (_attackState == state.Increased && (_target.myInfo.currentLifePoints / _target.myInfo.lifePoints > _healthThreshold))
        {
            _attackState = state.Decreased;
            _target.OpControlsScript.ExtraDamage -= _damageIncrease;
        }
    }
}
