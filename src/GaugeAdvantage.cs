/*
 * On cast, adds the 0–1 fraction times 100 to the target's gauge, so 0.25 adds 25.
 */
using UnityEngine;

public class GaugeAdvantage : Ability
{
    [SerializeField][Range(0,1)] float _fillAdvantage;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);
        _target.AddGauge(_fillAdvantage * 100);
    }

}
