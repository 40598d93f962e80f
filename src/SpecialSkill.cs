/*
 * Base for timed skills and curses. Cast stores the target and caster, refills the duration and,
 * for Constant skills, spawns an effect on the target. Subclasses override the empty event hooks
 * and Vanish to apply and undo their changes.
 */
using UnityEngine;

public class SpecialSkill : ScriptableObject
{
    public enum castType { Once, Constant}
    public enum overrideMethod { None, Reset, Add}

    [SerializeField] castType _castType;
    [SerializeField] overrideMethod _overrideMethod;

    [SerializeField][Tooltip("Ignores Duration")] bool forever;
    [SerializeField][ConditionalDisplay("forever")] float _duration;

    /// <summary>
    /// Refilled from _duration by Cast and ResetDuration; other code reads and changes it through
    /// DurationLeft.
    /// </summary>
    float _durationLeft;


    [SerializeField] protected ResourceAsset _specialEffect;
    /// <summary>
    /// Created only for Constant skills with a non-empty effect asset, so subclasses check it
    /// before use.
    /// </summary>
    protected GameObject _effectInstance;
    protected ControlsScript _target;
    protected ControlsScript _caster;

    public castType CastType
    {
        get
        {
            return _castType;
        }
    }

    public float Duration
    {
        get
        {
            return _duration;
        }
    }

    public float DurationLeft
    {
        get
        {
            return _durationLeft;
        }

        set
        {
            _durationLeft = value;
        }
    }

    public overrideMethod OverrideMethod
    {
        get
        {
            return _overrideMethod;
        }
    }

    public bool Forever
    {
        get
        {
            return forever;
        }
    }

    public virtual void Cast (ControlsScript target, ControlsScript caster)
    {
        _target = target;
        _caster = caster;

        _durationLeft = _duration;
        if (_castType == castType.Constant)
        {
            if (!_specialEffect.AssetEmpty)
            {
                // Parented to the target so the effect follows it.
                _effectInstance = Instantiate(_specialEffect.LoadAsset() as GameObject, _target.transform);
                _effectInstance.transform.localPosition = Vector3.zero;    
            }
        }
    }

    public virtual void UpdateCycle ()
    {

    }

    public virtual void Vanish ()
    {
        // Subclasses call this first and then undo their own changes.
        if (_effectInstance)
        {
            Destroy(_effectInstance);
        }
    }

    public void ResetDuration()
    {
        _durationLeft = _duration;
    }

    /// <summary>
    /// The hooks are empty so each subclass overrides only the events it reacts to.
    /// </summary>
    public virtual void OnHitConfirm()
    {

    }

    public virtual void OnPreHitConfirm()
    {

    }

    public virtual void OnDamage()
    {

    }

    public virtual void OnPreDamage()
    {

    }

    public virtual void OnPreDamageEnemy()
    {

    }

    public virtual void OnHeal()
    {

    }
}
