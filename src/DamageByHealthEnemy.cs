/*
 * Before each hit lands while the caster performs a move, sets the opponent's temporal extra
 * damage to a share of the opponent's current health.
 */
using UnityEngine;

public class DamageByHealthEnemy : Ability
{
    [SerializeField] float _percentDamageByHealth;
    float _currentExtraDamage;

    public override void OnPreHitConfirm()
    {
        base.OnPreDamageEnemy();
        if (_caster.currentMove)
        {
            // For example, 200 health left and a percent of 0.1 gives 20 extra.
            _currentExtraDamage = _caster.OpControlsScript.myInfo.currentLifePoints * _percentDamageByHealth;
            if (_caster.OpControlsScript.ExtraTemporalDamage == 0)
            {
                Debug.Log("Enemy health: " + _caster.OpControlsScript.myInfo.currentLifePoints);
                Debug.Log("Crystal Damage: " + _currentExtraDamage);    
            }
            _caster.OpControlsScript.ExtraTemporalDamage = _currentExtraDamage;
        }
    }
}
