// Stand-in for UFE (the fighting engine): the fight: StartGame spawns the stage and both fighters and
// raises OnGameBegin, OnRoundBegins and the "Fight!" alert; a runner steps both fighters each fixed
// step; a K.O. leads to OnRoundEnds and OnGameEnds; EndGame removes fighters and stage.
using System.Collections.Generic;
using ControlFreak2;
using UnityEngine;

public static partial class UFE
{
    private enum FightPhase
    {
        None,
        Intro,
        Fighting,
        KnockOut,
        Over
    }

    private static FightPhase s_phase;
    private static float s_timer;
    private static ControlsScript s_p1;
    private static ControlsScript s_p2;
    private static StageOptions s_stage;
    private static UFEFightRunner s_runner;
    private static ControlsScript s_winner;
    private static ControlsScript s_loser;
    private static InputRig s_rig;

    /// <summary>The stage GameObject StartGame created.</summary>
    public static GameObject StageInstance { get; private set; }

    /// <summary>True between the "Fight!" alert and the "K.O." alert.</summary>
    public static bool IsFighting
    {
        get { return s_phase == FightPhase.Fighting && s_runner; }
    }

    /// <summary>A fight started and not ended (a scene load that destroyed its runner ends it too).</summary>
    private static bool FightExists
    {
        get { return s_phase != FightPhase.None && s_runner; }
    }

    public static ControlsScript GetControlsScript(int player)
    {
        if (player == 1)
        {
            return s_p1;
        }
        if (player == 2)
        {
            return s_p2;
        }
        return null;
    }

    public static ControlsScript GetPlayer1ControlsScript()
    {
        return s_p1;
    }

    public static ControlsScript GetPlayer2ControlsScript()
    {
        return s_p2;
    }

    /// <summary>
    /// Starts a fight between the characters set with SetPlayer1/SetPlayer2 on the stage set with
    /// SetStage (the first stage if the name is unknown). With continuing the intro is skipped and
    /// "Fight!" comes at the first step.
    /// </summary>
    public static void StartGame(bool continuing)
    {
        if (s_phase != FightPhase.None)
        {
            int localPlayer = s_localPlayer;
            EndGame(false);
            s_localPlayer = localPlayer;
        }
        if (s_paused)
        {
            PauseGame(false);
        }
        if (!s_selected[1] || !s_selected[2])
        {
            throw new System.InvalidOperationException("UFE.StartGame: SetPlayer1 and SetPlayer2 must name characters first.");
        }

        EnsureControllers();
        s_stage = FindStage(s_stageName);
        StageInstance = s_stage.prefab ? Object.Instantiate(s_stage.prefab) : new GameObject(s_stage.stageName);

        s_p1 = SpawnFighter(1, s_selected[1], config.roundOptions.p1XPosition);
        s_p2 = SpawnFighter(2, s_selected[2], config.roundOptions.p2XPosition);
        s_p1.SetOpponent(s_p2);
        s_p2.SetOpponent(s_p1);

        s_controllersObject.SetActive(true);
        UFEFightRunner runner = new GameObject("UFE Fight").AddComponent<UFEFightRunner>();
        s_runner = runner;
        s_phase = FightPhase.Intro;
        s_timer = continuing ? 0f : config.roundOptions.introDelay;

        if (OnGameBegin != null)
        {
            OnGameBegin(s_p1.myInfo, s_p2.myInfo, s_stage);
        }
        if (runner != s_runner)
        {
            return;
        }
        if (OnRoundBegins != null)
        {
            OnRoundBegins(1);
        }
    }

    /// <summary>Destroys the fighters, the stage and the fight; the network game (if any) ends.</summary>
    public static void EndGame(bool value)
    {
        if (s_p1)
        {
            Object.Destroy(s_p1.gameObject);
        }
        if (s_p2)
        {
            Object.Destroy(s_p2.gameObject);
        }
        if (StageInstance)
        {
            Object.Destroy(StageInstance);
        }
        if (s_runner)
        {
            Object.Destroy(s_runner.gameObject);
        }
        s_runner = null;
        s_phase = FightPhase.None;
        if (s_controllersObject)
        {
            s_controllersObject.SetActive(false);
        }
        s_localPlayer = 1;
    }

    internal static void FightStep(UFEFightRunner runner)
    {
        if (runner != s_runner || s_paused)
        {
            return;
        }

        float dt = Time.fixedDeltaTime * (config.gameSpeed > 0f ? config.gameSpeed : 1f);
        if (s_phase == FightPhase.Intro)
        {
            s_timer -= dt;
            if (s_timer <= 0f)
            {
                s_phase = FightPhase.Fighting;
                RaiseAlert("Fight!", null);
            }
        }
        else if (s_phase == FightPhase.Fighting)
        {
            s_p1.FightStep(dt);
            if (runner != s_runner || s_phase != FightPhase.Fighting)
            {
                return;
            }
            s_p2.FightStep(dt);
            if (runner != s_runner || s_phase != FightPhase.Fighting)
            {
                return;
            }

            // A life taken to 0 outside a hit (a skill's damage) is a K.O. too.
            if (s_p1.myInfo.currentLifePoints <= 0f)
            {
                s_p1.DeathHit();
            }
            else if (s_p2.myInfo.currentLifePoints <= 0f)
            {
                s_p2.DeathHit();
            }
        }
        else if (s_phase == FightPhase.KnockOut)
        {
            s_timer -= dt;
            if (s_timer > 0f)
            {
                return;
            }

            s_phase = FightPhase.Over;
            CharacterInfo winner = s_winner.myInfo;
            CharacterInfo loser = s_loser.myInfo;
            if (OnRoundEnds != null)
            {
                OnRoundEnds(winner, loser);
            }
            if (runner != s_runner)
            {
                return;
            }
            if (OnGameEnds != null)
            {
                OnGameEnds(winner, loser);
            }
        }
    }

