/*
 * Adds the inherited percent to the target's defence bonus on cast, after StatsAbility's own
 * change, and subtracts it again on vanish.
 */
using UnityEngine;

public class ArmorUpAbility : StatsAbility
{
    


    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);
        _target.BonusDefensePercent += _percentAmount;
    }

    public override void Vanish()
    {
        base.Vanish();
        _target.BonusDefensePercent -= _percentAmount;
    }
}
