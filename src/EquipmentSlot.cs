using UnityEngine;
using XftWeapon;

/// <summary>
/// One gear slot of an EquipmentBase (helmet, left or right hand, armor, accessory). Equip puts a
/// clone of the item's model under this transform and keeps each renderer's own material, so
/// colours, tints and material swaps touch this slot only and can be undone. The slot keeps the
/// item's level for its stats. A crystal in the item (the one the save put in it, else the item's
/// built-in one) shows its weapon particles, and once the slot has its fighter it gives the
/// fighter the crystal's abilities and hit effect.
/// </summary>
public class EquipmentSlot : MonoBehaviour
{
    private const string ColorProperty = "_NewColor";
    private const string RangeProperty = "_Range";
    private const string AttackTrigger = "Attack";

    private EquipmentBase _owner;
    private ControlsScript _control;
    private EquipmentData _equipmentData;
    private int _level;

    private GameObject _visual;
    private Renderer[] _renderers = new Renderer[0];
    private Material[] _materials = new Material[0];
    private EquipmentBase.TintData[] _originalTints;

    /// <summary>
    /// The colour belongs to the slot: it is kept across equips and applied to each new model.
    /// </summary>
    private Color _color = Color.white;
    private bool _colorSet;

    private Crystal _crystal;
    // The fighter and crystal whose abilities were already given, so they are given once.
    private ControlsScript _crystalControl;
    private Crystal _castCrystal;

    private Animator _attackAnimator;

    #region Accessors

    public EquipmentData EquipmentData
    {
        get { return _equipmentData; }
    }

    public float OverallHealth
    {
        get { return _equipmentData ? _equipmentData.GetStatsByLevel(_level).Health : 0f; }
    }

    public float OverallDamage
    {
        get { return _equipmentData ? _equipmentData.GetStatsByLevel(_level).Damage : 0f; }
    }

    public float OverallArmor
    {
        get { return _equipmentData ? _equipmentData.GetStatsByLevel(_level).Armor : 0f; }
    }

    public float OverallCritical
    {
        get { return _equipmentData ? _equipmentData.GetStatsByLevel(_level).Critical : 0f; }
    }

    public float OverallLifeSteal
    {
        get { return _equipmentData ? _equipmentData.GetStatsByLevel(_level).LifeSteal : 0f; }
    }

    public float OverallCooldown
    {
        get { return _equipmentData ? _equipmentData.GetStatsByLevel(_level).Cooldown : 0f; }
    }

    /// <summary>
    /// The curses of the equipped item; none when the slot is empty.
    /// </summary>
    public Curse[] Curses
    {
        get { return _equipmentData ? _equipmentData.Curses : new Curse[0]; }
    }

    #endregion

    public void Setup(EquipmentBase owner)
    {
        _owner = owner;
    }

    public void SetControl(ControlsScript control)
    {
        _control = control;
        GiveCrystal();
    }

    public void SetLevel(int level)
    {
        _level = level;
    }

    /// <summary>
    /// Replaces whatever the slot holds with this item; null just empties the slot.
    /// </summary>
    public void Equip(EquipmentData data)
    {
        Unequip();
        if (!data)
        {
            return;
        }

        _equipmentData = data;
        _crystal = GetCrystal(data);

        if (data.Prefab)
        {
            _visual = Instantiate(data.Prefab, transform);
            _renderers = _visual.GetComponentsInChildren<Renderer>();
            _materials = new Material[_renderers.Length];
            for (int i = 0; i < _renderers.Length; i++)
            {
                // The renderer's own copy of its material, so the shared asset is never changed.
                _materials[i] = _renderers[i].material;
            }

            if (_colorSet)
            {
                ApplyColor(_color);
            }
            ShowCrystalParticles();
        }

        GiveCrystal();
    }

    /// <summary>
    /// Removes the item and its model. Abilities already given to the fighter stay with it.
    /// </summary>
    public void Unequip()
    {
        if (_visual)
        {
            Destroy(_visual);
        }
        _visual = null;
        _equipmentData = null;
        _crystal = null;
        _level = 0;
        _renderers = new Renderer[0];
        _materials = new Material[0];
        _originalTints = null;
        _attackAnimator = null;
    }

    #region Colors and materials

    public void SetColor(Color color)
    {
        _color = color;
        _colorSet = true;
        ApplyColor(color);
    }

    /// <summary>
    /// On the first tint after an equip, each material's colour and range are saved for ResetTint.
    /// </summary>
    public void Tint(Color color, float range)
    {
        if (_originalTints == null)
        {
            _originalTints = new EquipmentBase.TintData[_materials.Length];
            for (int i = 0; i < _materials.Length; i++)
            {
                if (_materials[i])
                {
                    _originalTints[i] = new EquipmentBase.TintData(_materials[i].GetColor(ColorProperty), _materials[i].GetFloat(RangeProperty));
                }
            }
        }

        for (int i = 0; i < _materials.Length; i++)
        {
            if (_materials[i])
            {
                _materials[i].SetColor(ColorProperty, color);
                _materials[i].SetFloat(RangeProperty, range);
            }
        }
    }