    /// <summary>The loser's fall: "K.O." alert now, OnRoundEnds and OnGameEnds after the end delay.</summary>
    internal static void KnockOut(ControlsScript loser)
    {
        if (s_phase != FightPhase.Fighting || (loser != s_p1 && loser != s_p2))
        {
            return;
        }

        s_phase = FightPhase.KnockOut;
        s_timer = config.roundOptions.endDelay;
        s_loser = loser;
        s_winner = loser.OpControlsScript;
        loser.currentState = PossibleStates.Down;
        s_p1.EndMove();
        s_p2.EndMove();
        RaiseAlert("K.O.", s_winner.myInfo);
    }

    /// <summary>What a side's controller answers: the CPU controller for a CPU side, else the InputRig.</summary>
    internal static InputEvents PollInput(int player, InputReferences reference)
    {
        if (GetCPU(player))
        {
            UFEController controller = GetController(player);
            return controller.cpuController ? controller.cpuController.ReadInput(reference) : InputEvents.Default;
        }

        if (!s_rig)
        {
            s_rig = Object.FindObjectOfType<InputRig>();
        }
        if (!s_rig || !s_rig.isActiveAndEnabled)
        {
            return InputEvents.Default;
        }
        if (reference.inputType == InputType.Button)
        {
            return new InputEvents(s_rig.ReadButton(reference.inputButtonName));
        }
        return new InputEvents(s_rig.GetAxis(reference.inputButtonName));
    }

    internal static float ClampToStage(float x)
    {
        if (s_stage == null)
        {
            return x;
        }
        return Mathf.Clamp(x, s_stage.leftBoundary, s_stage.rightBoundary);
    }

    private static StageOptions FindStage(string stageName)
    {
        StageOptions[] stages = config.stages;
        if (stages != null)
        {
            foreach (StageOptions stage in stages)
            {
                if (stage != null && stage.stageName == stageName)
                {
                    return stage;
                }
            }
            if (stages.Length > 0 && stages[0] != null)
            {
                return stages[0];
            }
        }
        return new StageOptions { stageName = stageName ?? "Stage", weathers = new Weather[0] };
    }

    private static ControlsScript SpawnFighter(int player, CharacterInfo asset, float x)
    {
        CharacterInfo info = Object.Instantiate(asset);
        info.name = asset.name;
        info.playerNum = player;
        info.currentLifePoints = info.lifePoints;
        info.currentGaugePoints = 0f;
        info.moves = CloneMoves(asset.moves);

        GameObject fighter = new GameObject("Player " + player);
        fighter.transform.position = new Vector3(x, 0f, 0f);
        PhysicsScript physics = fighter.AddComponent<PhysicsScript>();
        MoveSetScript moveSet = fighter.AddComponent<MoveSetScript>();
        ControlsScript controls = fighter.AddComponent<ControlsScript>();
        if (info.characterPrefab)
        {
            GameObject model = Object.Instantiate(info.characterPrefab, fighter.transform);
            model.transform.localPosition = Vector3.zero;
        }
        controls.Setup(info, physics, moveSet);
        return controls;
    }

    /// <summary>Each fighter gets its own instances of its moves (currentFrame, casted flags).</summary>
    private static MoveSetData[] CloneMoves(MoveSetData[] sets)
    {
        if (sets == null)
        {
            return new MoveSetData[0];
        }

        Dictionary<MoveInfo, MoveInfo> clones = new Dictionary<MoveInfo, MoveInfo>();
        MoveSetData[] result = new MoveSetData[sets.Length];
        for (int i = 0; i < sets.Length; i++)
        {
            MoveSetData set = sets[i] ?? new MoveSetData();
            MoveInfo[] moves = set.attackMoves ?? new MoveInfo[0];
            MoveSetData copy = new MoveSetData { basicMoves = set.basicMoves ?? new BasicMoves(), attackMoves = new MoveInfo[moves.Length] };
            for (int m = 0; m < moves.Length; m++)
            {
                MoveInfo move = moves[m];
                if (!move)
                {
                    continue;
                }
                MoveInfo clone;
                if (!clones.TryGetValue(move, out clone))
                {
                    clone = Object.Instantiate(move);
                    clone.name = move.name;
                    clones[move] = clone;
                }
                copy.attackMoves[m] = clone;
            }
            result[i] = copy;
        }
        return result;
    }
}

/// <summary>Drives the fight started by UFE.StartGame, one engine step per fixed step.</summary>
public class UFEFightRunner : MonoBehaviour
{
    private void FixedUpdate()
    {
        UFE.FightStep(this);
    }
}
