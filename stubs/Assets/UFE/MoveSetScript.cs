// Stand-in for UFE (the fighting engine): a fighter's move set state: move cooldowns and the attacks
// counter (tiles that run out and recharge, or a gauge that fills up and forces a rest).
using System.Collections.Generic;
using UnityEngine;

public class MoveSetScript : MonoBehaviour
{
    private readonly Dictionary<string, float> _cooldowns = new Dictionary<string, float>();
    private CharacterInfo _info;
    private int _attacksLeft;
    private float _attacksCooldown;
    private float _attacksStartCooldown;
    private float _restingCooldown;

    private bool Counted
    {
        get { return _info && !_info.unlimitedAttacks && _info.attacksCounter != CharacterInfo.attackCounter.None; }
    }

    private bool Gauged
    {
        get { return _info.attacksCounter == CharacterInfo.attackCounter.Gauged; }
    }

    /// <summary>Tiles: attacks still available. Gauged: attacks left before the gauge is full.</summary>
    public int AttacksLeft
    {
        get
        {
            if (!Counted)
            {
                return _info ? _info.maxAttacks : 0;
            }
            if (Gauged)
            {
                return System.Math.Max(0, _info.maxAttacks - (int)System.Math.Ceiling(_attacksCooldown));
            }
            return _attacksLeft;
        }
    }

    /// <summary>Tiles: seconds until the next attack comes back (until the rest ends when none is left).
    /// Gauged: how full the gauge is, 0..maxAttacks.</summary>
    public float AttacksCooldown
    {
        get { return _attacksCooldown; }
    }

    /// <summary>The value AttacksCooldown started from (maxAttacks when gauged).</summary>
    public float AttacksStartCooldown
    {
        get { return _attacksStartCooldown; }
    }

    /// <summary>Seconds of rest left; no counted attack can start meanwhile.</summary>
    public float RestingCooldown
    {
        get { return _restingCooldown; }
    }

    public bool CanAttack
    {
        get
        {
            if (!Counted)
            {
                return true;
            }
            return _restingCooldown <= 0f && (Gauged || _attacksLeft > 0);
        }
    }

    /// <summary>Seconds left before the named move can start again.</summary>
    public float GetMoveCooldown(string moveName)
    {
        float left;
        if (moveName != null && _cooldowns.TryGetValue(moveName, out left))
        {
            return left;
        }
        return 0f;
    }

    public void ResetMoveCooldown(string moveName)
    {
        if (moveName != null)
        {
            _cooldowns.Remove(moveName);
        }
    }

    internal void Setup(CharacterInfo info)
    {
        _info = info;
        _cooldowns.Clear();
        _attacksLeft = info.maxAttacks;
        _attacksCooldown = 0f;
        _attacksStartCooldown = Gauged ? info.maxAttacks : 0f;
        _restingCooldown = 0f;
    }

    /// <summary>The move's cooldown, shortened by the fighter's Cooldown stat (0.25 = 25% shorter).</summary>
    internal void StartCooldown(MoveInfo move, float cooldownStat)
    {
        if (move.cooldown > 0f && move.moveName != null)
        {
            _cooldowns[move.moveName] = move.cooldown * Mathf.Clamp(1f - cooldownStat, 0f, 1f);
        }
    }

    internal void ConsumeAttack()
    {
        if (!Counted)
        {
            return;
        }

        if (Gauged)
        {
            _attacksCooldown += 1f;
            if (_attacksCooldown >= _info.maxAttacks)
            {
                _attacksCooldown = _info.maxAttacks;
                _restingCooldown = _info.attackRestingCooldown;
            }
            return;
        }

        _attacksLeft--;
        if (_attacksLeft <= 0)
        {
            _attacksLeft = 0;
            _restingCooldown = _info.attackRestingCooldown;
            _attacksStartCooldown = _attacksCooldown = _restingCooldown;
            if (_restingCooldown <= 0f)
            {
                _attacksLeft = _info.maxAttacks;
            }
        }
        else if (_attacksCooldown <= 0f)
        {
            _attacksStartCooldown = _attacksCooldown = _info.attackRechargeTime;
        }
    }

    internal void Step(float dt)
    {
        List<string> names = new List<string>(_cooldowns.Keys);
        foreach (string name in names)
        {
            float left = _cooldowns[name] - dt;
            if (left <= 0f)
            {
                _cooldowns.Remove(name);
            }
            else
            {
                _cooldowns[name] = left;
            }
        }

        if (!Counted)
        {
            return;
        }

        if (Gauged)
        {
            if (_restingCooldown > 0f)
            {
                _restingCooldown -= dt;
                if (_restingCooldown <= 0f)
                {
                    _restingCooldown = 0f;
                    _attacksCooldown = 0f;
                }
            }
            else if (_attacksCooldown > 0f && _info.attackRechargeTime > 0f)
            {
                _attacksCooldown = System.Math.Max(0f, _attacksCooldown - dt / _info.attackRechargeTime);
            }
            return;
        }

        if (_restingCooldown > 0f)
        {
            _restingCooldown -= dt;
            _attacksCooldown = System.Math.Max(0f, _restingCooldown);
            if (_restingCooldown <= 0f)
            {
                _restingCooldown = 0f;
                _attacksLeft = _info.maxAttacks;
            }
        }
        else if (_attacksLeft < _info.maxAttacks && _info.attackRechargeTime > 0f)
        {
            _attacksCooldown -= dt;
            if (_attacksCooldown <= 0f)
            {
                _attacksLeft++;
                _attacksCooldown = _attacksLeft < _info.maxAttacks ? _info.attackRechargeTime : 0f;
                _attacksStartCooldown = _info.attackRechargeTime;
            }
        }
    }
}
