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

/// <summary>Profile of the rule-based AI, which the game hands on; the plain AI below plays the same with any.</summary>
public class AIInfo : ScriptableObject
{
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
/// A plain AI: every ReactionTime seconds it decides to walk toward the opponent while out of reach
/// of its Button1 move, to block (chance BlockChance) when the opponent's move can reach it, or to
/// attack with Button1 (chance Aggressiveness).
/// </summary>
public class RuleBasedAI : AbstractInputController
{
    private const float Aggressiveness = 0.5f;
    private const float BlockChance = 0.3f;
    private const float ReactionTime = 0.2f;

    private float _decisionTime;
    private float _horizontal;
    private bool _attack;
    private bool _block;

    public void SetAIInformation(AIInfo aiInfo)
    {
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

        _decisionTime = ReactionTime;

        _horizontal = 0f;
        _attack = false;
        _block = false;

        ControlsScript opponent = me.OpControlsScript;
        float distance = System.Math.Abs(opponent.transform.position.x - me.transform.position.x);
        MoveInfo attack = me.FindMove(ButtonPress.Button1);
        float reach = attack ? attack.reach : 1f;

        if (opponent.currentMove && distance <= opponent.currentMove.reach && UFE.Random.NextDouble() < BlockChance)
        {
            _block = true;
        }
        else if (distance > reach)
        {
            // -mirror is the forward direction.
            _horizontal = -me.mirror;
        }
        else if (UFE.Random.NextDouble() < Aggressiveness)
        {
            _attack = true;
        }
    }
}
