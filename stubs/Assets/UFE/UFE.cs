// Stand-in for UFE (the fighting engine): the static engine API the game calls: events, config,
// player/CPU/stage selection, controllers, pause, music and sound (nothing plays), the network-game entry and
// the engine's random generator. The fight itself is in UFEFight.cs.
using UnityEngine;

public static partial class UFE
{
    public delegate void GameBeginHandler(CharacterInfo player1, CharacterInfo player2, StageOptions stage);
    public delegate void GameEndsHandler(CharacterInfo winner, CharacterInfo loser);
    public delegate void GamePausedHandler(bool isPaused);
    public delegate void HitHandler(HitBox strokeHitBox, MoveInfo move, CharacterInfo player);
    public delegate void InputHandler(InputReferences[] inputReferences, int player);
    public delegate void IntHandler(int newInt);
    public delegate void MeterHandler(float newFloat, CharacterInfo player);
    public delegate void MoveHandler(MoveInfo move, CharacterInfo player);
    public delegate void StringHandler(string newString, CharacterInfo player);

    public static event GameBeginHandler OnGameBegin;
    /// <summary>Raised with the winner and the loser, after OnRoundEnds.</summary>
    public static event GameEndsHandler OnGameEnds;
    public static event IntHandler OnRoundBegins;
    public static event GameEndsHandler OnRoundEnds;
    /// <summary>Raised with the defender's hit box, the move and the attacker.</summary>
    public static event HitHandler OnHit;
    /// <summary>Raised before the damage of a hit is computed, with the attacker.</summary>
    public static event HitHandler OnPreHit;
    /// <summary>Raised when the defender blocks a hit, with the attacker.</summary>
    public static event HitHandler OnBlock;
    /// <summary>Raised when a fighter starts a move, and with a null move when the move ends.</summary>
    public static event MoveHandler OnMove;
    /// <summary>Raised with the buttons a fighter pressed in a step.</summary>
    public static event InputHandler OnInput;
    public static event StringHandler OnNewAlert;
    /// <summary>Raised with the fighter's life after it changed.</summary>
    public static event MeterHandler OnLifePointsChange;
    /// <summary>Raised with the fighter's life before damage is taken from it.</summary>
    public static event MeterHandler OnBeforeLifePointsChange;
    public static event GamePausedHandler OnGamePaused;

    public static GameMode gameMode;
    /// <summary>The engine's random generator (critical hits, the game's random rolls); may be replaced
    /// by a seeded one.</summary>
    public static System.Random Random = new System.Random();

    private static GlobalInfo s_config;
    private static readonly CharacterInfo[] s_selected = new CharacterInfo[3];
    private static readonly bool[] s_cpu = new bool[3];
    private static string s_stageName;
    private static bool s_paused;
    private static float s_timeScaleBeforePause = 1f;
    private static int s_localPlayer = 1;
    private static GameObject s_controllersObject;
    private static readonly UFEController[] s_controllers = new UFEController[3];

    /// <summary>Loaded from Resources "UFE/Config" on first use.</summary>
    public static GlobalInfo config
    {
        get
        {
            if (s_config == null)
            {
                s_config = Resources.Load<GlobalInfo>("UFE/Config");
                if (s_config == null)
                {
                    Debug.LogError("UFE: no config at Resources/UFE/Config; using defaults.");
                    s_config = ScriptableObject.CreateInstance<GlobalInfo>();
                }
            }
            return s_config;
        }
        set
        {
            s_config = value;
        }
    }

    public static MultiplayerAPI multiplayerAPI
    {
        get { return PhotonMultiplayerAPI.Instance; }
    }

    public static void SetPlayer1(CharacterInfo player1)
    {
        s_selected[1] = player1;
    }

    public static void SetPlayer2(CharacterInfo player2)
    {
        s_selected[2] = player2;
    }

    /// <summary>During a fight the fight's instance of the character (life, gauge, playerNum), else
    /// the selected character asset.</summary>
    public static CharacterInfo GetPlayer(int player)
    {
        if (player != 1 && player != 2)
        {
            return null;
        }
        if (FightExists)
        {
            return GetControlsScript(player).myInfo;
        }
        return s_selected[player];
    }

    public static CharacterInfo GetPlayer1()
    {
        return GetPlayer(1);
    }

