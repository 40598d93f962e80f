/*
 * Tints the target's equipment with a colour and range on cast and resets the tint on vanish.
 */
using UnityEngine;

public class VisualCurse : Curse
{
    [SerializeField] Material _material;
    [SerializeField] Color _color;
    [SerializeField] float _range;
    EquipmentBase _equipment;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);
        // If the target has no EquipmentBase, neither the tint nor its reset happens.
        _equipment = target.EquipmentBase;
        if (_equipment)
        {
            _equipment.Tint(_color, _range);
        }
    }

    public override void UpdateCycle()
    {
    }

    public override void Vanish()
    {
        base.Vanish();
        if (_equipment)
        {
            _equipment.ResetTint();
        }
    }
}
