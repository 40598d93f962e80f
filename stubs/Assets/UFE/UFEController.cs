// Stand-in for UFE (the fighting engine): the per-side controller (UFEController) that holds the AI
// components, the AI engine choice, the AI profile asset (AIInfo) and the plain rule-based AI.
using UnityEngine;

public enum AIEngine
{
    None,
    Default,
    FuzzyAI,
    BananaAI
}

/// <summary>Profile of the rule-based AI.</summary>
public class AIInfo : ScriptableObject
{
    /// <summary>Chance (0..1) to attack at a decision when the opponent is in reach.</summary>
    public float aggressiveness = 0.5f;
    /// <summary>Chance (0..1) to block at a decision when the opponent attacks within reach.</summary>
    public float blockChance = 0.3f;
    /// <summary>Seconds between two decisions.</summary>
    public float reactionTime = 0.2f;
}

/// <summary>
/// One per side, created once by UFE on a persistent GameObject that holds both AI components (the
/// game's BananaAI and a RuleBasedAI). cpuController is the one polled when the side is CPU.
/// </summary>
public class UFEController
{
    private readonly BananaAI _bananaAI;
    private readonly RuleBasedAI _ruleBasedAI;

    public AbstractInputController cpuController;

    internal UFEController(int player, GameObject holder)
    {
        _bananaAI = holder.AddComponent<BananaAI>();
        _bananaAI.player = player;
        _ruleBasedAI = holder.AddComponent<RuleBasedAI>();
        _ruleBasedAI.player = player;
        cpuController = _ruleBasedAI;
    }

    /// <summary>BananaAI for AIEngine.BananaAI, RuleBasedAI for FuzzyAI and Default, none for None.</summary>
    public void SetAIController(int player, AIEngine engine)
    {
        if (engine == AIEngine.BananaAI)
        {
            cpuController = _bananaAI;
        }
        else if (engine == AIEngine.FuzzyAI || engine == AIEngine.Default)
        {
            cpuController = _ruleBasedAI;
        }
        else
        {
            cpuController = null;
        }

        if (cpuController)
        {
            cpuController.player = player;
        }
    }
}

/// <summary>
/// A plain AI: every reactionTime seconds it decides to walk toward the opponent while out of reach
/// of its Button1 move, to block when the opponent's move can reach it, or to attack with Button1.
/// </summary>
public class RuleBasedAI : AbstractInputController
{
    private AIInfo _info;
    private float _decisionTime;
    private float _horizontal;
    private bool _attack;
    private bool _block;

    public void SetAIInformation(AIInfo aiInfo)
    {
        _info = aiInfo;
        _decisionTime = 0f;
    }

    public override InputEvents ReadInput(InputReferences inputReference)
    {
        ControlsScript me = UFE.GetControlsScript(player);
        if (!me || !me.OpControlsScript)
        {
            return InputEvents.Default;
        }

        // The engine polls the horizontal axis first in each step, so the decision is made there.
        if (inputReference.inputType == InputType.HorizontalAxis)
        {
            Decide(me);
            return new InputEvents(_horizontal);
        }

        if (inputReference.inputType == InputType.Button)
        {
            if (inputReference.engineRelatedButton == ButtonPress.Button1 && _attack)
            {
                _attack = false;
                return new InputEvents(true);
            }

            if (inputReference.engineRelatedButton == ButtonPress.Button4 && _block)
            {
                _block = false;
                return new InputEvents(true);
            }
        }

        return InputEvents.Default;
    }

    private void Decide(ControlsScript me)
    {
        _decisionTime -= Time.fixedDeltaTime;
        if (_decisionTime > 0f)
        {
            return;
        }

        float aggressiveness = _info ? _info.aggressiveness : 0.5f;
        float blockChance = _info ? _info.blockChance : 0.3f;
        _decisionTime = _info ? _info.reactionTime : 0.2f;

        _horizontal = 0f;
        _attack = false;
        _block = false;

        ControlsScript opponent = me.OpControlsScript;
        float distance = System.Math.Abs(opponent.transform.position.x - me.transform.position.x);
        MoveInfo attack = me.FindMove(ButtonPress.Button1);
        float reach = attack ? attack.reach : 1f;

        if (opponent.currentMove && distance <= opponent.currentMove.reach && UFE.Random.NextDouble() < blockChance)
        {
            _block = true;
        }
        else if (distance > reach)
        {
            // -mirror is the forward direction.
            _horizontal = -me.mirror;
        }
        else if (UFE.Random.NextDouble() < aggressiveness)
        {
            _attack = true;
        }
    }
}
