/*
 * Counts the caster's confirmed hits; when the set count is reached outside cooldown, damages the
 * opponent, curses it, replays the effect on it and starts the cooldown.
 */
using UnityEngine;

public class DamageSummon : Ability
{
    [SerializeField] float _damagePercent;
    [SerializeField] float _cooldown;
    float _currentCooldown;
    [SerializeField] int _summoningHits;
    [SerializeField] bool _doesntKill;
    int _leftHits;
    [SerializeField] Curse[] _curses;


    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        
        base.Cast(target, caster);
        if (_effectInstance)
        {
            _effectInstance.SetActive(false);
        }
        // The hit counter restarts on every cast, unlike the cooldown, which Cast leaves as it is.
        _leftHits = _summoningHits;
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
        // Hits during cooldown are not counted. With a count of 3, the third hit after the
        // cooldown summons; a count of 0 summons on every such hit.
        if (_currentCooldown <= 0)
        {
            if (_leftHits > 0)
            {
                _leftHits--;
            }

            if (_leftHits <= 0)
            {
                Summon();
            }
        }
    }

    void Summon ()
    {
        var _extraDamage = _caster.OpControlsScript.ExtraDamage * _damagePercent;
        if (_extraDamage > 0) {
            _caster.OpControlsScript.DamageMe(_extraDamage, _doesntKill, true);
            _caster.ShowDamageText(_caster.OpControlsScript.EquipmentBase.Center, (int)_caster.OpControlsScript.LastDamage, string.Empty, 0);
        }
        _caster.OpControlsScript.AddSkillInstances(_curses, _caster);

        if (_effectInstance)
        {
            _effectInstance.SetActive(false);
            // Turning the effect off first makes it go through enabling again, even if it was
            // already active.
            _effectInstance.SetActive(true);

            _effectInstance.transform.position = _caster.OpControlsScript.transform.position;
        }
        _currentCooldown = _cooldown;
        _leftHits = _summoningHits;
    }

}
