/*
 * Holds the target standing with a near-endless stun, reapplying the stun and the extra curses on
 * every update. On vanish it shortens the stun and restores the equipment material.
 */
using UnityEngine;

public class FreezeCurse : Curse
{
    [SerializeField] Material _freezeMaterial;
    [SerializeField] Curse[] _extraCurses;
    EquipmentBase _equipment;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        // Full stun resistance skips the whole cast, leaving target, caster and equipment
        // unchanged.
        if(target.StunResistance == 1)
            return;
        
        
        base.Cast(target, caster);
        _equipment = target.GetComponentInChildren<EquipmentBase>();
        FreezeMaterial();
        Freeze();
    }

    void FreezeMaterial()
    {
        if (_target)
        {
            _target.AddSkillInstances(_extraCurses, _caster);
        }
    }

    public override void UpdateCycle()
    {
        Freeze();
        FreezeMaterial();
    }

    private void Freeze ()
    {
        if (!_target)
        {
            return;
        }
        _target.currentState = PossibleStates.Stand;
        _target.stunTime = 9999f;
    }

    public override void Vanish()
    {
        base.Vanish();
        if (!_target)
        {
            return;
        }

        // A 0.1 second stun replaces the long one, so the hold ends shortly after.
        _target.stunTime = 0.1f;
        if (_equipment)
        {
            _equipment.ResetMaterial();
        }



    }
}
