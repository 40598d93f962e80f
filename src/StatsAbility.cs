/*
 * Applies flat and percent bonuses to one stat on cast and the same amounts negated on vanish, so
 * the pair leaves the stat as it was.
 */
using UnityEngine;

public class StatsAbility : Ability
{
    public enum stat { Armor, Damage, Health, Critical, LifeSteal, Cooldown}
    [SerializeField] int _flatAmount;
    [SerializeField] protected float _percentAmount;
    [SerializeField] stat _stat;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);
        AddStat(_flatAmount, _percentAmount);
    }

    public override void Vanish()
    {
        base.Vanish();
        AddStat(-_flatAmount, -_percentAmount);
    }

    /// <summary>
    /// Only Armor, on the target, and Damage, on the target's opponent, have cases; other stats
    /// change nothing.
    /// </summary>
    private void AddStat (int flat, float percent)
    {
        switch (_stat)
        {
            case stat.Armor:
                _target.BonusDefensePercent += percent;
                _target.BonusDefenseFlat += flat;
                break;
            case stat.Damage:
                _target.OpControlsScript.BonusDamagePercent += percent;
                _target.OpControlsScript.BonusDamageFlat += flat;
                break;
        }
    }
}