    public static void SetCPU(int player, bool cpuToggle)
    {
        if (player == 1 || player == 2)
        {
            s_cpu[player] = cpuToggle;
        }
    }

    public static bool GetCPU(int player)
    {
        return (player == 1 || player == 2) && s_cpu[player];
    }

    public static void SetStage(string stageName)
    {
        s_stageName = stageName;
    }

    public static int GetLocalPlayer()
    {
        return s_localPlayer;
    }

    public static UFEController GetController(int player)
    {
        EnsureControllers();
        return player == 1 || player == 2 ? s_controllers[player] : null;
    }

    public static bool isPaused()
    {
        return s_paused;
    }

    /// <summary>Pausing stops the fight and scaled time (real-time waits still run); resuming restores
    /// the time scale. OnGamePaused is raised on each change.</summary>
    public static void PauseGame(bool pause)
    {
        if (pause == s_paused)
        {
            return;
        }
        s_paused = pause;
        if (pause)
        {
            s_timeScaleBeforePause = Time.timeScale;
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = s_timeScaleBeforePause;
        }

        if (OnGamePaused != null)
        {
            OnGamePaused(pause);
        }
    }

    public static void PlayMusic(AudioClip music)
    {
    }

    public static void StopMusic()
    {
    }

    public static void SetMusicVolume(float volume)
    {
    }

    public static void SetSoundFXVolume(float volume)
    {
    }

    public static void PlaySound(AudioClip sound)
    {
    }

    /// <summary>
    /// Prepares a duel on the in-memory multiplayer server: the local player takes side localPlayer
    /// (side 1 is the room's master client) and the remote side is played by the server with the CPU
    /// controller. The fight itself starts with StartGame.
    /// </summary>
    public static void StartNetworkGame(float fadeTime, int localPlayer, bool startImmediately)
    {
        s_localPlayer = localPlayer == 2 ? 2 : 1;
        s_cpu[3 - s_localPlayer] = true;
        PhotonNetwork.EnterMatchRoom(s_localPlayer == 1);
    }

    private static void EnsureControllers()
    {
        if (s_controllersObject)
        {
            return;
        }

        // Kept inactive between fights; the AI components wake (and subscribe to OnGameBegin) when
        // the first fight activates it, before OnGameBegin is raised.
        s_controllersObject = new GameObject("UFE Controllers");
        s_controllersObject.SetActive(false);
        Object.DontDestroyOnLoad(s_controllersObject);
        for (int player = 1; player <= 2; player++)
        {
            GameObject holder = new GameObject("Player " + player + " Controller");
            holder.transform.SetParent(s_controllersObject.transform);
            s_controllers[player] = new UFEController(player, holder);
        }
    }

    internal static void RaiseMove(MoveInfo move, CharacterInfo player)
    {
        if (OnMove != null)
        {
            OnMove(move, player);
        }
    }

    internal static void RaiseInput(InputReferences[] inputReferences, int player)
    {
        if (OnInput != null)
        {
            OnInput(inputReferences, player);
        }
    }

    internal static void RaiseAlert(string alert, CharacterInfo player)
    {
        if (OnNewAlert != null)
        {
            OnNewAlert(alert, player);
        }
    }

    internal static void RaisePreHit(HitBox hitBox, MoveInfo move, CharacterInfo attacker)
    {
        if (OnPreHit != null)
        {
            OnPreHit(hitBox, move, attacker);
        }
    }

    internal static void RaiseHit(HitBox hitBox, MoveInfo move, CharacterInfo attacker)
    {
        if (OnHit != null)
        {
            OnHit(hitBox, move, attacker);
        }
    }

    internal static void RaiseBlock(HitBox hitBox, MoveInfo move, CharacterInfo attacker)
    {
        if (OnBlock != null)
        {
            OnBlock(hitBox, move, attacker);
        }
    }

    internal static void RaiseBeforeLifePointsChange(float life, CharacterInfo player)
    {
        if (OnBeforeLifePointsChange != null)
        {
            OnBeforeLifePointsChange(life, player);
        }
    }

    internal static void RaiseLifePointsChange(float life, CharacterInfo player)
    {
        if (OnLifePointsChange != null)
        {
            OnLifePointsChange(life, player);
        }
    }
}
