/*
 * On cast, replaces the target's opponent's critical multiplier with the configured value rather
 * than adding to it.
 */
using UnityEngine;

public class CriticalAmplifier : Ability
{
    [SerializeField] float _criticalMultiplierAmount;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);
        _target.OpControlsScript.CriticalMultiplier = _criticalMultiplierAmount;
    }
}
