/*
 * Counts the caster's confirmed hits; when the set count is reached outside cooldown, heals the
 * caster by a share of its max life, adds extra abilities and replays the effect.
 */
using UnityEngine;

public class HealByHit : Ability
{
    [SerializeField] float _healPercent;
    [SerializeField] float _cooldown;
    float _currentCooldown;
    [SerializeField] int _triggerHits;
    int _leftHits;
    [SerializeField] Ability[] _extraAbilities;


    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);
        if (_effectInstance)
        {
            _effectInstance.SetActive(false);
        }
        _leftHits = _triggerHits;
        // Because the cooldown starts on cast, no heal can happen until it has run out once.
        _currentCooldown = _cooldown;
    }

    public override void UpdateCycle()
    {
        base.UpdateCycle();
        if (_currentCooldown > 0)
        {
            _currentCooldown -= Time.deltaTime;
        }
    }

    public override void OnHitConfirm()
    {
        // Hits during cooldown are not counted; a count of 0 heals on every hit after the
        // cooldown.
        if (_currentCooldown <= 0)
        {
            if (_leftHits > 0)
            {
                _leftHits--;
            }

            if (_leftHits <= 0)
            {
                Heal();
            }
        }
    }

    void Heal()
    {
        // With 1000 max life and a percent of 0.05, each heal restores 50.
        var _extraHeal = _caster.myInfo.lifePoints * _healPercent;
        if (_extraHeal > 0)
        {
            _caster.HealMe(_extraHeal);
            _caster.ShowHealText(_caster.EquipmentBase.Center, (int)_caster.LastHeal, 1);
        }
        _caster.AddSkillInstances(_extraAbilities, _caster);

        if (_effectInstance)
        {
            _effectInstance.SetActive(false);
            _effectInstance.SetActive(true);

            _effectInstance.transform.position = _caster.transform.position;
        }
        _currentCooldown = _cooldown;
        _leftHits = _triggerHits;
    }
}
