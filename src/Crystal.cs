/*
 * Describes one crystal type as an inspector-edited asset: its icon and name for the UI, a list of
 * abilities, particle and hit-effect resources, and two offsets for placing the particles. Chest
 * rewards draw crystals from the database, and the crystal canvas shows the icon and name.
 */
using UnityEngine;

public class Crystal : ScriptableObject
{
    [SerializeField, SquaredImage(64)] Sprite _icon;
    public Sprite Icon
    {
        get
        {
            return _icon;
        }
    }

    [SerializeField] string _name;
    public string Name
    {
        get
        {
            return _name;
        }
    }

    [SerializeField] Ability[] _abilities;
    public Ability[] Abilities
    {
        get
        {
            return _abilities;
        }
    }

    [SerializeField]
    ResourceAsset _weaponParticles;
    public ResourceAsset WeaponParticles
    {
        get
        {
            return _weaponParticles;
        }
    }

    [SerializeField]
    ResourceAsset _hitEffect;
    public ResourceAsset HitEffect
    {
        get
        {
            return _hitEffect;
        }
    }

    [SerializeField]
    Vector3 _particlesOffset = new Vector3(0f, 0.6f, 0f);
    public Vector3 ParticlesOffset
    {
        get
        {
            return _particlesOffset;
        }
    }

    /// <summary>
    /// The default is the mirror of ParticlesOffset, 0.6 below instead of above.
    /// </summary>
    [SerializeField]
    Vector3 _particlesOffsetBowClass = new Vector3(0f, -0.6f, 0f);
    public Vector3 ParticlesOffsetBowClass
    {
        get
        {
            return _particlesOffsetBowClass;
        }
    }
}
