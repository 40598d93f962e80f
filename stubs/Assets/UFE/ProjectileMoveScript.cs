// Stand-in for UFE (the fighting engine): a flying projectile fired by a move: it moves along its
// direction each fixed step, hits the opponent within its hit box radius, and goes back to its pool
// (or is destroyed) when it hits or its time is up.
using UnityEngine;

public class ProjectileMoveScript : MonoBehaviour
{
    public HitBox hitBox;
    /// <summary>The pool entry the game spawned this projectile from.</summary>
    [System.NonSerialized]
    public GameManager.PoolData poolData;

    private ControlsScript _owner;
    private MoveInfo _move;
    private float _damage;
    private float _speed;
    private float _timeLeft;
    private Vector3 _direction = Vector3.right;
    private bool _flying;

    public float Speed
    {
        get { return _speed; }
    }

    /// <summary>Turns the flight direction (and the object) by angle degrees around the up axis.</summary>
    public void AddAngle(float angle)
    {
        double radians = angle * System.Math.PI / 180.0;
        float cos = (float)System.Math.Cos(radians);
        float sin = (float)System.Math.Sin(radians);
        _direction = new Vector3(_direction.x * cos + _direction.z * sin, _direction.y, -_direction.x * sin + _direction.z * cos);
        transform.Rotate(new Vector3(0f, angle, 0f));
    }

    /// <summary>Stops the flight: no more movement or hits.</summary>
    public void Desync()
    {
        _flying = false;
    }

    /// <summary>Detaches the projectile from the fighter that fired it.</summary>
    public void DespawnAttachment()
    {
        if (_owner)
        {
            _owner.projectiles.Remove(this);
        }
        _owner = null;
    }

    /// <summary>Stops it, returns it to its pool (or destroys it) and detaches it from its owner.</summary>
    public void Despawn()
    {
        Desync();
        if (poolData != null && poolData.pool)
        {
            poolData.Despawn();
        }
        else
        {
            Destroy(gameObject);
        }
        DespawnAttachment();
    }

    internal void Launch(ControlsScript owner, MoveInfo move, Projectile data, float direction)
    {
        _owner = owner;
        _move = move;
        _damage = data.damage;
        _speed = data.speed;
        _timeLeft = data.duration;
        hitBox = data.hitBox ?? new HitBox();
        _direction = new Vector3(direction >= 0f ? 1f : -1f, 0f, 0f);
        _flying = true;
    }

    private void FixedUpdate()
    {
        if (!_flying || !_owner || !UFE.IsFighting || UFE.isPaused())
        {
            return;
        }

        float dt = Time.fixedDeltaTime * (UFE.config.gameSpeed > 0f ? UFE.config.gameSpeed : 1f);
        transform.position = transform.position + _direction * (_speed * dt);
        _timeLeft -= dt;

        ControlsScript target = _owner.OpControlsScript;
        if (target && target.currentState != PossibleStates.Down)
        {
            Vector3 center = target.EquipmentBase ? target.EquipmentBase.Center : target.transform.position;
            Vector2 distance = (Vector2)(center - transform.position);
            if (distance.magnitude <= hitBox.radius)
            {
                ControlsScript owner = _owner;
                Despawn();
                target.TakeHit(owner, _move, _damage);
                return;
            }
        }

        if (_timeLeft <= 0f)
        {
            Despawn();
        }
    }

    private void OnDisable()
    {
        DespawnAttachment();
    }
}