    /// <summary>
    /// Back to the slot colour (or the saved one when no colour was set) and the saved range. Does
    /// nothing before a tint.
    /// </summary>
    public void ResetTint()
    {
        if (_originalTints == null)
        {
            return;
        }

        for (int i = 0; i < _materials.Length; i++)
        {
            if (_materials[i] && _originalTints[i] != null)
            {
                _materials[i].SetColor(ColorProperty, _colorSet ? _color : _originalTints[i].OriginalColor);
                _materials[i].SetFloat(RangeProperty, _originalTints[i].OriginalRange);
            }
        }
    }

    public void SetMaterial(Material material)
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            if (_renderers[i])
            {
                _renderers[i].material = material;
            }
        }
    }

    /// <summary>
    /// Gives every renderer its own coloured material back.
    /// </summary>
    public void ResetMaterial()
    {
        for (int i = 0; i < _renderers.Length; i++)
        {
            if (_renderers[i])
            {
                _renderers[i].material = _materials[i];
            }
        }
    }

    private void ApplyColor(Color color)
    {
        for (int i = 0; i < _materials.Length; i++)
        {
            if (_materials[i])
            {
                _materials[i].SetColor(ColorProperty, color);
            }
        }
    }

    #endregion

    #region Fight

    /// <summary>
    /// Plays the model's attack animation when it has an Animator (trigger "Attack").
    /// </summary>
    public void Attack()
    {
        if (!_visual)
        {
            return;
        }

        Animator animator = _visual.GetComponentInChildren<Animator>(true);
        if (animator)
        {
            animator.SetTrigger(AttackTrigger);
            _attackAnimator = animator;
        }
    }

    /// <summary>
    /// Once the fighter's move is over, clears an attack trigger the model's animator has not used,
    /// so it cannot fire late.
    /// </summary>
    public void DoFixedUpdate()
    {
        if (_attackAnimator && (!_control || !_control.currentMove))
        {
            _attackAnimator.ResetTrigger(AttackTrigger);
            _attackAnimator = null;
        }
    }

    /// <summary>
    /// Turns the weapon trails of the model on or off.
    /// </summary>
    public void EnableTrail(bool enable)
    {
        if (!_visual)
        {
            return;
        }

        XWeaponTrail[] trails = _visual.GetComponentsInChildren<XWeaponTrail>(true);
        for (int i = 0; i < trails.Length; i++)
        {
            if (enable)
            {
                trails[i].Activate();
            }
            else
            {
                trails[i].Deactivate();
            }
        }
    }

    #endregion

    #region Crystal

    /// <summary>
    /// The crystal the save has put in the item, else the item's own.
    /// </summary>
    private Crystal GetCrystal(EquipmentData data)
    {
        Crystal crystal = SaveManager.Instance.GameData.GetEquipmentCrystal(data);
        if (!crystal)
        {
            crystal = data.Crystal;
        }
        return crystal;
    }

    /// <summary>
    /// The crystal's weapon particles sit on the model, at the bow offset for the archer class.
    /// </summary>
    private void ShowCrystalParticles()
    {
        if (!_crystal || _crystal.WeaponParticles.AssetEmpty)
        {
            return;
        }

        GameObject particlesPrefab = _crystal.WeaponParticles.LoadAsset() as GameObject;
        if (!particlesPrefab)
        {
            return;
        }

        GameObject particles = Instantiate(particlesPrefab, _visual.transform);
        bool bowClass = _owner && _owner.Class == GameSetup.characterClass.Archer;
        particles.transform.localPosition = bowClass ? _crystal.ParticlesOffsetBowClass : _crystal.ParticlesOffset;
    }

    /// <summary>
    /// Gives the fighter the crystal's abilities (cast on itself) and makes its hits spawn the
    /// crystal's hit effect, once per fighter and crystal.
    /// </summary>
    private void GiveCrystal()
    {
        if (!_control || !_crystal)
        {
            return;
        }
        if (_crystalControl == _control && _castCrystal == _crystal)
        {
            return;
        }
        _crystalControl = _control;
        _castCrystal = _crystal;

        if (_crystal.Abilities.Length > 0)
        {
            _control.AddSkillInstances(_crystal.Abilities, _control);
        }

        if (!_crystal.HitEffect.AssetEmpty && GameManager.Instance)
        {
            GameManager.Instance.SetPlayerHitEffect(_crystal.HitEffect.LoadAsset() as GameObject, _control.myInfo.playerNum);
        }
    }

    #endregion
}
