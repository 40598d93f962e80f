/*
 * Moves the target to a set distance beside its opponent, choosing the side from the configured
 * option and the way the target faces. A target that is down or stunned stays put.
 */
using UnityEngine;

public class TeleportAbility : Ability
{

    public enum side { Left, Right, Opposite, Random, Front}
    [SerializeField] float _distance;
    [SerializeField] side _side;

    public override void Cast(ControlsScript target, ControlsScript caster)
    {
        base.Cast(target, caster);

        if (target.currentState == PossibleStates.Down || target.currentSubState == SubStates.Stunned)
        {
            return;
        }
       
        bool isLeft = true;
        bool isLookingRight = true;
        var _secondDirection = _side;
        var _tempDistance = _distance;
        if (_side == side.Random)
        {
            // A result of 0 picks Left; any other result picks Right.
            var _rando = UFE.Random.Next(0, 2);
            if (_rando == 0)
            {
                _secondDirection = side.Left;
            }
            else
            {
                _secondDirection = side.Right;
            }
        }

        //DEFINE PLAYER POSITION


        var _targetPos = target.transform.position;
        var _opponentPos = target.OpControlsScript.transform.position;
        // The target counts as looking right unless its x is greater than its opponent's, so an
        // equal x also counts as right.
        if (_targetPos.x > _opponentPos.x)
        {
            isLookingRight = false;
        }



        //DEFINE POSITION TO TELEPORT
        if (isLookingRight)
        {
            // Opposite and Front become a fixed Left or Right here; the branch below mirrors this
            // for a target looking left.
            if (_secondDirection == side.Opposite)
            {
                _secondDirection = side.Left;
            }
            else if (_secondDirection == side.Front)
            {
                _secondDirection = side.Right;
            }

            if (_secondDirection == side.Left)
            {
                isLeft = true;
            }
            else if (_secondDirection == side.Right)
            {
                isLeft = false;
            }
        }
        else if (!isLookingRight)
        {

            if (_secondDirection == side.Opposite)
            {
                _secondDirection = side.Right;
            }
            else if (_secondDirection == side.Front)
            {
                _secondDirection = side.Left;
            }

            if (_secondDirection == side.Right)
            {
                isLeft = false;
            }
            else if (_secondDirection == side.Left)
            {
                isLeft = true;
            }
        }

        if (isLeft)
        {
            _tempDistance *= -1;
        }
        else
        {
            _tempDistance *= 1;
        }
       
        
        _opponentPos.y = 0;
        
        
        // Left ends on the opponent's right. With the opponent at x 5 and a distance of 2, Left
        // puts the target at x 7 and Right at x 3. The y becomes 0 and z stays the opponent's.
        target.transform.position = _opponentPos + Vector3.left * _tempDistance;
    }
}
