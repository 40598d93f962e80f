/*
 * Runs a fighting-game session on top of the UFE framework. SetupMatch, SetupInfiniteMode or
 * SetupMultiplayerGame stores a level and hands characters, stage and CPU flags to UFE, then
 * BeginGame starts it. When UFE_OnGameBegin fires it equips both fighters, computes and caps their
 * stats and sets their AI. The other UFE handlers then react to moves, hits and life changes.
 * UFE_OnGameEnds pays out rewards and hands control back through GameEndSetup to the map. The
 * class also keeps pools for damage texts, hit effects and projectiles, and polls rewarded-ad
 * readiness in FixedUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AI4Unity.Fuzzy.PublicClass;
using AppAdvisory.Ads;
using ControlFreak2;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and not cleared in OnDestroy, so Instance always points at the most
    /// recently awakened GameManager.
    /// </summary>
    private static GameManager _instance;

    /// <summary>
    /// Signature of the callback raised when a Test level ends.
    /// </summary>
    public delegate void d_testFinish();

    /// <summary>
    /// Invoked from UFE_OnGameEnds only for Test levels; those games skip rewards, saving and the
    /// ad counter.
    /// </summary>
    public d_testFinish OnTestFinished;

    /// <summary>
    /// The level of the running or last match, set by SetupMatch or SetupMultiplayerGame; almost
    /// every handler reads it, so one of those must run before BeginGame.
    /// </summary>
    private MapPoint.MapPointInfo _currentLevel;

    /// <summary>
    /// Serialized reference exposed through Player; nothing in this class writes it.
    /// </summary>
    [SerializeField] private CharacterInfo _player;
    /// <summary>
    /// Animators are kept by UFE side (1 and 2), not by _playerIndex, because Update drives them
    /// per side.
    /// </summary>
    private Animator _player1Anim;
    private Animator _player2Anim;

    /// <summary>
    /// When non-null, UFE_OnGameBegin equips this set instead of the saved gear and skips saved
    /// colors, item levels, skin and hair. GameEndSetup and UFE_OnGameEnds reset it to null, so it
    /// lasts for one game.
    /// </summary>
    private EquipmentSet _customEquipment;
    /// <summary>
    /// When non-null, it replaces the local player's computed stats after capping, so its values
    /// are used exactly as given; no method here resets it.
    /// </summary>
    private StatsUpgrade _customUpgrade;

    /// <summary>
    /// Map or Fight; BeginGame sets Fight and CompleteEndSetup sets Map when it returns to the map.
    /// </summary>
    private gameLocation _gameLocation;
    /// <summary>
    /// The local player's equipment base, found through _playerIndex, so in a multiplayer game as
    /// side 2 it belongs to UFE player 2.
    /// </summary>
    private EquipmentBase _equipBasePlayer1;

    /// <summary>
    /// The opponent's equipment base, found through _opponentIndex; it may be null when that
    /// fighter has none, and the opponent gear block is then skipped.
    /// </summary>
    private EquipmentBase _equipBasePlayer2;

    //Ads
    private bool _adsAvailable;
    /// <summary>
    /// Set when a rewarded video starts. It is cleared by the ad callback, or by FixedUpdate once
    /// _currentAdsCooldown reaches zero, whichever comes first.
    /// </summary>
    private bool _adsLocked;
    /// <summary>
    /// Seconds left before FixedUpdate lifts _adsLocked on its own.
    /// </summary>
    private float _currentAdsCooldown;
    /// <summary>
    /// Seconds until FixedUpdate next asks the ad manager whether a rewarded video is ready; it
    /// starts at 0, so the first FixedUpdate polls at once.
    /// </summary>
    private float _currentCheckAdsFrequency;
    /// <summary>
    /// Set by the ad callback and consumed on the next FixedUpdate, which grants the reward through
    /// AdRewardCompleteAction.
    /// </summary>
    private bool _adRewardSuccess;


    /// <summary>
    /// Touch input rig found in Start; it is active only between UFE_OnGameBegin and
    /// CompleteEndSetup.
    /// </summary>
    private ControlFreak2.InputRig _controller;
    /// <summary>
    /// Remembers the displayLevelUp choice, so a halted return to the map can resume later with the
    /// same value.
    /// </summary>
    private bool _backToMapDisplayLevelUp;

    /// <summary>
    /// While true, ContinueBackToMap returns at once; SetupMatch resets it and HaltBackToMap(false)
    /// releases it.
    /// </summary>
    private bool _backToMapHalted;
    /// <summary>
    /// Curses read from each side's equipment at round start; UFE_OnHit adds them to the defender
    /// when a weapon hit spawns a hit effect.
    /// </summary>
    private Curse[] _cursesPlayer1;
    private Curse[] _cursesPlayer2;

    /// <summary>
    /// Set by UFE_OnMove and read every frame by Update to cast abilities and curses and to drive
    /// the leg layer; null while no move plays.
    /// </summary>
    private MoveInfo _currentPlayer1Move;
    private MoveInfo _currentPlayer2Move;
    /// <summary>
    /// Counts finished fights since the last ad; UFE_OnGameEnds resets it when it reaches
    /// GameSetup.AdsFrequency.
    /// </summary>
    private int _currentFightNumber;
    /// <summary>
    /// Scene loaded by GoToFileSelection.
    /// </summary>
    private readonly string _cleanerScene = "Cleaner";
    private Queue<Coin> _coins = new Queue<Coin>();
    /// <summary>
    /// Idle damage texts ready for reuse; GetDamageText grows it by one instance when it is empty.
    /// </summary>
    private Queue<FloatingText> _damageTexts = new Queue<FloatingText>();
    private Queue<ChestItem> _chest = new Queue<ChestItem>();
    /// <summary>
    /// True from the "Fight!" alert to the "K.O." alert, and cleared again at each round start.
    /// </summary>
    private bool _fighting;
    [SerializeField] private GameObject _fightUI;
    private Camera _camera;
    /// <summary>
    /// Instantiated under the camera in Awake and toggled by ShowKoBackground.
    /// </summary>
    private GameObject _koBackground;

    /// <summary>
    /// Map scene content, hidden while fighting and shown again by ContinueBackToMap.
    /// </summary>
    [SerializeField] private GameObject _mapContainer;
    /// <summary>
    /// Hit particle prefab for side 1; it is reset to null at each game begin and set from the
    /// right weapon's HitParticles.
    /// </summary>
    private GameObject _player1HitEffect;
    private GameObject _player2HitEffect;
    /// <summary>
    /// The last non-null move before the current one; UFE_OnHit uses it to reset a charged move's
    /// cooldown.
    /// </summary>
    private MoveInfo _previousPlayer1Move;
    private MoveInfo _previousPlayer2Move;


    /// <summary>
    /// True from UFE_OnGameBegin until CompleteEndSetup; Update does nothing while it is false.
    /// </summary>
    private bool _gameStarted;

    /// <summary>
    /// True from BeginGame until UFE_OnGameBegin fires.
    /// </summary>
    private bool _gameStarting;


    /// <summary>
    /// True between UFE's round-begin and round-end events and cleared again in CompleteEndSetup.
    /// </summary>
    private bool _roundStarted;
    /// <summary>
    /// Seconds ads stay locked after a rewarded video starts, in case the completion callback does
    /// not arrive.
    /// </summary>
    private readonly float _adsLockCooldown = 1f;

    //Ads
    private readonly float _checkAdsFrequency = 5f;


    //Animations
    private readonly string _horizonalAnim = "Horizontal";


    //Setup
    [Space] [Header("Setup")] [SerializeField]
    private GameSetup _gameSetup;

    /// <summary>
    /// Animator hash of _horizonalAnim, computed in Start and written by Update.
    /// </summary>
    private int _horizonalAnimHash;

    /// <summary>
    /// Weapon trails per side. They start as empty arrays so UFE_OnMove's loops run zero times
    /// before the first game begins.
    /// </summary>
    private XftWeapon.XWeaponTrail[] _player1Trails = new XftWeapon.XWeaponTrail[0];

    private XftWeapon.XWeaponTrail[] _player2Trails = new XftWeapon.XWeaponTrail[0];
    /// <summary>
    /// Physics per side; Update feeds its MoveDirection into the leg blend.
    /// </summary>
    private PhysicsScript _player1Physics;
    private PhysicsScript _player2Physics;

    /// <summary>
    /// The UFE side played by the local player: 1 by default, swapped to 2 for a multiplayer client
    /// that is not the master.
    /// </summary>
    private int _playerIndex = 1;

    /// <summary>
    /// Maps each pooled projectile transform to the component added to it, so the component is
    /// added only the first time an instance is handed out.
    /// </summary>
    private Dictionary<Transform, ProjectileMoveScript> _projectiles =
        new Dictionary<Transform, ProjectileMoveScript>();

    /// <summary>
    /// The UFE side of the opponent, always the other side from _playerIndex.
    /// </summary>
    private int _opponentIndex = 2;

    /// <summary>
    /// Damage texts currently shown; CompleteEndSetup returns all of them to the pool.
    /// </summary>
    private List<FloatingText> _spawnedTexts = new List<FloatingText>();

    [SerializeField] private Tutorial _tutorial;

    [SerializeField] private Transform _textContainer;
    /// <summary>
    /// Set by GameEndSetup and cleared one end-of-frame after BeginGame or ContinueBackToMap starts
    /// transitionStateDelay. While set, RestartGame, ExitGame, ContinueInfinite and GameEndSetup
    /// return early.
    /// </summary>
    private bool _transitioningState;

    /// <summary>
    /// Set by UFE_OnGameEnds; BackToMap reads it to decide on the ending comic.
    /// </summary>
    private bool _wonGame;

    public static GameManager Instance
    {
        get { return _instance; }
    }

    public gameLocation GameLocation
    {
        get { return _gameLocation; }
    }

    public CharacterInfo Player
    {
        get { return _player; }
    }

    public EquipmentBase EquipBasePlayer1
    {
        get { return _equipBasePlayer1; }
    }

    public EquipmentBase EquipBasePlayer2
    {
        get { return _equipBasePlayer2; }
    }

    public Camera Camera
    {
        get { return _camera; }
    }

    public GameSetup GameSetup
    {
        get { return _gameSetup; }
    }

    public bool GameStarted
    {
        get { return _gameStarted; }
    }

    public bool GameStarting
    {
        get { return _gameStarting; }
    }

    public bool RoundStarted
    {
        get { return _roundStarted; }
    }


    /// <summary>
    /// Seconds left before the next rewarded video, counted on PlayFabManager time. With a 300 s
    /// cooldown and a reward 120 s ago it gives 180; 400 s ago gives -100, which is clamped to 0.
    /// DisplayRewardAd requires exactly 0.
    /// </summary>
    public double VideoRewardTimeLeft
    {
        get
        {
            var sinceLastReward = PlayFabManager.Instance.Time -
                                  SaveManager.Instance.GameData.LastRewardAd;
            var secondsSinceLastReward = sinceLastReward.TotalSeconds;
            var timeLeft = GameSetup.VideoRewardCooldown - secondsSinceLastReward;
            if (timeLeft < 0) timeLeft = 0;
            return timeLeft;
        }
    }
    
    /// <summary>
    /// Same countdown as VideoRewardTimeLeft, but measured from LastDoubleRewardAd against
    /// VideoDoubleRewardCooldown.
    /// </summary>
    public double VideoDoubleRewardTimeLeft
    {
        get
        {
            var sinceLastReward = PlayFabManager.Instance.Time -
                                  SaveManager.Instance.GameData.LastDoubleRewardAd;
            var secondsSinceLastReward = sinceLastReward.TotalSeconds;
            var timeLeft = GameSetup.VideoDoubleRewardCooldown - secondsSinceLastReward;
            if (timeLeft < 0) timeLeft = 0;
            return timeLeft;
        }
    }
    
    /// <summary>
    /// Same countdown, measured from LastChestRewardAd against ChestRewardCooldown.
    /// </summary>
    public double ChestRewardTimeLeft
    {
        get
        {
            var sinceLastReward = PlayFabManager.Instance.Time -
                                  SaveManager.Instance.GameData.LastChestRewardAd;
            var secondsSinceLastReward = sinceLastReward.TotalSeconds;
            var timeLeft = GameSetup.ChestRewardCooldown - secondsSinceLastReward;
            if (timeLeft < 0) timeLeft = 0;
            return timeLeft;
        }
    }
    /// <summary>
    /// Seconds from PlayFabManager's time to the start of the day after DateTime.Today; at 22:30
    /// that is 5400, and a negative result is clamped to 0.
    /// </summary>
    public double DayTimeLeft
    {
        get
        {
            var now = PlayFabManager.Instance.Time;
            var untilNextDay = DateTime.Today.AddDays(1)-now;
            var timeLeft = untilNextDay.TotalSeconds;
            if (timeLeft < 0) timeLeft = 0;
            return timeLeft;
        }
    }

    public bool Fighting
    {
        get { return _fighting; }
    }

    public EquipmentSet CustomEquipment
    {
        get { return _customEquipment; }
        set { _customEquipment = value; }
    }

    public StatsUpgrade CustomUpgrade
    {
        get { return _customUpgrade; }
        set { _customUpgrade = value; }
    }

    public MapPoint.MapPointInfo CurrentLevel
    {
        get { return _currentLevel; }
    }

    /// <summary>
    /// Registers the singleton, then builds the KO background and subscribes to UFE events. The
    /// event list here must match the removals in OnDestroy.
    /// </summary>
    private void Awake()
    {
        _instance = this;

        _camera = Camera.main;
   
        // The background is parented to the camera with zero local offset and rotation, so it
        // stays in front of the view wherever the camera moves.
        _koBackground = Instantiate(GameSetup.KoBackground, _camera.transform);
        _koBackground.transform.localPosition = Vector3.zero;
        _koBackground.transform.localRotation = Quaternion.identity;
        ShowKoBackground(false);

        UFE.OnGameBegin += UFE_OnGameBegin;
        UFE.OnGameEnds += UFE_OnGameEnds;
        UFE.OnHit += UFE_OnHit;
        UFE.OnPreHit += UFE_OnPreHit;
        UFE.OnMove += UFE_OnMove;
        UFE.OnInput += UFE_OnInput;
        UFE.OnRoundBegins += UFE_OnRoundBegins;
        UFE.OnRoundEnds += UFE_OnRoundEnds;
        UFE.OnNewAlert += UFE_OnNewAlert;
        UFE.OnLifePointsChange += UFE_OnLifePointsChange;
        UFE.OnBeforeLifePointsChange += UFE_OnBeforeLifePointsChange;

        // Restores normal time, since startTutorial leaves timeScale near zero until
        // FinishTutorial runs.
        Time.timeScale = 1f;

        // When the welcome screen has not run, the scene is replaced; the setup above has already
        // happened by then.
        if (!WelcomeScreen.Welcomed)
        {
            GoToFileSelection();
            return;
        }
    }

    /// <summary>
    /// Removes every handler added in Awake, so UFE does not call into a destroyed manager.
    /// </summary>
    private void OnDestroy()
    {
        UFE.OnGameBegin -= UFE_OnGameBegin;
        UFE.OnGameEnds -= UFE_OnGameEnds;
        UFE.OnHit -= UFE_OnHit;
        UFE.OnPreHit -= UFE_OnPreHit;
        UFE.OnMove -= UFE_OnMove;
        UFE.OnInput -= UFE_OnInput;
        UFE.OnRoundBegins -= UFE_OnRoundBegins;
        UFE.OnRoundEnds -= UFE_OnRoundEnds;
        UFE.OnNewAlert -= UFE_OnNewAlert;
        UFE.OnLifePointsChange -= UFE_OnLifePointsChange;
        UFE.OnBeforeLifePointsChange -= UFE_OnBeforeLifePointsChange;
    }

    /// <summary>
    /// Saves first when a SaveManager exists, then loads the cleaner scene, which replaces this
    /// one.
    /// </summary>
    public void GoToFileSelection()
    {
        if (SaveManager.Instance)
        {
            SaveManager.Instance.Save(true);
        }

        SceneManager.LoadScene(_cleanerScene);
    }

    /// <summary>
    /// Alerts are matched by substring, so any text that contains "Fight!" starts fighting and any
    /// that contains "K.O." stops it and plays the matching announcer clip.
    /// </summary>
    private void UFE_OnNewAlert(string newString, CharacterInfo player)
    {
        if (newString.Contains("Fight!"))
        {
            _fighting = true;
            GameSetup.AnnouncerFightStart.Play();
        }
        else if (newString.Contains("K.O."))
        {
            _fighting = false;
            GameSetup.AnnouncerKO.Play();
        }
    }

    private void UFE_OnRoundEnds(CharacterInfo winner, CharacterInfo loser)
    {
        _roundStarted = false;
    }

    /// <summary>
    /// Each round starts out of combat until the "Fight!" alert. The stage is shown, the KO
    /// background hidden, and the tutorial started only on round 1 of a Tutorial level.
    /// </summary>
    private void UFE_OnRoundBegins(int roundNumber)
    {
        _fighting = false;
        _roundStarted = true;
        ShowStage(true);
        ShowKoBackground(false);
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Tutorial && roundNumber == 1)
        {
            StartCoroutine(startTutorial());
        }

        // Curses are read again each round from the side's equipment, but only when the last
        // UFE_OnGameBegin found an equipment base.
        if (_equipBasePlayer1)
        {
            _cursesPlayer1 = UFE.GetPlayer1ControlsScript().EquipmentBase.GetCurses();
        }

        if (_equipBasePlayer2)
        {
            _cursesPlayer2 = UFE.GetPlayer2ControlsScript().EquipmentBase.GetCurses();
        }
    }

    /// <summary>
    /// The one-second wait uses scaled time, so it finishes before timeScale is nearly frozen. Time
    /// then stays almost stopped until FinishTutorial sets it back to 1.
    /// </summary>
    private IEnumerator startTutorial()
    {
        yield return new WaitForSeconds(1f);
        Time.timeScale = 0.0000001f;
        _tutorial.StartTutorial();
    }

    public void FinishTutorial()
    {
        Time.timeScale = 1;
    }

    /// <summary>
    /// The hash must exist before Update first runs during a fight. The input rig stays hidden
    /// until UFE_OnGameBegin.
    /// </summary>
    private void Start()
    {
        _horizonalAnimHash = Animator.StringToHash(_horizonalAnim);
      _controller = FindObjectOfType<InputRig>();

      if (_controller)
      {
          _controller.gameObject.SetActive(false);
      }

        // The fade from black runs only when a MapManager is present. StartDelay then fades the
        // screen back in after 0.3 s.
        if (MapManager.Instance)
        {
            CameraFade.StartAlphaFade(Color.black, false, 0f, 0f);
            StartCoroutine(StartDelay());
        }
    }

    private IEnumerator StartDelay()
    {
        yield return new WaitForSeconds(0.3f);
        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, true, 0.3f, 0f);
    }

    /// <summary>
    /// Fades out and ends the game without returning to the map. After 0.3 s real time it rebuilds
    /// the same level with the stored aiSetMode and begins again with continuing set.
    /// </summary>
    public void RestartGame()
    {
        if (_transitioningState)
        {
            return;
        }

      

        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, 0.3f, 0f);
        GameEndSetup(false, true, false);
        StartCoroutine(restartDelay());
    }

    /// <summary>
    /// Real-time wait, so a paused game still proceeds. It is longer than gameEndFade's 0.25 s, so
    /// CompleteEndSetup has run before SetupMatch.
    /// </summary>
    private IEnumerator restartDelay()
    {
        yield return new WaitForSecondsRealtime(0.3f);
        SetupMatch(CurrentLevel, SaveManager.Instance.GameData.Class, aiSetMode);
        UFE.PauseGame(false);
        BeginGame(true);
    }

    /// <summary>
    /// Fades only when a UIManager exists, then ends with the level-up display and returns to the
    /// map after the 0.25 s delay.
    /// </summary>
    public void ExitGame()
    {
        if (_transitioningState)
        {
            return;
        }

        if (UIManager.Instance)
        {
            CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, 0.3f, 0f);
        }

        GameEndSetup(true, true, true);
    }

    /// <summary>
    /// Only the first call per transition does anything. A caller that passes backToMap false must
    /// follow with BeginGame; otherwise the flag is not cleared and every guarded method keeps
    /// returning early.
    /// </summary>
    public void GameEndSetup(bool displayLevelUp = false, bool delay = true, bool backToMap = true)
    {
        if (_transitioningState)
        {
            return;
        }

        _transitioningState = true;
        // Custom equipment applies to one game only, so it is dropped as soon as the game is being
        // left.
        CustomEquipment = null;
        if (delay)
        {
            StartCoroutine(gameEndFade(displayLevelUp, backToMap));
        }
        else
        {
            CompleteEndSetup(displayLevelUp, backToMap);
        }
    }

    /// <summary>
    /// Real-time wait, so the fade proceeds even when timeScale is near zero or the game is paused.
    /// </summary>
    private IEnumerator gameEndFade(bool displayLevelUp, bool backToMap)
    {
        yield return new WaitForSecondsRealtime(0.25f);
        CompleteEndSetup(displayLevelUp, backToMap);
    }

    /// <summary>
    /// Tears the fight down in order: projectiles and damage texts, then music, UFE's game state
    /// and the local flags. The map is shown last, when backToMap is set.
    /// </summary>
    private void CompleteEndSetup(bool displayLevelUp, bool backToMap)
    {
        for (var p = UFE.GetPlayer1ControlsScript().projectiles.Count - 1; p >= 0; p--)
        {
            UFE.GetPlayer1ControlsScript().projectiles[p].Despawn();
        }

        for (var p = UFE.GetPlayer2ControlsScript().projectiles.Count - 1; p >= 0; p--)
        {
            UFE.GetPlayer2ControlsScript().projectiles[p].Despawn();
        }

        // Walks backwards because ReturnDamageText removes each entry from _spawnedTexts while the
        // loop runs.
        for (var p = _spawnedTexts.Count - 1; p >= 0; p--)
        {
            ReturnDamageText(_spawnedTexts[p]);
        }


        // Ends the UFE game and leaves it unpaused, then clears the started flags so Update stops
        // reading moves and animators.
        UFE.StopMusic();
        UFE.EndGame(true);
        UFE.PauseGame(false);
        _roundStarted = false;

        _gameStarted = false;

        if (_controller)
        {
            _controller.gameObject.SetActive(false);
        }

        // _gameLocation becomes Map even when BackToMap halted for the comic, because the game
        // itself has ended.
        if (backToMap)
        {
            BackToMap(displayLevelUp);
            _gameLocation = gameLocation.Map;
        }
    }

    /// <summary>
    /// Passing true blocks ContinueBackToMap; passing false releases it and finishes the return
    /// straight away with the remembered displayLevelUp.
    /// </summary>
    public void HaltBackToMap(bool halt)
    {
        _backToMapHalted = halt;
        if (!_backToMapHalted)
        {
            ContinueBackToMap();
        }
    }

    /// <summary>
    /// Stores displayLevelUp first, so a halted return can still use it when HaltBackToMap(false)
    /// resumes.
    /// </summary>
    private void BackToMap(bool displayLevelUp = false)
    {
        _backToMapDisplayLevelUp = displayLevelUp;
        // Winning the last Boss or Normal level shows the ending comic and halts the return to
        // the map. ContinueBackToMap below then does nothing until HaltBackToMap(false) is called.
        if (CurrentLevel.LevelId == Instance.GameSetup.Database.Levels.Length - 1 && _wonGame)
        {
            // For example, with 30 database levels only LevelId 29 gets here, and of those only a
            // won Boss or Normal level shows the comic.
            if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Boss ||
                CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Normal)
            {
                print("All levels beaten!!!");
                if (UIManager.Instance)
                {
                    CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, true, 0.3f, 0f);
                }

                // The comic prefab is loaded from its asset reference, instantiated and set up
                // from the same GameBeatenComic data.
                var stripObject = Instantiate(GameSetup.GameBeatenComic.Strip.LoadAsset()) as GameObject;
                ComicStrip comic = stripObject.GetComponent<ComicStrip>();
                comic.Setup(GameSetup.GameBeatenComic);
                HaltBackToMap(true);
            }
        }

        ContinueBackToMap();
    }
    
    /// <summary>
    /// Completes the return to the map unless it is halted. The transition flag clears at the end
    /// of the frame, and memory is collected and unused assets released.
    /// </summary>
    private void ContinueBackToMap()
    {
        if (_backToMapHalted)
        {
            return;
        }
        
        StartCoroutine(transitionStateDelay());
        GC.Collect();    
        Resources.UnloadUnusedAssets();
            // The messages object is shown again here because BeginGame hides it for the fight.
            if (MessagesManager.Instance)
            {
                MessagesManager.Instance.gameObject.SetActive(true);
            }

            // Without a MapManager the method stops here, leaving the map container and camera
            // mode as they were.
            if (!MapManager.Instance)
            {
                return;
            }

            MapManager.Instance.BackToMap(_backToMapDisplayLevelUp);
            _mapContainer.SetActive(true);
            // The map uses an orthographic camera; UFE_OnGameBegin switches it back to perspective
            // for the fight.
            _camera.orthographic = true;
       
    }

    /// <summary>
    /// Takes the Ai of the first entry whose Level exceeds the current LevelId, so the table must
    /// be sorted by ascending Level. With entries (5, 1), (10, 2), (20, 3) and LevelId 7, the
    /// result is 2. If no entry exceeds LevelId, the last entry's Ai is used; an empty table gives
    /// 0. Only Normal and Infinite levels are overwritten.
    /// </summary>
    private void SetAI()
    {
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Normal ||
            CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Infinite)
        {
            var level = 0;
            for (var a = 0; a < _gameSetup.ClassesAiLevels.Length; a++)
            {
                var levelData = _gameSetup.ClassesAiLevels[a];
                level = levelData.Ai;
                if (levelData.Level > CurrentLevel.LevelId)
                {
                    break;
                }
            }

            CurrentLevel.Ai = level;
        }

        // Logs the level's AI and reads AiInstructions.name for every level type, so the level
        // must have AiInstructions set.
        print("Setting AI: " + CurrentLevel.Ai + " [" + CurrentLevel.AiInstructions.name + "]");
    }

    /// <summary>
    /// Remembers SetupMatch's setAi flag, so RestartGame rebuilds the level with the same AI
    /// choice.
    /// </summary>
    private bool aiSetMode;

    /// <summary>
    /// Only configures UFE; nothing starts until BeginGame. It clears any halted map return, stores
    /// the level and applies the AI table when asked.
    /// </summary>
    public void SetupMatch(MapPoint.MapPointInfo level, GameSetup.characterClass playerClass, bool setAi)
    {
        _backToMapHalted = false;
        _currentLevel = level;
        aiSetMode = setAi;
        if (aiSetMode)
        {
            SetAI();
        }
        GameDatabase.CharacterClassSettings data = _gameSetup.Database.GetClassData(playerClass);
        // A debug character in GameSetup replaces the class character for player 1.
        if (_gameSetup.DebugPlayerCharacter)
        {
            UFE.SetPlayer1(_gameSetup.DebugPlayerCharacter);
        }
        else

        {
            UFE.SetPlayer1(data.CharacterInfo);
        }

        // A level's custom character, such as a boss, wins over the opponent's class character.
        if (level.CustomCharacter)
        {
            UFE.SetPlayer2(level.CustomCharacter);
        }
        else
        {
            UFE.SetPlayer2(level.OpponentClassData.CharacterInfo);
        }
 
        // Which side runs as CPU comes from GameSetup, not from the level.
        UFE.SetCPU(1, _gameSetup.Player1CPU);
        UFE.SetCPU(2, _gameSetup.Player2CPU);
        UFE.SetStage(level.Stage);
        if (_gameSetup.TrainingMode)
        {
            UFE.gameMode = GameMode.TrainingRoom;
        }
        else
        {
            UFE.gameMode = GameMode.None;
        }
    }

    /// <summary>
    /// Builds one generated level for the current infinite depth and starts it. Every tenth depth
    /// (9, 19, 29 and so on) is a boss fight. The second test only excludes depth -1, whose
    /// (−1+1)%10 is also 0.
    /// </summary>
    public void SetupInfiniteMode(bool continuing = false)
    {
        var infiniteLevel = SaveManager.Instance.GameData.InfiniteLevel;
        var strenght = _gameSetup.InfiniteBasePoints;
        var aiEngine = AIEngine.BananaAI;
        var useWeight = false;
        var weighted = false;
        var strengthMultiplier = 1f;
        if ((infiniteLevel + 1) % 10 == 0 && infiniteLevel >= 9)
        {
            useWeight = true;
            strengthMultiplier = 1.2f;
        }
     
        // Strength grows linearly with depth, and a boss adds a share of it. With base 100, growth
        // 10, depth 19 and multiplier 0.5, the strength is 100+190=290, then 290+145=435.
        strenght += infiniteLevel * _gameSetup.InfiniteGrowth;

        if (useWeight)
        {
            strenght += (int) (strenght * _gameSetup.InfiniteBossGrowthMultiplier);
        }

        var generatedStats = _gameSetup.GenerateStats(strenght, strengthMultiplier, true);
        print("Infintie Level: " + infiniteLevel + ", Strenght: " + strenght);

        var randomHair = _gameSetup.Database.GetRandomHair();
        EquipmentData helmet = null;
        EquipmentData left = null;
        EquipmentData right = null;
        EquipmentData armor = null;
        EquipmentData accesory = null;
        var character = GameSetup.characterClass.None;
        CharacterInfo customCharacter = null;
        var customAiLevel = 0;
        // The stage is picked at random from every stage in UFE's config.
        var stageName = UFE.config.stages[UnityEngine.Random.Range(0, UFE.config.stages.Length)].stageName;
        
        var goldReward = _gameSetup.BaseGoldByInfinite;
        // Experience scales with depth+1, so depth 0 still pays one unit.
        var expReward = (infiniteLevel+1) * _gameSetup.ExperienceByInfinite;
        var gemsReward = _gameSetup.BaseGemsByInfinite;

        // Constant adds the per-level amount once, while Multiply scales it by depth, so depth 0
        // adds nothing. With base 50, per-level 10 and depth 4, Multiply gives 90.
        if (_gameSetup.GoldByInfiniteMode == GameSetup.rewardByMode.Constant)
        {
            goldReward += _gameSetup.GoldByInfinite;
        }
        else if (_gameSetup.GoldByInfiniteMode == GameSetup.rewardByMode.Multiply)
        {
            goldReward += infiniteLevel*_gameSetup.GoldByInfinite;
        }

        if (_gameSetup.GemsByInfiniteMode == GameSetup.rewardByMode.Constant)
        {
            gemsReward += _gameSetup.GemsByInfinite;
        }
        else if (_gameSetup.GemsByInfiniteMode == GameSetup.rewardByMode.Multiply)
        {
            gemsReward += infiniteLevel*_gameSetup.GemsByInfinite;
        }

        // Regular depths get a random class with generated gear and a random skin color. Boss
        // depths take a random boss with its own character, AI level and engine, and they use
        // weight unless the boss sets NoWeight.
        var color = Color.white;
        if (!useWeight)
        {
            character = _gameSetup.Database.Classes[UnityEngine.Random.Range(0, _gameSetup.Database.Classes.Length)]
                .Class;
            _gameSetup.GenerateEquipment(strenght, character, out helmet, out left, out right, out armor,
                out accesory);
            color = _gameSetup.GetRandomSkinColor();
        }
        else
        {
            var boss = _gameSetup.Database.Bosses[UnityEngine.Random.Range(0, _gameSetup.Database.Bosses.Length)];
            customCharacter = boss.Character;
            customAiLevel = boss.Ai;
            color = UnityEngine.Random.ColorHSV();
            weighted = !boss.NoWeight;
    
            aiEngine = boss.AiEngine;
        }
            
        var level = new MapPoint.MapPointInfo(MapPoint.MapPointInfo.levelType.Infinite, expReward, character,
            customCharacter, goldReward, gemsReward, color, UnityEngine.Random.ColorHSV(),
            helmet, left, right, armor, accesory, generatedStats, customAiLevel, randomHair,
            UnityEngine.Random.ColorHSV(), stageName, aiEngine);
        // The depth becomes the LevelId, so SetAI picks its table entry by infinite depth.
        level.SetLevelId(infiniteLevel);
        level.Weighted(weighted);
        // setAi is false on boss depths, so the boss keeps the Ai level taken from the database.
        SetupMatch(level, SaveManager.Instance.GameData.Class, !useWeight);
        BeginGame(continuing);
    }

    /// <summary>
    /// Builds a Multiplayer level from the opponent's data and starts a networked game. Unlike
    /// SetupMatch, it does not reset _backToMapHalted or aiSetMode.
    /// </summary>
    public void SetupMultiplayerGame(int player, int stageIndex, GameSetup.characterClass opponentClass,
        Color[] colors, EquipmentData helmet, EquipmentData left,
        EquipmentData right,
        EquipmentData armor, EquipmentData accessory, Hair hair, Color hairColor, Color skinColor
        , bool strongerOpponent
    , bool inviteGame)
    {
        CharacterInfo customCharacter = null;
        var stageName = UFE.config.stages[stageIndex].stageName;

        var defaultStats = _gameSetup.StartPlayerUpgrade;
        int expReward = PlayFabManager.Instance.multiplayerSettings.winPoints;
        int gemsReward = PlayFabManager.Instance.multiplayerSettings.winGems;
        int loseReward = PlayFabManager.Instance.multiplayerSettings.losePoints;

        // A stronger opponent switches all three amounts to the better-opponent settings. An
        // invite game then zeroes them, whatever the opponent.
        if (strongerOpponent)
        {
            expReward = PlayFabManager.Instance.multiplayerSettings.winPointsBetterOpponent;
            gemsReward = PlayFabManager.Instance.multiplayerSettings.winGemsBetterOpponent;
            loseReward = PlayFabManager.Instance.multiplayerSettings.losePointsBetterOpponent;
        }

        if (inviteGame)
        {
            expReward = 0;
            gemsReward = 0;
            loseReward = 0;
        }

        var level = new MapPoint.MapPointInfo(MapPoint.MapPointInfo.levelType.Multiplayer, expReward, opponentClass,
            customCharacter,
            0, gemsReward, skinColor, UnityEngine.Random.ColorHSV(),
            helmet, left, right,
            armor, accessory, defaultStats, 0, hair, hairColor,
            stageName, AIEngine.BananaAI, colors, loseReward);
        _currentLevel = level;

        var data = _gameSetup.Database.GetClassData(SaveManager.Instance.GameData.Class);
        CharacterInfo p1;
        CharacterInfo p2;
        // player chooses the side for the local class; the opponent's class takes the other side.
        if (player == 1)
        {
            p1 = data.CharacterInfo;
            p2 = level.OpponentClassData.CharacterInfo;
        }
        else
        {
            p2 = data.CharacterInfo;
            p1 = level.OpponentClassData.CharacterInfo;
        }

        UFE.SetPlayer1(p1);
        UFE.SetPlayer2(p2);
        // Both sides' CPU flags follow the debugAI setting, so a normal match is played by people
        // on both sides.
        UFE.SetCPU(1, PlayFabManager.Instance.multiplayerSettings.debugAI);
        UFE.SetCPU(2, PlayFabManager.Instance.multiplayerSettings.debugAI);

        UFE.SetStage(level.Stage);
        UFE.StartNetworkGame(0.5f, player, true);
        // The in-progress flag is saved before the game begins; UFE_OnGameEnds clears it when the
        // match finishes.
        SaveManager.Instance.GameData.MultiplayerGameInProgress = true;
        SaveManager.Instance.Save(true);
        BeginGame();
    }

    /// <summary>
    /// Starts a match already configured by a Setup method. The transition flag clears at the end
    /// of this frame, and UFE_OnGameBegin later finishes equipping and clears _gameStarting.
    /// </summary>
    public void BeginGame(bool continuing = false)
    {
        StartCoroutine(transitionStateDelay());
        if (MessagesManager.Instance)
        {
            MessagesManager.Instance.gameObject.SetActive(false);
        }

        _gameLocation = gameLocation.Fight;
        UFE.config.gameSpeed = 1f;
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Infinite ||
            CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Boss)
        {
            UFE.config.roundOptions.totalRounds = 1;
        }
        else
        {
            UFE.config.roundOptions.totalRounds = 1;
        }

        // Volumes come from the global settings, which are read again for each match.
        UFE.SetSoundFXVolume(SaveManager.Instance.GlobalData.SfxVolume);
        UFE.SetMusicVolume(SaveManager.Instance.GlobalData.MusicVolume);
        GC.Collect();    
        Resources.UnloadUnusedAssets();
        _gameStarting = true;
        UFE.StartGame(continuing);
    }

    /// <summary>
    /// Waiting for the end of the frame keeps the guard up for the whole frame that started the
    /// transition.
    /// </summary>
    private IEnumerator transitionStateDelay()
    {
        yield return new WaitForEndOfFrame();

        _transitioningState = false;
    }

    /// <summary>
    /// With a positive delay the start waits in real time; zero or a negative delay starts at once.
    /// </summary>
    public void BeginGame(float delay, bool continuing = false)
    {
        if (delay > 0f)
        {
            StartCoroutine(beginGameDelay(delay, continuing));
        }
        else
        {
            BeginGame(continuing);
        }
    }

    private IEnumerator beginGameDelay(float delay, bool continuing = false)
    {
        yield return new WaitForSecondsRealtime(delay);
        BeginGame(continuing);
    }

    public void ShowStage(bool show)
    {
        UFE.StageInstance.SetActive(show);
    }

    public void ShowKoBackground(bool show)
    {
        _koBackground.SetActive(show);
    }

    /// <summary>
    /// Only sides 1 and 2 are stored; any other value is ignored.
    /// </summary>
    public void SetPlayerHitEffect(GameObject effect, int player)
    {
        if (player == 1)
        {
            _player1HitEffect = effect;
        }
        else if (player == 2)
        {
            _player2HitEffect = effect;
        }
    }
    
    /// <summary>
    /// Story progress kept in the save. A finished Tutorial game moves it to HopelessBoss, and
    /// losing that fight moves it to Map.
    /// </summary>
    public enum historyPhase{
        Tutorial,
        HopelessBoss,
        Map
    }

    /// <summary>
    /// Runs once UFE has spawned both fighters. It picks the music, decides which side is local,
    /// equips both fighters, computes and caps their stats, and installs the AI. Every later fight
    /// handler depends on what it stores.
    /// </summary>
    private void UFE_OnGameBegin(CharacterInfo player1, CharacterInfo player2, StageOptions stage)
    {
      
        if (_controller)
        {
            _controller.gameObject.SetActive(true);
        } 

        // A level whose opponent class is None, as boss and custom-character levels are, gets a
        // boss track; otherwise a stage track is used. Both are chosen at random.
        var isBoss = _currentLevel.OpponentClass == GameSetup.characterClass.None;

        StageTrack trackUsed = null;
        AudioClip track = null;
        if (isBoss)
        {
            trackUsed = UFE.config.bossTracks[UnityEngine.Random.Range(0, UFE.config.bossTracks.Length)];
        }
        else
        {
            trackUsed = UFE.config.stageTracks[UnityEngine.Random.Range(0, UFE.config.stageTracks.Length)];
        }

        // A null track entry leaves the clip null and PlayMusic is still called.
        if (trackUsed != null)
        {
            track = trackUsed.audioAsset.LoadAsset() as AudioClip;
        }
        
        UFE.PlayMusic(track);

        // Hit effects and curses from the previous game are cleared before this game's gear sets
        // them again.
        _player1HitEffect = _player2HitEffect = null;
        _cursesPlayer1 = _cursesPlayer2 = new Curse[0];

        _playerIndex = 1;
        _opponentIndex = 2;
        // A non-master client plays on side 2, so every stat and gear lookup below goes through
        // _playerIndex and _opponentIndex rather than fixed 1 and 2. What the fight's events and
        // Update read by side (trails, animators, physics, hit effects, curses) is kept by side.
        if (_currentLevel.LevelType == MapPoint.MapPointInfo.levelType.Multiplayer)
        {
            if (!PhotonNetwork.isMasterClient)
            {
                _playerIndex = 2;
                _opponentIndex = 1;
            }
        }

        _gameStarting = false;
        _gameStarted = true;

        if (_mapContainer)
        {
            _mapContainer.SetActive(false);
        }

        if (UIManager.Instance)
        {
            UIManager.Instance.FightUI();
        }

        _camera.orthographic = false;
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Infinite && UIManager.Instance)
        {
            UIManager.Instance.DisplayInfinteLevel();
        }

        // Saved upgrades apply only with saved gear outside multiplayer. Skill-tree percentage
        // boosts apply everywhere except Training and Multiplayer.
        var baseUpgrade = _gameSetup.StartPlayerUpgrade;
        if (CustomEquipment == null && CurrentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
        {
            baseUpgrade = SaveManager.Instance.GameData.Upgrade;
        }

        var skillsUpgrade = new StatsUpgrade();
        if (CurrentLevel.LevelType != MapPoint.MapPointInfo.levelType.Training &&
            CurrentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
        {
            skillsUpgrade = SaveManager.Instance.GameData.UpgradeBoostPercent;
        }


        var cap = _gameSetup.StatsCap;
        // The local equipment base is taken from the local side's controls script, which is side 2
        // for a non-master multiplayer client.
        _equipBasePlayer1 = UFE.GetControlsScript(_playerIndex).GetComponentInChildren<EquipmentBase>();
        _equipBasePlayer1.SetControl(UFE.GetControlsScript(_playerIndex), null);

        EquipmentData helmet = null;
        EquipmentData left = null;
        EquipmentData right = null;
        EquipmentData armor = null;
        EquipmentData accessory = null;

        // Gear source, in order: a debug item in GameSetup, then CustomEquipment, then the save.
        // Armor and accessory have no debug override.
        if (_gameSetup.DebugHelmet)
        {
            helmet = _gameSetup.DebugHelmet;
        }
        else if (CustomEquipment != null)
        {
            helmet = CustomEquipment.Helmet;
        }
        else
        {
            helmet = SaveManager.Instance.GameData.HelmetEquipment;
        }

        if (_gameSetup.DebugLeftWeapon)
        {
            left = _gameSetup.DebugLeftWeapon;
        }
        else if (CustomEquipment != null)
        {
            left = CustomEquipment.LeftWeapon;
        }
        else
        {
            left = SaveManager.Instance.GameData.LeftWeaponEquipment;
        }

        if (_gameSetup.DebugRightWeapon)
        {
            right = _gameSetup.DebugRightWeapon;
        }
        else if (CustomEquipment != null)
        {
            right = CustomEquipment.RightWeapon;
        }
        else
        {
            right = SaveManager.Instance.GameData.RightWeaponEquipment;
        }

        if (CustomEquipment != null)
        {
            armor = CustomEquipment.Armor;
        }
        else
        {
            armor = SaveManager.Instance.GameData.ArmorEquipment;
        }

        if (CustomEquipment != null)
        {
            accessory = CustomEquipment.Accessory;
        }
        else
        {
            accessory = SaveManager.Instance.GameData.AccessoryEquipment;
        }

        // Each slot is filled only when the model has it. Saved gear uses saved colors, indexed 0
        // to 4 as helmet, left, right, armor, accessory, and the saved level, or level 1 in
        // multiplayer. Custom gear uses the item's default color and level 0.
        if (_equipBasePlayer1.Helmet)
        {
            var color = Color.white;
            var level = 0;
            if (CustomEquipment == null)
            {
                color = SaveManager.Instance.GameData.EquipmentColor[0].Color;
                if (_currentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
                {
                    level = SaveManager.Instance.GameData.HelmetLevel;
                }
                else
                {
                    level = 1;
                }
            }
            else if (helmet)
            {
                color = helmet.DefaultColor;
            }

            _equipBasePlayer1.Helmet.Equip(helmet);
            _equipBasePlayer1.Helmet.SetColor(color);
            _equipBasePlayer1.Helmet.SetLevel(level);
        }
        if (_equipBasePlayer1.LeftWeapon)
        {
            var color = Color.white;
            var level = 0;
            if (CustomEquipment == null)
            {
                color = SaveManager.Instance.GameData.EquipmentColor[1].Color;
                if (_currentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
                {
                    level = SaveManager.Instance.GameData.LeftWeaponLevel;
                }
                else
                {
                    level = 1;
                }
            }
            else if (left)
            {
                color = left.DefaultColor;
            }

            _equipBasePlayer1.LeftWeapon.Equip(left);
            _equipBasePlayer1.LeftWeapon.SetColor(color);
            _equipBasePlayer1.LeftWeapon.SetLevel(level);
        }
        if (_equipBasePlayer1.RightWeapon)
        {
            var color = Color.white;
            var level = 0;
            if (CustomEquipment == null)
            {
                color = SaveManager.Instance.GameData.EquipmentColor[2].Color;
                if (_currentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
                {
                    level = SaveManager.Instance.GameData.RightWeaponLevel;
                }
                else
                {
                    level = 1;
                }
            }
            else if (right)
            {
                color = right.DefaultColor;
            }

            _equipBasePlayer1.RightWeapon.Equip(right);
            _equipBasePlayer1.RightWeapon.SetColor(color);
            _equipBasePlayer1.RightWeapon.SetLevel(level);
            // The right weapon's hit particles become the local side's hit effect, used by
            // UFE_OnHit.
            if (right && right.HitParticles)
            {
                SetPlayerHitEffect(right.HitParticles, _playerIndex);
            }
        }
        if (_equipBasePlayer1.Armor)
        {
            var color = Color.white;
            var level = 0;
            if (CustomEquipment == null)
            {
                color = SaveManager.Instance.GameData.EquipmentColor[3].Color;
                if (_currentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
                {
                    level = SaveManager.Instance.GameData.ArmorLevel;
                }
                else
                {
                    level = 1;
                }
            }
            else if (armor)
            {
                color = armor.DefaultColor;
            }

            _equipBasePlayer1.Armor.Equip(armor);
            _equipBasePlayer1.Armor.SetColor(color);
            _equipBasePlayer1.Armor.SetLevel(level);
        }
        if (_equipBasePlayer1.Accessory)
        {
            var color = Color.white;
            var level = 0;
            if (CustomEquipment == null)
            {
                color = SaveManager.Instance.GameData.EquipmentColor[4].Color;
                if (_currentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
                {
                    level = SaveManager.Instance.GameData.AccessoryLevel;
                }
                else
                {
                    level = 1;
                }
            }
            else if (accessory)
            {
                color = accessory.DefaultColor;
            }

            _equipBasePlayer1.Accessory.Equip(accessory);
            _equipBasePlayer1.Accessory.SetColor(color);
            _equipBasePlayer1.Accessory.SetLevel(level);
        }

        // White unless the default skin index is inside the picker list; with a list of 3, index 3
        // falls back to white. Saved gear then replaces it with the saved skin.
        var skinColor = Color.white;

        if (_gameSetup.DefaultSkinColor.ColorIndex < _gameSetup.ColorPickerSkinList.Length &&
            _gameSetup.DefaultSkinColor.ColorIndex > -1)
        {
            skinColor = _gameSetup.ColorPickerSkinList[_gameSetup.DefaultSkinColor.ColorIndex];
        }

        if (CustomEquipment == null)
        {
            skinColor = SaveManager.Instance.GameData.Skin.Color;
        }

        _equipBasePlayer1.SetSkin(skinColor);

        // Each active skill-tree skill is added to the local fighter's skill instances, with that
        // fighter as caster.
        if (SkillTreeController.instance)
        {
            var skills = SkillTreeController.instance.GetActiveSkills();
            for (var i = 0; i < skills.Length; i++)
            {
                UFE.GetControlsScript(_playerIndex).AddSkillInstance(
                    (SpecialSkill) skills[i].GetComponent<SkillActivationData>().Ability,
                    UFE.GetControlsScript(_playerIndex));
            }
        }

        var life = baseUpgrade.Health;
        var damage = baseUpgrade.Damage;
        var armorStat = baseUpgrade.Armor;
        var critical = baseUpgrade.Critical;
        var lifesteal = baseUpgrade.LifeSteal;
        var cooldown = baseUpgrade.Cooldown;

        // Outside multiplayer: base plus gear totals, then each value grows by its skill
        // percentage. Base 100 health, gear 50 and skill 0.2 gives 150, then 180. Multiplayer adds
        // half the gear and no skills, so gear 50 adds 25.
        if (CurrentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
        {
            life += _equipBasePlayer1.OveralLife;
            damage += _equipBasePlayer1.OveralDamage;
            armorStat += _equipBasePlayer1.OveralArmor;
            critical += _equipBasePlayer1.OveralCritical;
            lifesteal += _equipBasePlayer1.OveralLifesteal;
            cooldown += _equipBasePlayer1.OveralCooldown;

            life += life * skillsUpgrade.Health;
            damage += damage * skillsUpgrade.Damage;
            armorStat += armorStat * skillsUpgrade.Armor;
            critical += critical * skillsUpgrade.Critical;
            lifesteal += lifesteal * skillsUpgrade.LifeSteal;
            cooldown += cooldown * skillsUpgrade.Cooldown;
        }
        else
        {
            life += _equipBasePlayer1.OveralLife / 2;
            damage += _equipBasePlayer1.OveralDamage / 2;
            armorStat += _equipBasePlayer1.OveralArmor / 2;
            critical += _equipBasePlayer1.OveralCritical / 2;
            lifesteal += _equipBasePlayer1.OveralLifesteal / 2;
            cooldown += _equipBasePlayer1.OveralCooldown / 2;
        }

        // Training skips clamping. Elsewhere every stat is clamped to plus or minus the cap, which
        // is raised by ExtraCapStats outside multiplayer. Health 180 against a cap of 150 becomes
        // 150.
        var capUsed = new StatsUpgrade();
        if (CurrentLevel.LevelType != MapPoint.MapPointInfo.levelType.Training)
        {
            capUsed = cap;
            if (_currentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
            {
                capUsed += SaveManager.Instance.GameData.ExtraCapStats;
            }

            life = Mathf.Clamp(life, -capUsed.Health, capUsed.Health);
            damage = Mathf.Clamp(damage, -capUsed.Damage, capUsed.Damage);
            armorStat = Mathf.Clamp(armorStat, -capUsed.Armor, capUsed.Armor);
            critical = Mathf.Clamp(critical, -capUsed.Critical, capUsed.Critical);
            lifesteal = Mathf.Clamp(lifesteal, -capUsed.LifeSteal, capUsed.LifeSteal);
            cooldown = Mathf.Clamp(cooldown, -capUsed.Cooldown, capUsed.Cooldown);
        }

        var fullStats = new StatsUpgrade(life, damage, armorStat, critical, lifesteal, cooldown);
        // A custom upgrade is applied after clamping, so it replaces the computed stats without
        // being capped.
        if (_customUpgrade != null)
        {
            fullStats = _customUpgrade;
            life = fullStats.Health;
            damage = fullStats.Damage;
            armorStat = fullStats.Armor;
            critical = fullStats.Critical;
            lifesteal = fullStats.LifeSteal;
            cooldown = fullStats.Cooldown;
        }

        // Life is raised to at least 1, then truncated by the int cast, so 180.7 becomes 180;
        // current life starts full.
        if (life <= 0)
        {
            life = 1;
        }

        UFE.GetPlayer(_playerIndex).lifePoints = (int) life;
        UFE.GetPlayer(_playerIndex).currentLifePoints = UFE.GetPlayer(_playerIndex).lifePoints;
        // Defense, lifesteal and cooldown go on the local controls script. Critical and extra
        // damage are written onto the opponent's controls script, and the opponent's values are
        // written back the same way below.
        UFE.GetControlsScript(_playerIndex).Defense = armorStat;
        UFE.GetControlsScript(_opponentIndex).Critical = critical;
        UFE.GetControlsScript(_playerIndex).LifeSteal = lifesteal;
        UFE.GetControlsScript(_playerIndex).Cooldown = cooldown;
        UFE.GetControlsScript(_opponentIndex).ExtraDamage = damage;

        // Trails are gathered by side 1 and switched off until UFE_OnMove starts a move.
        _player1Trails = UFE.GetPlayer1ControlsScript().GetComponentsInChildren<XftWeapon.XWeaponTrail>(true);
        for (var p = 0; p < _player1Trails.Length; p++)
        {
            _player1Trails[p].Deactivate();
        }

        // Saved hair is applied only with saved gear; custom gear keeps the model's hair.
        if (CustomEquipment == null)
        {
            _equipBasePlayer1.SetHair(SaveManager.Instance.GameData.Hair);
            _equipBasePlayer1.SetHairColor(SaveManager.Instance.GameData.HairColor.Color);
        }

        // The RandomAnimation component is removed from the local fighter, if present.
        var randomFace = UFE.GetControlsScript(_playerIndex).GetComponentInChildren<RandomAnimation>();
        if (randomFace)
        {
            Destroy(randomFace);
        }

        var opponentStats = CurrentLevel.Stats;

        _equipBasePlayer2 = UFE.GetControlsScript(_opponentIndex).GetComponentInChildren<EquipmentBase>();

        var customColor = CurrentLevel.EquipmentColor;
        var customLife = opponentStats.Health;
        var customDamage = opponentStats.Damage;
        var customArmor = opponentStats.Armor;
        var customCritical = opponentStats.Critical;
        var customLifesteal = opponentStats.LifeSteal;
        var customCooldown = opponentStats.Cooldown;
        // Opponent gear shows level 0, or level 1 in multiplayer.
        var customLevel = 0;
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Multiplayer)
        {
            customLevel = 1;
        }

        // An opponent slot is filled only when both the level has an item and the model has the
        // slot. CustomColors, when present, replaces the level color per slot with the same 0 to 4
        // order.
        if (_equipBasePlayer2)
        {
            _equipBasePlayer2.SetControl(UFE.GetControlsScript(_opponentIndex), null);
            if (CurrentLevel.Helmet && _equipBasePlayer2.Helmet)
            {
                _equipBasePlayer2.Helmet.Equip(CurrentLevel.Helmet);
                var color = customColor;
                if (CurrentLevel.CustomColors != null && CurrentLevel.CustomColors.Length > 0)
                {
                    color = CurrentLevel.CustomColors[0];
                }

                _equipBasePlayer2.Helmet.SetColor(color);
                _equipBasePlayer2.Helmet.SetLevel(customLevel);
            }

            if (CurrentLevel.LeftWeapon && _equipBasePlayer2.LeftWeapon)
            {
                _equipBasePlayer2.LeftWeapon.Equip(CurrentLevel.LeftWeapon);
                var color = customColor;
                if (CurrentLevel.CustomColors != null && CurrentLevel.CustomColors.Length > 0)
                {
                    color = CurrentLevel.CustomColors[1];
                }


                _equipBasePlayer2.LeftWeapon.SetColor(color);
                _equipBasePlayer2.LeftWeapon.SetLevel(customLevel);
            }

            if (CurrentLevel.RightWeapon && _equipBasePlayer2.RightWeapon)
            {
                _equipBasePlayer2.RightWeapon.Equip(CurrentLevel.RightWeapon);
                var color = customColor;
                if (CurrentLevel.CustomColors != null && CurrentLevel.CustomColors.Length > 0)
                {
                    color = CurrentLevel.CustomColors[2];
                }

                _equipBasePlayer2.RightWeapon.SetColor(color);
                _equipBasePlayer2.RightWeapon.SetLevel(customLevel);
                if (CurrentLevel.RightWeapon.HitParticles)
                {
                    SetPlayerHitEffect(CurrentLevel.RightWeapon.HitParticles, _opponentIndex);
                }
            }

            if (CurrentLevel.Armor && _equipBasePlayer2.Armor)
            {
                _equipBasePlayer2.Armor.Equip(CurrentLevel.Armor);
                var color = customColor;
                if (CurrentLevel.CustomColors != null && CurrentLevel.CustomColors.Length > 0)
                {
                    color = CurrentLevel.CustomColors[3];
                }

                _equipBasePlayer2.Armor.SetColor(color);
                _equipBasePlayer2.Armor.SetLevel(customLevel);
            }

            if (CurrentLevel.Accessory && _equipBasePlayer2.Accessory)
            {
                _equipBasePlayer2.Accessory.Equip(CurrentLevel.Accessory);
                var color = customColor;
                if (CurrentLevel.CustomColors != null && CurrentLevel.CustomColors.Length > 0)
                {
                    color = CurrentLevel.CustomColors[4];
                }

                _equipBasePlayer2.Accessory.SetColor(color);
                _equipBasePlayer2.Accessory.SetLevel(customLevel);
            }

            // Outside multiplayer only critical, lifesteal and cooldown come from the opponent's
            // gear, while life, damage and armor come from the level's stats. Multiplayer adds
            // half of every gear total.
            if (_currentLevel.LevelType != MapPoint.MapPointInfo.levelType.Multiplayer)
            {
                customCritical += _equipBasePlayer2.OveralCritical;
                customLifesteal += _equipBasePlayer2.OveralLifesteal;
                customCooldown += _equipBasePlayer2.OveralCooldown;
            }
            else
            {
                customLife += _equipBasePlayer2.OveralLife / 2;
                customDamage += _equipBasePlayer2.OveralDamage / 2;
                customArmor += _equipBasePlayer2.OveralArmor / 2;
                customCritical += _equipBasePlayer2.OveralCritical / 2;
                customLifesteal += _equipBasePlayer2.OveralLifesteal / 2;
                customCooldown += _equipBasePlayer2.OveralCooldown / 2;
            }

            _equipBasePlayer2.SetSkin(CurrentLevel.Skin);
            _equipBasePlayer2.SetHair(CurrentLevel.Hair);
            _equipBasePlayer2.SetHairColor(CurrentLevel.HairColor);
        }

        // The opponent is clamped to the base cap in every mode, Training included, without
        // ExtraCapStats.
        customLife = Mathf.Clamp(customLife, -cap.Health, cap.Health);
        customDamage = Mathf.Clamp(customDamage, -cap.Damage, cap.Damage);
        customArmor = Mathf.Clamp(customArmor, -cap.Armor, cap.Armor);
        customCritical = Mathf.Clamp(customCritical, -cap.Critical, cap.Critical);
        customLifesteal = Mathf.Clamp(customLifesteal, -cap.LifeSteal, cap.LifeSteal);
        customCooldown = Mathf.Clamp(customCooldown, -cap.Cooldown, cap.Cooldown);

        if (customLife <= 0)
        {
            customLife = 1;
        }

        UFE.GetPlayer(_opponentIndex).lifePoints = (int) customLife;
        UFE.GetPlayer(_opponentIndex).currentLifePoints = UFE.GetPlayer(_opponentIndex).lifePoints;
        UFE.GetControlsScript(_opponentIndex).Defense = customArmor;
        UFE.GetControlsScript(_playerIndex).Critical = customCritical;
        UFE.GetControlsScript(_opponentIndex).LifeSteal = customLifesteal;
        UFE.GetControlsScript(_opponentIndex).Cooldown = customCooldown;
        UFE.GetControlsScript(_playerIndex).ExtraDamage = customDamage;

        _player2Trails = UFE.GetPlayer2ControlsScript().GetComponentsInChildren<XftWeapon.XWeaponTrail>(true);
        for (var p = 0; p < _player2Trails.Length; p++)
        {
            _player2Trails[p].Deactivate();
        }

        var randomFace2 = UFE.GetControlsScript(_opponentIndex).GetComponentInChildren<RandomAnimation>();
        if (randomFace2)
        {
            Destroy(randomFace2);
        }

        // Stun resistance and full weight come from the level; SetupInfiniteMode sets weight
        // through Weighted on boss depths.
        UFE.GetControlsScript(_opponentIndex).StunResistance = CurrentLevel.StunResistance;
        UFE.GetControlsScript(_opponentIndex).GetComponentInChildren<PhysicsScript>().UseFullWeight =
            CurrentLevel.UseWeight;

        // Animators and physics are cached by side for Update; Update fetches an animator again if
        // it is missing.
        _player1Anim = UFE.GetPlayer1ControlsScript().GetComponentInChildren<Animator>(true);
        _player2Anim = UFE.GetPlayer2ControlsScript().GetComponentInChildren<Animator>(true);
        _player1Physics = UFE.GetPlayer1ControlsScript().GetComponentInChildren<PhysicsScript>(true);
        _player2Physics = UFE.GetPlayer2ControlsScript().GetComponentInChildren<PhysicsScript>(true);


        // One instruction set built from the level's AiInstructions is shared by both characters.
        var info = CurrentLevel.AiInstructions;
        var instructions = new AIInstructionsSet[1]
        {
            new AIInstructionsSet
            {
                aiInfo = info.aiInfo,
                behavior = info.behavior
            }
        };
        player1.aiInstructionsSet = instructions;
        player2.aiInstructionsSet = instructions;

        var ai = CurrentLevel.AiEngine;

        // BananaAI goes on both controllers, with a debug behaviour override per side. FuzzyAI and
        // Default install the rule-based AI on both sides. None installs BananaAI on side 2 only,
        // with no behaviour unless a debug one is set.
        if (ai == AIEngine.BananaAI)
        {
            UFE.GetController(1).SetAIController(1, AIEngine.BananaAI);
            var bananaAi = (BananaAI) UFE.GetController(1).cpuController;

            if (_gameSetup.DebugP1AI)
            {
                bananaAi.SetBehaviour(_gameSetup.DebugP1AI);
            }
            else
            {
                bananaAi.SetBehaviour(info.bananaAI);
            }

            bananaAi.ResetData();

            UFE.GetController(2).SetAIController(2, AIEngine.BananaAI);
            var bananaAi2 = (BananaAI) UFE.GetController(2).cpuController;

            if (_gameSetup.DebugP2AI)
            {
                bananaAi2.SetBehaviour(_gameSetup.DebugP2AI);
            }
            else
            {
                bananaAi2.SetBehaviour(info.bananaAI);
            }

            bananaAi2.ResetData();
        }
        else if (ai == AIEngine.FuzzyAI || ai == AIEngine.Default)
        {
            UFE.GetController(1).SetAIController(1, AIEngine.FuzzyAI);
            var fuzzyAI = (RuleBasedAI) UFE.GetController(1).cpuController;
            fuzzyAI.SetAIInformation(info.aiInfo);

            UFE.GetController(2).SetAIController(2, AIEngine.FuzzyAI);
            var fuzzyAI2 = (RuleBasedAI) UFE.GetController(2).cpuController;
            fuzzyAI2.SetAIInformation(info.aiInfo);
        }
        else if (ai == AIEngine.None)
        {
            UFE.GetController(2).SetAIController(2, AIEngine.BananaAI);
            var bananaAi = (BananaAI) UFE.GetController(2).cpuController;

            if (_gameSetup.DebugP2AI)
            {
                bananaAi.SetBehaviour(_gameSetup.DebugP2AI);
            }
            else
            {
                bananaAi.SetBehaviour(null);
            }

            bananaAi.ResetData();
        }

        // Strength scores and stats are only logged; the player uses fullStats, so a custom
        // upgrade shows here.
        var playerStrength = _gameSetup.GetStrengthByStats(fullStats);
        var enemyStrength = _gameSetup.GetStrengthByStats(new StatsUpgrade(customLife, customDamage,
            customArmor,
            customCritical,
            customLifesteal, customCooldown));

        print("Player strength: " + playerStrength);
        print("Enemy strength: " + enemyStrength);
        print("Player stats: " + life + " " + damage + " " + armorStat + " " + critical + " " + lifesteal + " " +
              cooldown);
        print("Enemy stats: " + customLife + " " + customDamage + " " + customArmor + " " + customCritical + " " +
              customLifesteal + " " + customCooldown);
    }

    /// <summary>
    /// Forwards the hit to the attacker's pre-hit special skills before the hit lands.
    /// </summary>
    private void UFE_OnPreHit(HitBox strokeHitBox, MoveInfo move, CharacterInfo player)
    {
        UFE.GetControlsScript(player.playerNum).SpecialSkillsPreHitConfirm(move);
    }

    /// <summary>
    /// On a weapon hit with a hit effect, the particles spawn at the hitbox and despawn after 2 s,
    /// and the attacker's curses go onto the defender. Hit-confirm skills then run for the
    /// attacker.
    /// </summary>
    private void UFE_OnHit(HitBox strokeHitBox, MoveInfo move, CharacterInfo player)
    {
        if (player && move)
        {
            if (player.playerNum == 1 && _player1HitEffect && move.spawnWeaponEffect)
            {
                Spawn(_player1HitEffect, strokeHitBox.position.position, Quaternion.identity, 2f);
                UFE.GetPlayer2ControlsScript().AddSkillInstances(_cursesPlayer1, UFE.GetPlayer1ControlsScript());
            }
            else if (player.playerNum == 2 && _player2HitEffect && move.spawnWeaponEffect)
            {
                Spawn(_player2HitEffect, strokeHitBox.position.position, Quaternion.identity, 2f);
                UFE.GetPlayer1ControlsScript().AddSkillInstances(_cursesPlayer2, UFE.GetPlayer2ControlsScript());
            }

            UFE.GetControlsScript(player.playerNum).SpecialSkillsHitConfirm(move);
        }

        // When the previous move's charger is the move now hitting, the previous move's cooldown
        // is reset. If "Charge" names "Release" as its charger, a hit by Release after Charge
        // makes Charge ready again.
        if (player.playerNum == 1)
        {
            if (_previousPlayer1Move && _previousPlayer1Move.moveCharger &&
                _previousPlayer1Move.moveCharger.moveName == move.moveName)
            {
                UFE.GetControlsScript(player.playerNum).MoveSet.ResetMoveCooldown(_previousPlayer1Move.moveName);
            }
        }
        else if (player.playerNum == 2)
        {
            if (_previousPlayer2Move && _previousPlayer2Move.moveCharger &&
                _previousPlayer2Move.moveCharger.moveName == move.moveName)
            {
                UFE.GetControlsScript(player.playerNum).MoveSet.ResetMoveCooldown(_previousPlayer2Move.moveName);
            }
        }
    }

    /// <summary>
    /// Before life changes, the damaged side's pre-damage skills run, and then its opponent's
    /// pre-damage-enemy skills.
    /// </summary>
    private void UFE_OnBeforeLifePointsChange(float currentHealth, CharacterInfo player)
    {
        UFE.GetControlsScript(player.playerNum).SpecialSkillsOnPreDamage();
        UFE.GetControlsScript(player.playerNum).OpControlsScript.SpecialSkillsOnPreDamageEnemy();
    }

    private void UFE_OnLifePointsChange(float newFloat, CharacterInfo player)
    {
        UFE.GetControlsScript(player.playerNum).SpecialSkillsOnDamage();
    }

    /// <summary>
    /// Only positive amounts heal, and life never goes above the maximum: 80 of 100 healed by 30
    /// becomes 100. Zero or negative amounts do nothing.
    /// </summary>
    public void HealCharacter(int character, float amount)
    {
        if (amount > 0)
        {
            UFE.GetPlayer(character).currentLifePoints += amount;
            if (UFE.GetPlayer(character).currentLifePoints > UFE.GetPlayer(character).lifePoints)
            {
                UFE.GetPlayer(character).currentLifePoints = UFE.GetPlayer(character).lifePoints;
            }
        }
    }


    private void UFE_OnGameEnds(CharacterInfo winner, CharacterInfo loser)
    {
        // Custom gear is dropped before any branch returns.
        CustomEquipment = null;
        // Test games raise OnTestFinished and return before rewards, saving and the ad counter.
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Test)
        {
            if (OnTestFinished != null)
            {
                OnTestFinished();
            }

            return;
        }
        
        // A finished tutorial game, won or lost, moves the story to the hopeless boss, saves, and
        // starts that fight.
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Tutorial)
        {
            SaveManager.Instance.GameData.HistoryPhase = historyPhase.HopelessBoss;
            SaveManager.Instance.GlobalData.TutorialPassed = true;
            SaveManager.Instance.Save(false);
            StartHopelessBoss();
            return;
        }
        
        var exp = 0;
        var gold = 0;
        var gems = 0;
        Crystal possibleReward = null;
        
        // The level is read before any experience is added, so a later comparison can detect a
        // level-up.
        var lastPlayerLevel = SaveManager.Instance.GameData.PlayerLevel;
        var playerLevelUp = false;
        _wonGame = false;

         MapManager.Instance.IncreaseOfferFrequency();
        // The winner is compared against _playerIndex, so a client playing on side 2 is credited
        // correctly.
        if (winner.playerNum == _playerIndex)
        {
            _wonGame = true;
            // Infinite wins pay the level's rewards through SaveManager, whose return values are
            // logged as the boosted amounts. The depth then increases, so the next
            // SetupInfiniteMode builds the next level; its win panel is shown further down.
            if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Infinite)
            {
                exp = CurrentLevel.Experience;
                gold = CurrentLevel.Gold;
                gems = CurrentLevel.Gems;
                Debug.Log("Base Reward(Exp: " + exp + ", Gold: " + gold + ", Gems: " + gems + ")");
                exp = SaveManager.Instance.AddExperience(exp);
                gold = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gold, gold));
                gems = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gem, gems));

                SaveManager.Instance.GameData.InfiniteLevel++;
                Debug.Log("Final Level Reward With Boost Skill Multiplier (Exp: " + exp + ", Gold: " + gold + ", Gems: " + gems + ")");
            }
            else if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Multiplayer)
            {
                exp = CurrentLevel.Experience;
                gold = CurrentLevel.Gold;
                gems = CurrentLevel.Gems;
                
                SaveManager.Instance.GameData.Wins++;
                SaveManager.Instance.GameData.Winstreak++;
                if (SaveManager.Instance.GameData.Winstreak > SaveManager.Instance.GameData.BestWinstreak)
                {
                    SaveManager.Instance.GameData.BestWinstreak = SaveManager.Instance.GameData.Winstreak;
                }

                SaveManager.Instance.GameData.MultiplayerXP += CurrentLevel.Experience;

                gold = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gold,
                    CurrentLevel.Gold));
                gems = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gem,
                    CurrentLevel.Gems));

                // Stars come from the fraction of health left, so 40 of 100 passes 0.4.
                var stars = _gameSetup.GetStarScoreByHealth(winner.currentLifePoints / winner.lifePoints);
                UIManager.Instance.WinPanel.Win(true, exp, gold,
                    gems,
                    stars.Stars
                    , false, CurrentLevel.LevelType);

                PlayFabManager.Instance.PushMultiplayerXP();

                UFE.multiplayerAPI.Disconnect();
                SaveManager.Instance.GameData.MultiplayerGameInProgress = false;
                
            }
            else if (CurrentLevel.LevelType != MapPoint.MapPointInfo.levelType.Tutorial)
            {
                var starScore = _gameSetup.GetStarScoreByHealth(winner.currentLifePoints / winner.lifePoints);
                Debug.Log("Base Reward(Exp: " + CurrentLevel.Experience + ", Gold: " + CurrentLevel.Gold + ", Gems: " + CurrentLevel.Gems + ")");
                gold = CurrentLevel.Gold + starScore.ExtraGold;
                gems = CurrentLevel.Gems + starScore.ExtraGems;
                exp = CurrentLevel.Experience + starScore.ExtraExperience;
                Debug.Log("Level Reward For Stars (Exp: " + exp + ", Gold: " + gold + ", Gems: " + gems + ")");
                lastPlayerLevel = SaveManager.Instance.GameData.PlayerLevel;
                playerLevelUp = false;
                var goldPercent = 1f;
                var gemsPercent = 1f;
                // A level below the saved MapLevel is a repeat, so it pays reduced gold and gems
                // and gets no crystal roll or unlock.
                if (CurrentLevel.LevelId < SaveManager.Instance.GameData.MapLevel)
                {
                    goldPercent = _gameSetup.PercentGoldByRepeat;
                    gemsPercent = _gameSetup.PercentGemsByRepeat;
                }
                else
                {
                    
                    // The crystal is granted when the chance is at least the roll; a chance of
                    // 0.25 with a roll of 0.1 grants a random crystal.
                    if (CurrentLevel.CrystalRewardChance > 0)
                    {
                       var random = UnityEngine.Random.Range(0f, 1f);
                        if (CurrentLevel.CrystalRewardChance >= random)
                        {
                            possibleReward = _gameSetup.Database.Crystals[UnityEngine.Random.Range(0, _gameSetup.Database.Crystals.Length)];
                        }
                    }
                    
                    
                    MapManager.Instance.LevelUnlocker.BeatLevel(CurrentLevel.LevelId, starScore.Stars);
                }

                gold = (int) (gold * goldPercent);
                gems = (int) (gems * gemsPercent);
                Debug.Log("Level Reward By Repeat (Exp: " + exp + ", Gold: " + gold + ", Gems: " + gems + ")");
                exp = SaveManager.Instance.AddExperience(exp);
                gold = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gold, gold));
                gems = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gem, gems));

                if (SaveManager.Instance.GameData.PlayerLevel > lastPlayerLevel)
                {
                    playerLevelUp = true;
                }
                
                // The next LevelId is passed to SaveManager's BeatLevel along with the stars.
                SaveManager.Instance.BeatLevel(CurrentLevel.LevelId + 1, starScore.Stars);
                Debug.Log("Final Level Reward With Boost Skill Multiplier (Exp: " + exp + ", Gold: " + gold + ", Gems: " + gems + ", Crystal: " + possibleReward + ")");

                print("Stars Score: " + starScore.Stars + ", Gold: " + gold);
                UIManager.Instance.WinPanel.Win(true, exp, gold, gems, starScore.Stars, playerLevelUp,
                    CurrentLevel.LevelType);
                
                if (possibleReward)
                {
                    UIManager.Instance.WinPanel.DisplayCrystalReward(possibleReward);
                    SaveManager.Instance.GameData.ChangeCrystalAmount(possibleReward, 1);
                }
            }
            else if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Tutorial)
            {
                SaveManager.Instance.GameData.HistoryPhase = historyPhase.HopelessBoss;
                SaveManager.Instance.GlobalData.TutorialPassed = true;
            }

            SaveManager.Instance.Save(true);
        }
        else
        {
            // A loss before the tutorial or hopeless boss is marked passed counts as the scripted
            // boss defeat. It returns to the map with level-up shown, moves the story to Map,
            // saves, shows the comic and returns before the ad counter.
            if (!SaveManager.Instance.GlobalData.TutorialPassed  || !SaveManager.Instance.GlobalData.HopelessBossPassed)
            {
                CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, 0.3f, 0f);
                GameEndSetup(true);
                SaveManager.Instance.GameData.HistoryPhase = historyPhase.Map;
                SaveManager.Instance.GlobalData.HopelessBossPassed = true;
                SaveManager.Instance.Save(false);
                    
                var stripObject = Instantiate(GameSetup.HopelessBossComic.Strip.LoadAsset()) as GameObject;
                ComicStrip comic = stripObject.GetComponent<ComicStrip>();
                comic.Setup(GameSetup.HopelessBossComic);
    
                return;
            }
          
            // A multiplayer loss resets the streak and subtracts LoseXP from MultiplayerXP. The
            // panel shows the negated win Experience.
            if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Multiplayer)
            {
        
                  SaveManager.Instance.GameData.Losses++;
                SaveManager.Instance.GameData.Winstreak = 0;
                exp = - CurrentLevel.Experience;
                
                SaveManager.Instance.GameData.MultiplayerXP -= CurrentLevel.LoseXP;

                UIManager.Instance.WinPanel.Win(false, exp, gold,
                    gems,
                    0
                    , false, CurrentLevel.LevelType);

                UFE.multiplayerAPI.Disconnect();
                SaveManager.Instance.GameData.MultiplayerGameInProgress = false;
                SaveManager.Instance.Save(true);
                
            }
            else
            {
                var lossStars = _gameSetup.GetStarScoreByHealth(0);

                playerLevelUp = false;
                Debug.Log("Base Reward (Exp: " + CurrentLevel.Experience + ", Gold: " + CurrentLevel.Gold + ", Gems: " + CurrentLevel.Gems + ")");
                exp = (int) (CurrentLevel.Experience * _gameSetup.PlayerLevelProgress.PercentGainedDefeat);
                gold = lossStars.ExtraGold;
                gems = lossStars.ExtraGems;
                Debug.Log("Base Reward With Defeat (Exp: " + exp + ", Gold: " + gold + ", Gems: " + gems + ")");
                exp = SaveManager.Instance.AddExperience(exp);
                gold = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gold, gold));
                gems = SaveManager.Instance.AddCurrency(new GameSetup.Price(GameSetup.currency.Gem, gems));
                SaveManager.Instance.Save(false);

                if (SaveManager.Instance.GameData.PlayerLevel > lastPlayerLevel)
                {
                    playerLevelUp = true;
                }
                Debug.Log("Final Level Reward With Boost Skill Multiplier (Exp: " + exp + ", Gold: " + gold + ", Gems: " + gems + ")");
                if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Normal ||
                    CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Boss)
                {
                    print("Stars Score: " + 0 + ", Gold: " + 0);
                    var stars = SaveManager.Instance.GameData.LevelsData[CurrentLevel.LevelId].Stars;
                    UIManager.Instance.WinPanel.Win(false, exp, gold, gems, stars,
                        playerLevelUp,
                        CurrentLevel.LevelType);
                }
            }
        }
        
        

        // Infinite mode shows the win panel when side 1 won, and otherwise fades out and returns
        // to the map with level-up shown.
        if (CurrentLevel.LevelType == MapPoint.MapPointInfo.levelType.Infinite)
        {
            if (winner.playerNum == 1)
            {
                if (SaveManager.Instance.GameData.PlayerLevel > lastPlayerLevel)
                {
                    playerLevelUp = true;
                }

                UIManager.Instance.WinPanel.Win(true, exp, gold, gems, 0, playerLevelUp,
                    CurrentLevel.LevelType);
            }
            else
            {
                CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, 0.3f, 0f);
                GameEndSetup(true);
            }
        }

        // With AdsFrequency 3, every third fight that reaches this point shows an ad and the count
        // starts again.
        _currentFightNumber++;
        print("Fights for ads: " + _currentFightNumber);
        if (_currentFightNumber >= GameSetup.AdsFrequency)
        {
            _currentFightNumber = 0;
            DisplayAds();
        }
    }

    /// <summary>
    /// Works like RestartGame, but after the 0.3 s real-time wait it builds a fresh infinite level
    /// from the current depth.
    /// </summary>
    public void ContinueInfinite(bool continuing = false)
    {
        if (_transitioningState)
        {
            return;
        }
     
        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, 0.3f, 0f);
        GameEndSetup(false, true, false);
        StartCoroutine(continueInfinite(continuing));
    }

    private IEnumerator continueInfinite(bool continuing = false)
    {
        yield return new WaitForSecondsRealtime(0.3f);
        SetupInfiniteMode(continuing);
    }
    
    public void StartHopelessBoss()
    {
        StartCoroutine(startHopelessBoss());
    }

    /// <summary>
    /// Ends the tutorial fight without returning to the map. After 0.3 s it selects the hopeless
    /// boss level through MapManager, and after another 0.3 s it fades back in.
    /// </summary>
    private IEnumerator startHopelessBoss()
    {
        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, 0.3f, 0f);
        GameEndSetup(false, true, false);
               
        yield return new WaitForSecondsRealtime(0.3f);
        MapManager.Instance.SelectLevel(GameSetup.HopelessBoss.Info, false, 0f, true);
        yield return new WaitForSecondsRealtime(0.3f);

        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, true, 0.3f, 0f);
    }

    /// <summary>
    /// The previous move is overwritten only while a current move exists, so it keeps the last real
    /// move. After A, then null, then B, the previous move is still A when B arrives.
    /// </summary>
    private void UFE_OnMove(MoveInfo move, CharacterInfo player)
    {
        if (player.playerNum == 1)
        {
            if (_currentPlayer1Move != null)
            {
                _previousPlayer1Move = _currentPlayer1Move;
            }

            _currentPlayer1Move = move;
            // A starting move switches its side's trails on and plays the equipment attack; a null
            // move fades the trails out over 0.3 s.
            if (move)
            {
                for (var p = 0; p < _player1Trails.Length; p++)
                {
                    _player1Trails[p].Activate();
                }

                UFE.GetControlsScript(1).EquipmentBase.Attack();
            }
            else
            {
                for (var p = 0; p < _player1Trails.Length; p++)
                {
                    _player1Trails[p].StopSmoothly(0.3f);
                }
            }
        }
        else if (player.playerNum == 2)
        {
            if (_currentPlayer2Move != null)
            {
                _previousPlayer2Move = _currentPlayer2Move;
            }

            _currentPlayer2Move = move;
            if (move)
            {
                for (var p = 0; p < _player2Trails.Length; p++)
                {
                    _player2Trails[p].Activate();
                }

                UFE.GetControlsScript(2).EquipmentBase.Attack();
            }
            else
            {
                for (var p = 0; p < _player2Trails.Length; p++)
                {
                    _player2Trails[p].StopSmoothly(0.3f);
                }
            }
        }

        // Cast flags are cleared each time a move starts, so Update casts its abilities and curses
        // again on this run.
        if (move)
        {
            if (move.abilities != null)
            {
                for (var i = 0; i < move.abilities.Length; i++)
                {
                    move.abilities[i].casted = false;
                }
            }

            if (move.curses != null)
            {
                for (var i = 0; i < move.curses.Length; i++)
                {
                    move.curses[i].casted = false;
                }
            }
        }
    }

    private void UFE_OnInput(InputReferences[] inputReferences, int player)
    {
    }


    /// <summary>
    /// Returns null when no prefab is set. Otherwise it takes an idle text, creating one under the
    /// text container when the pool is empty, activates it and tracks it until it is returned.
    /// </summary>
    public FloatingText GetDamageText()
    {
        if (!_gameSetup.DamageText)
        {
            return null;
        }

        if (_damageTexts.Count == 0)
        {
            FloatingText newText = Instantiate(_gameSetup.DamageText);
            _damageTexts.Enqueue(newText);
            newText.transform.SetParent(_textContainer);
            newText.transform.localScale = Vector2.one;
        }

        var text = _damageTexts.Dequeue();
        text.gameObject.SetActive(true);
        _spawnedTexts.Add(text);
        return text;
    }

    /// <summary>
    /// Moves the text from the shown list back into the idle queue and hides it.
    /// </summary>
    public void ReturnDamageText(FloatingText text)
    {
        _spawnedTexts.Remove(text);
        text.gameObject.SetActive(false);
        _damageTexts.Enqueue(text);
    }

    public Coin GetCoin()
    {
        return null;
    }

    public void ReturnCoin(Coin coin)
    {
        coin.gameObject.SetActive(false);
        _coins.Enqueue(coin);
    }

    public ChestItem GetChest()
    {
        return null;
    }

    public void ReturnChest(ChestItem chest)
    {
        chest.gameObject.SetActive(false);
        _chest.Enqueue(chest);
    }

    /// <summary>
    /// Pairs a spawned transform with its pool, so the object can despawn itself later through the
    /// GameManager instance.
    /// </summary>
    [Serializable]
    public class PoolData
    {
        public Transform pooledObject;
        public SpawnPool pool;

        public PoolData(Transform pooledObject, SpawnPool pool)
        {
            this.pooledObject = pooledObject;
            this.pool = pool;
        }

        public void Despawn()
        {
            _instance.Despawn(pool, pooledObject);
        }
    }

    /// <summary>
    /// Pools are keyed by the prefab's name and created on first use, so prefabs sharing a name
    /// share a pool. A positive despawnTime schedules the despawn on that pool.
    /// </summary>
    public PoolData Spawn(GameObject poolObject, Vector3 position, Quaternion rotation, float despawnTime = 0f)
    {
        var poolName = poolObject.name;
        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue(poolName, out pool))
        {
            pool = PoolManager.Pools.Create(poolName);
        }

        var instance = pool.Spawn(poolObject.transform, position, rotation);
        if (despawnTime > 0f)
        {
            PoolManager.Pools[poolName].Despawn(instance, despawnTime);
        }

        return new PoolData(instance, pool);
    }

    /// <summary>
    /// Spawns at the prefab's own stored position and rotation.
    /// </summary>
    public PoolData Spawn(GameObject poolObject, float despawnTime = 0f)
    {
        return Spawn(poolObject, poolObject.transform.position, poolObject.transform.rotation, despawnTime);
    }

    public void Despawn(string poolName, Transform pooledObject)
    {
        PoolManager.Pools[poolName].Despawn(pooledObject);
    }

    public void Despawn(SpawnPool pool, Transform pooledObject)
    {
        pool.Despawn(pooledObject);
    }

    /// <summary>
    /// A reused pooled instance keeps the component and PoolData from its first spawn; pool and
    /// transform are the same, so the stored data still holds.
    /// </summary>
    public ProjectileMoveScript SpawnProjectile(GameObject projectileObject, Vector3 position, Quaternion rotation,
        float despawnTime = 0f)
    {
        PoolData data = Spawn(projectileObject, position, rotation, despawnTime);
        ProjectileMoveScript pms = null;
        if (!_projectiles.TryGetValue(data.pooledObject, out pms))
        {
            pms = data.pooledObject.gameObject.AddComponent<ProjectileMoveScript>();
            _projectiles.Add(data.pooledObject, pms);
            pms.poolData = data;
        }

        return pms;
    }

    /// <summary>
    /// The projectile is desynced before its transform is despawned, and its attachment is
    /// despawned last.
    /// </summary>
    public void DespawnProjectile(string poolName, ProjectileMoveScript projectile)
    {
        projectile.Desync();
        PoolManager.Pools[poolName].Despawn(projectile.transform);
        projectile.DespawnAttachment();
    }

    public void DespawnProjectile(SpawnPool pool, ProjectileMoveScript projectile)
    {
        projectile.Desync();
        pool.Despawn(projectile.transform);
        projectile.DespawnAttachment();
    }


    /// <summary>
    /// Uses the readiness last polled by FixedUpdate and stays false while ads are locked.
    /// </summary>
    public bool AdsAvailable()
    {
        return _adsAvailable && !_adsLocked;
    }

    /// <summary>
    /// A video ad is preferred; when none is ready an interstitial is shown, and when neither is
    /// ready nothing happens.
    /// </summary>
    public void DisplayAds()
    {
        if (AdsManager.instance.IsReadyVideoAds())
        {
            AdsManager.instance.ShowVideoAds();
        }
        else
        {
            if (AdsManager.instance.IsReadyInterstitial())
            {
                AdsManager.instance.ShowInterstitial();
            }
        }
    }

    /// <summary>
    /// Requires a ready rewarded video, an elapsed cooldown and unlocked ads. It locks ads for one
    /// second and stops the music before showing the video.
    /// </summary>
    public void DisplayRewardAd()
    {
        if (AdsManager.instance.IsReadyRewardedVideo() && VideoRewardTimeLeft == 0 && AdsAvailable())
        {
            _adsLocked = true;
            _currentAdsCooldown = _adsLockCooldown;

            UFE.StopMusic();
            AdsManager.instance.ShowRewardedVideo(AdRewardComplete);
        }
    }

    /// <summary>
    /// Only records success and unlocks ads; FixedUpdate grants the reward on its next run.
    /// </summary>
    private void AdRewardComplete(bool success)
    {
        if (success)
        {
            _adRewardSuccess = true;
        }

        _adsLocked = false;
    }

    /// <summary>
    /// Stamps the reward time so VideoRewardTimeLeft restarts its cooldown, adds the configured
    /// currency and saves.
    /// </summary>
    private void AdRewardCompleteAction()
    {
        if (_adRewardSuccess)
        {
            _adRewardSuccess = false;
            SaveManager.Instance.GameData.LastRewardAd = PlayFabManager.Instance.Time;
            SaveManager.Instance.AddCurrency(_gameSetup.VideoRewardAmount);
            SaveManager.Instance.Save(false);
        }
    }

    /// <summary>
    /// Runs only during a started game. Each side's abilities and curses cast once, when the move's
    /// current frame reaches their casting frame. Curses go onto the other side with the move's
    /// owner as caster.
    /// </summary>
    private void Update()
    {
        if (!_gameStarted)
        {
            return;
        }

        if (_currentPlayer1Move)
        {
            if (_currentPlayer1Move.abilities != null)
            {
                for (var i = 0; i < _currentPlayer1Move.abilities.Length; i++)
                {
                    var ability = _currentPlayer1Move.abilities[i];
                    if (!ability.casted && _currentPlayer1Move.currentFrame >= ability.castingFrame)
                    {
                        ability.casted = true;
                        UFE.GetPlayer1ControlsScript()
                            .AddSkillInstance((SpecialSkill) ability.ability, UFE.GetPlayer1ControlsScript());
                    }
                }
            }

            if (_currentPlayer1Move.curses != null)
            {
                for (var i = 0; i < _currentPlayer1Move.curses.Length; i++)
                {
                    var curse = _currentPlayer1Move.curses[i];
                    if (!curse.casted && _currentPlayer1Move.currentFrame >= curse.castingFrame)
                    {
                        curse.casted = true;
                        UFE.GetPlayer2ControlsScript()
                            .AddSkillInstance((SpecialSkill) curse.curse, UFE.GetPlayer1ControlsScript());
                    }
                }
            }
        }

        // Leg layer 1 is fully on, fed with the physics move direction, only when the current move
        // animates legs and allows movement; otherwise its weight is 0.
        if (_player1Anim)
        {
            if (_player1Anim && _currentPlayer1Move)
            {
                if (_currentPlayer1Move.animateLegs && _currentPlayer1Move.allowMovement)
                {
                    _player1Anim.SetLayerWeight(1, 1f);
                    _player1Anim.SetFloat(_horizonalAnimHash, _player1Physics.MoveDirection);
                }
                else
                {
                    _player1Anim.SetLayerWeight(1, 0f);
                }
            }
            else
            {
                _player1Anim.SetLayerWeight(1, 0f);
            }
        }
        else
        {
            _player1Anim = UFE.GetPlayer1ControlsScript().GetComponentInChildren<Animator>(true);
        }

        if (_currentPlayer2Move)
        {
            if (_currentPlayer2Move.abilities != null)
            {
                for (var i = 0; i < _currentPlayer2Move.abilities.Length; i++)
                {
                    var ability = _currentPlayer2Move.abilities[i];
                    if (!ability.casted && _currentPlayer2Move.currentFrame >= ability.castingFrame)
                    {
                        ability.casted = true;
                        UFE.GetPlayer2ControlsScript()
                            .AddSkillInstance((SpecialSkill) ability.ability, UFE.GetPlayer2ControlsScript());
                    }
                }
            }

            if (_currentPlayer2Move.curses != null)
            {
                for (var i = 0; i < _currentPlayer2Move.curses.Length; i++)
                {
                    var curse = _currentPlayer2Move.curses[i];
                    if (!curse.casted && _currentPlayer2Move.currentFrame >= curse.castingFrame)
                    {
                        curse.casted = true;
                        UFE.GetPlayer1ControlsScript()
                            .AddSkillInstance((SpecialSkill) curse.curse, UFE.GetPlayer2ControlsScript());
                    }
                }
            }
        }

        if (_player2Anim)
        {
            if (_player2Anim && _currentPlayer2Move)
            {
                if (_currentPlayer2Move.animateLegs && _currentPlayer2Move.allowMovement)
                {
                    _player2Anim.SetLayerWeight(1, 1f);
                    _player2Anim.SetFloat(_horizonalAnimHash, _player2Physics.MoveDirection);
                }
                else
                {
                    _player2Anim.SetLayerWeight(1, 0f);
                }
            }
            else
            {
                _player2Anim.SetLayerWeight(1, 0f);
            }
        }
        else
        {
            _player2Anim = UFE.GetPlayer2ControlsScript().GetComponentInChildren<Animator>(true);
        }
    }

    /// <summary>
    /// Counts the ad lock down, polls rewarded-video readiness every 5 s, and grants a pending
    /// reward.
    /// </summary>
    private void FixedUpdate()
    {
        if (_adsLocked)
        {
            _currentAdsCooldown -= Time.deltaTime;
            if (_currentAdsCooldown <= 0f)
            {
                _adsLocked = false;
            }
        }

        if (_currentCheckAdsFrequency > 0)
        {
            _currentCheckAdsFrequency -= Time.deltaTime;
        }
        else
        {
            _currentCheckAdsFrequency = _checkAdsFrequency;
            _adsAvailable = AdsManager.instance.IsReadyRewardedVideo();
        }

        if (_adRewardSuccess)
        {
            AdRewardCompleteAction();
        }
    }

    public enum gameLocation
    {
        Map,
        Fight
    }
}
