// Stand-in for UFE (the fighting engine): a fighter's physics: walking direction, jumping, gravity and
// ground contact, and whether hits can push the fighter (UseFullWeight).
using UnityEngine;

public class PhysicsScript : MonoBehaviour
{
    /// <summary>Downward acceleration of jumping fighters, units per second squared.</summary>
    private const float Gravity = 30f;

    private ControlsScript _controls;
    private float _verticalSpeed;
    private float _moveDirection;

    /// <summary>A fighter with full weight is not pushed back by hits.</summary>
    public bool UseFullWeight { get; set; }

    /// <summary>Walking direction relative to the facing: 1 forward, -1 backward, 0 standing.</summary>
    public float MoveDirection
    {
        get { return _moveDirection; }
    }

    public bool CanJump
    {
        get
        {
            return _controls && IsGrounded() && _controls.BasicMoves.jumpEnabled && !_controls.currentMove
                && _controls.stunTime <= 0f && !_controls.isBlocking && _controls.currentState != PossibleStates.Down;
        }
    }

    public bool IsGrounded()
    {
        return transform.position.y <= 0f && _verticalSpeed <= 0f;
    }

    internal void Setup(ControlsScript controls)
    {
        _controls = controls;
    }

    internal void SetMoveDirection(float direction)
    {
        _moveDirection = direction;
    }

    internal void Jump(float speed)
    {
        _verticalSpeed = speed;
    }

    internal void Step(float dt)
    {
        if (IsGrounded())
        {
            return;
        }

        Vector3 position = transform.position;
        _verticalSpeed -= Gravity * dt;
        position.y += _verticalSpeed * dt;
        if (position.y <= 0f)
        {
            position.y = 0f;
            _verticalSpeed = 0f;
        }
        transform.position = position;
    }
}
