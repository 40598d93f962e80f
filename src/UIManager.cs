/*
 * Drives both the fight HUD and the map screen from one scene object. Awake subscribes to UFE
 * fight events and MapManager's return-to-map event, and OnDestroy removes the same subscriptions.
 * The fight handlers update the two PlayerCounters (health, gauge, combo and message text) and the
 * Fight, K.O. and Perfect banners. Start fills the options controls from saved settings, then
 * calls BackToMap, which animates the experience slider and refreshes gold, gems and stage names;
 * RefreshMapUI also runs on SaveManager's OnSave event. Update polls the Escape key on every frame
 * and, while a game is started, mirrors each fighter's attack tiles, cooldown gauge and resting
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ControlFreak2;

public class UIManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake with no duplicate check, so the UIManager that wakes last is the one Instance
    /// returns.
    /// </summary>
    private static UIManager _instance;
    /// <summary>
    /// True only on the frame Escape goes down, so its value depends on when it is read; PressBack
    /// reads it once per frame from Update.
    /// </summary>
    public static bool BackPressed { get { return Input.GetKeyDown(KeyCode.Escape); } }

    [Space]
    [Header("Fight Stats")]

    [Header("Player 1")]
    [SerializeField]
    private PlayerCounters _player1Counters;
    [Header("Player 2")]
    [SerializeField]
    private PlayerCounters _player2Counters;

    [Space]
    [SerializeField]
    private GameObject _fightUI;
    [SerializeField]
    private GameObject _pausePanel;
    [SerializeField]
    private TextMeshProUGUI _infiniteLevelCounter;
    /// <summary>
    /// Fetched in Start from the counter text's object, so DisplayInfinteLevel only works once
    /// Start has run.
    /// </summary>
    private Animator _infiniteLevelAnimator;
    [SerializeField]
    private GameObject _fightText;
    [SerializeField]
    private GameObject _koText;
    [SerializeField]
    private GameObject _perfectText;
    [SerializeField]
    private WinPanel _winPanel;
    [SerializeField]
    private BoostPanel _boostPanel;
    [SerializeField]
    private GameObject _pauseButton;

    [Header("Map")]
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Slider _experienceSlider;
    /// <summary>
    /// Starting speed, in slider units per second, of each experience fill; the acceleration below
    /// adds to it over time.
    /// </summary>
    [SerializeField]
    private float _experienceSliderSpeed;
    /// <summary>
    /// Acceleration used by animateExperience on every run after the first.
    /// </summary>
    [SerializeField]
    private float _experienceSliderAcceleration;
    /// <summary>
    /// Acceleration used only on the first run, as selected by _firstExperienceSlide.
    /// </summary>
    [SerializeField]
    private float _experienceSliderInitialAcceleration;
    /// <summary>
    /// False until animateExperience first runs and never set back, so the initial acceleration
    /// applies once per UIManager lifetime.
    /// </summary>
    private bool _firstExperienceSlide;
    [SerializeField]
    private Text _goldText;
    [SerializeField]
    private Text _gemsText;
    [SerializeField]
    private Text _infiniteGemsText;
    [SerializeField]
    private Slider _energySlider;
    [SerializeField]
    private ShopManager _shop;
    [SerializeField]
    private Text _infiniteLevelText;
    [SerializeField]
    private GameObject _previousStageButton;
    [SerializeField]
    private GameObject _nextStageButton;
    [SerializeField]
    private Text _currentStageName;
    [SerializeField]
    private Text _previousStageName;
    [SerializeField]
    private Text _nextStageName;

    [Space]
    [Header("Controls")]
    [SerializeField]
    private TouchButtonSpriteAnimator _skill1Button;
    [SerializeField]
    private TouchButtonSpriteAnimator _skill2Button;
    [SerializeField]
    private TouchButtonSpriteAnimator _ultraButton;

    [SerializeField]
    private Slider _sfxVolumeSlider;
    [SerializeField]
    private Slider _musicVolumeSlider;
    [SerializeField]
    private Dropdown _resolutionOptions;

    /// <summary>
    /// Invoked by PressBack when Escape goes down, after any pause toggle; it stays null when
    /// nothing subscribes.
    /// </summary>
    public UIManager.d_pressBack OnPressBack;
    /// <summary>
    /// Registered panels in opening order; the last entry is the top panel for IsOnTop, and
    /// OpenPanel refuses duplicates.
    /// </summary>
    private List<UIPanel> _openedPanel = new List<UIPanel>();

    public static UIManager Instance { get { return _instance; } }
    public WinPanel WinPanel { get { return _winPanel; } }
    /// <summary>
    /// True whenever at least one panel is registered.
    /// </summary>
    public bool PanelOpen { get { return _openedPanel.Count == 0 ? false : true; } }

    /// <summary>
    /// MapManager.Instance is dereferenced here, so it must be set before this Awake runs; the
    /// counters' Setup caches the animators and trigger hash that DisplayHitsDamage and ShowMessage
    /// need.
    /// </summary>
    private void Awake() {
        _instance = this;
        UFE.OnGameBegin += UFE_OnGameBegin;
        UFE.OnRoundBegins += UFE_OnRoundBegins;
        UFE.OnRoundEnds += UFE_OnRoundEnds;
        UFE.OnLifePointsChange += UFE_OnLifePointsChange;
        UFE.OnHit += UFE_OnHit;
        UFE.OnNewAlert += UFE_OnNewAlert;
        UFE.OnMove += UFE_OnMove;
        UFE.OnBlock += UFE_OnBlock;
        UFE.OnGamePaused += UFE_OnGamePaused;

        MapManager.Instance.OnBackToMap += BackToMap;

        _player1Counters.Setup();
        _player2Counters.Setup();
    }

    /// <summary>
    /// Reads SaveManager and GameManager singletons, so both must be ready by the time Start runs.
    /// </summary>
    private void Start() {
        GameDatabase.CharacterClassSettings classData = SaveManager.Instance.GameData.ClassData;
        _skill1Button.SetSprite(classData.Skill1Icon);
        _skill2Button.SetSprite(classData.Skill2Icon);
        _ultraButton.SetSprite(classData.UltraIcon);

        _pausePanel.SetActive(false);
        _winPanel.gameObject.SetActive(false);

        _infiniteLevelAnimator = _infiniteLevelCounter.GetComponent<Animator>();
        // Cleared before BackToMap sets the slider range; the fill animation starts from whatever
        // value the slider holds after that.
        _experienceSlider.value = 0;

        if (_sfxVolumeSlider) {
            _sfxVolumeSlider.value = SaveManager.Instance.GlobalData.SfxVolume;
        }

        if (_musicVolumeSlider) {
            _musicVolumeSlider.value = SaveManager.Instance.GlobalData.MusicVolume;
        }

        // The dropdown lists GameSetup.Resolutions in array order, so the saved Resolution index
        // selects the matching entry and SetResolution later receives that same index.
        if (_resolutionOptions) {
            _resolutionOptions.ClearOptions();
            List<Dropdown.OptionData> newOptions = new List<Dropdown.OptionData>();

            for (int i = 0; i < GameManager.Instance.GameSetup.Resolutions.Length; i++) {
                GameSetup.ResolutionOption resolution = GameManager.Instance.GameSetup.Resolutions[i];
                Dropdown.OptionData optionData = new Dropdown.OptionData(resolution.Name);
                newOptions.Add(optionData);
            }

            _resolutionOptions.AddOptions(newOptions);
            _resolutionOptions.value = SaveManager.Instance.GlobalData.Resolution;
        }

        if (_infiniteGemsText) {
            _infiniteGemsText.text = GameManager.Instance.GameSetup.GemsByInfinite.ToString();
        }

        // Fills the map widgets and starts the experience animation from the saved state.
        BackToMap();

        // Subscribed after the first refresh, and removed in OnDestroy.
        SaveManager.Instance.OnSave += RefreshMapUI;
    }

    private void OnDestroy() {
        UFE.OnGameBegin -= UFE_OnGameBegin;
        UFE.OnRoundBegins -= UFE_OnRoundBegins;
        UFE.OnRoundEnds -= UFE_OnRoundEnds;
        UFE.OnLifePointsChange -= UFE_OnLifePointsChange;
        UFE.OnHit -= UFE_OnHit;
        UFE.OnNewAlert -= UFE_OnNewAlert;
        UFE.OnMove -= UFE_OnMove;
        UFE.OnBlock -= UFE_OnBlock;
        UFE.OnGamePaused -= UFE_OnGamePaused;

        MapManager.Instance.OnBackToMap -= BackToMap;
        SaveManager.Instance.OnSave -= RefreshMapUI;
    }

    /// <summary>
    /// Opening an already registered panel leaves its position unchanged, so a reopened panel does
    /// not move to the top; closing an unregistered panel does nothing.
    /// </summary>
    public void OpenPanel(UIPanel panel, bool open) {
        if (open) {
            if (!_openedPanel.Contains(panel)) {
                _openedPanel.Add(panel);
            }
            return;
        }

        if (_openedPanel.Contains(panel)) {
            _openedPanel.Remove(panel);
        }
    }

    /// <summary>
    /// Callers need at least one registered panel: with an empty list the index is -1, and List's
    /// indexer throws.
    /// </summary>
    public bool IsOnTop(UIPanel panel) {
        return panel == _openedPanel[_openedPanel.Count - 1];
    }

    public void BackToMap() {
        _fightUI.SetActive(false);

        // Example: CurrentLevelExperience 1000 with NextLevelExperience 0 gives a range of 1000 to
        // 1001 with the slider pinned at 1001, so no fill happens when the saved experience is
        // 1000.
        _experienceSlider.minValue = SaveManager.Instance.GameData.CurrentLevelExperience;
        int nextExperience = SaveManager.Instance.GameData.NextLevelExperience;
        // A next-level value of zero or less is treated as having no further level, so the bar is
        // shown full.
        if (nextExperience > 0) {
            _experienceSlider.maxValue = nextExperience;
        }
        else {
            _experienceSlider.maxValue = _experienceSlider.minValue + 1;
            _experienceSlider.value = _experienceSlider.maxValue;
        }

        // Each call starts a new coroutine without stopping one that may still be running.
        StartCoroutine(animateExperience(SaveManager.Instance.GameData.Experience));

        // PlayerLevel is displayed plus one, so a stored 0 shows as 1.
        _levelText.text = (SaveManager.Instance.GameData.PlayerLevel + 1).ToString();

        RefreshMapUI();
    }

    /// <summary>
    /// Waits half a second, then raises the slider every frame, with speed growing by acceleration
    /// times frame time and the final step clamped to the target. Example: speed 100, acceleration
    /// 50 and a 0.02 s frame give speed 101 and a step of 2.02. The loop ends once the slider value
    /// reaches the target.
    /// </summary>
    private IEnumerator animateExperience(float experience) {
        float acceleration = _experienceSliderAcceleration;
        if (_firstExperienceSlide == false) {
            _firstExperienceSlide = true;
            acceleration = _experienceSliderInitialAcceleration;
        }

        yield return new WaitForSeconds(0.5f);
        float speed = _experienceSliderSpeed;

        // Progress is kept apart from the slider value, because the Slider clamps the value to its
        // range.
        float progress = _experienceSlider.value;
        while (_experienceSlider.value < experience) {
            speed += acceleration * Time.deltaTime;
            progress += Time.deltaTime * speed;
            _experienceSlider.value = progress;
            if (_experienceSlider.value > experience) {
                _experienceSlider.value = experience;
            }
            yield return null;
        }
    }

    public void FightUI() {
        _fightUI.SetActive(true);
    }

    /// <summary>
    /// Rewrites the currency, infinite level and stage texts from the current save; unassigned
    /// stage widgets are skipped. The previous and next buttons hide when MapManager has no such
    /// stage, and their name texts are written only when the buttons are shown.
    /// </summary>
    public void RefreshMapUI() {
        _goldText.text = SaveManager.Instance.GameData.Gold.ToString();
        _gemsText.text = SaveManager.Instance.GameData.Gems.ToString();
        _infiniteLevelText.text = SaveManager.Instance.GameData.InfiniteLevel.ToString();

        if (_currentStageName) {
            _currentStageName.text = MapManager.Instance.CurrentStage.Name;
        }

        if (_previousStageButton) {
            bool previous = MapManager.Instance.PreviousStage != null ? true : false;
            _previousStageButton.SetActive(previous);
            if (previous) {
                _previousStageName.text = MapManager.Instance.PreviousStage.Name;
            }
        }

        if (_nextStageButton) {
            bool next = MapManager.Instance.NextStage != null ? true : false;
            _nextStageButton.SetActive(next);

            if (next) {
                _nextStageName.text = MapManager.Instance.NextStage.Name;
            }
        }
    }

    /// <summary>
    /// Does nothing unless GameManager reports a fight in progress. Music is muted on pause and
    /// restored from the saved volume on resume; the pause panel itself follows UFE's OnGamePaused
    /// event, not this method.
    /// </summary>
    public void Pause(bool pause) {
        if (GameManager.Instance.Fighting == false) {
            return;
        }

        if (pause) {
            UFE.SetMusicVolume(0);
        }
        else {
            UFE.SetMusicVolume(SaveManager.Instance.GlobalData.MusicVolume);
        }

        UFE.PauseGame(pause);
    }

    /// <summary>
    /// Hides both end-of-fight panels, starts a 0.3-second CameraFade using UFE's configured screen
    /// fade colour, then hands off to GameManager.GameEndSetup.
    /// </summary>
    public void EndGameSetup(bool displayLevelUp = false, bool backToMap = true) {
        _pausePanel.SetActive(false);
        _winPanel.gameObject.SetActive(false);
        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, 0.3f, 0);
        GameManager.Instance.GameEndSetup(displayLevelUp, true, backToMap);
    }

    public void ContinueInfinite(bool continuing = false) {
        _pausePanel.SetActive(false);
        GameManager.Instance.ContinueInfinite(continuing);
    }

    public void RestartGame() {
        _pausePanel.SetActive(false);
        GameManager.Instance.RestartGame();
    }

    /// <summary>
    /// Both end-of-fight panels are hidden before GameManager takes over the exit.
    /// </summary>
    public void ExitGame() {
        _pausePanel.SetActive(false);
        _winPanel.gameObject.SetActive(false);
        GameManager.Instance.ExitGame();
    }

    /// <summary>
    /// Quits only after the player confirms the prompt; CloseApplicationConfirm is the callback
    /// passed to MessagesManager, together with the text Exit.
    /// </summary>
    public void CloseApplication() {
        MessagesManager.Instance.ShowMessage(
            GameManager.Instance.GameSetup.ExitGamePrompt,
            CloseApplicationConfirm,
            "Exit"
        );
    }

    private void CloseApplicationConfirm() {
        Application.Quit();
    }

    private void UFE_OnGamePaused(bool isPaused) {
        _pausePanel.SetActive(isPaused);
    }

    /// <summary>
    /// A hit without a stroke hitbox returns at once; any other hit ends by resetting both gauges
    /// through RefreshGauge.
    /// </summary>
    private void UFE_OnHit(HitBox strokeHitBox, MoveInfo move, CharacterInfo player) {
        if (strokeHitBox == null) {
            return;
        }

        Vector2 pos = strokeHitBox.position.position;
        pos = Camera.main.WorldToScreenPoint(pos);

        RefreshGauge();
    }

    /// <summary>
    /// Clears the three banners, refills both health bars and sets each gauge maximum to the
    /// fighter's maxAttacks before the gauges are zeroed.
    /// </summary>
    private void UFE_OnRoundBegins(int newInt) {
        _fightText.SetActive(false);
        _koText.SetActive(false);
        _perfectText.SetActive(false);

        _player1Counters.ResetHealth();
        _player2Counters.ResetHealth();

        _player1Counters.SetMaxGauge(UFE.GetPlayer(1).maxAttacks);
        _player2Counters.SetMaxGauge(UFE.GetPlayer(2).maxAttacks);
        RefreshGauge();
    }

    /// <summary>
    /// A winner still at full life counts as perfect and gets the perfect sound and banner;
    /// otherwise a player 1 win plays the victory sound and a player 2 win plays the lose sound.
    /// </summary>
    private void UFE_OnRoundEnds(CharacterInfo winner, CharacterInfo loser) {
        if (winner.currentLifePoints >= winner.lifePoints) {
            GameManager.Instance.GameSetup.AnnouncerPerfect.Play();
            _perfectText.SetActive(true);
        }
        else if (winner.playerNum == 1) {
            GameManager.Instance.GameSetup.AnnouncerVictory.Play();
        }
        else if (winner.playerNum == 2) {
            GameManager.Instance.GameSetup.AnnouncerLose.Play();
        }
    }

    /// <summary>
    /// Prepares the HUD for a new fight: health maxima, the ultra icon, the boost offer, the pause
    /// button and the attack display mode of each fighter.
    /// </summary>
    private void UFE_OnGameBegin(CharacterInfo player1, CharacterInfo player2, StageOptions stage) {
        _pausePanel.SetActive(false);

        _player1Counters.SetMaxHealth(player1.lifePoints);
        _player2Counters.SetMaxHealth(player2.lifePoints);

        _winPanel.gameObject.SetActive(false);

        GameDatabase.CharacterClassSettings classData = SaveManager.Instance.GameData.ClassData;
        // A player 2 StunResistance of exactly 1 switches to the boss ultra icon; any other value
        // restores the normal icon.
        if (UFE.GetPlayer2ControlsScript().StunResistance == 1) {
            _ultraButton.SetSprite(classData.UltraBossIcon);
        }
        else {
            _ultraButton.SetSprite(classData.UltraIcon);
        }

        bool pauseButton = true;
        MapPoint.MapPointInfo.levelType levelType = GameManager.Instance.CurrentLevel.LevelType;
        // The boost offer appears only on Normal or Boss levels, and only once both the tutorial
        // and the hopeless boss are passed.
        if (levelType == MapPoint.MapPointInfo.levelType.Normal || levelType == MapPoint.MapPointInfo.levelType.Boss) {
            if (SaveManager.Instance.GlobalData.TutorialPassed && SaveManager.Instance.GlobalData.HopelessBossPassed) {
                StartCoroutine(displayBoost());
            }
        }

        // The pause button stays hidden until both of those flags are set, and it is always hidden
        // on Multiplayer levels.
        if (!SaveManager.Instance.GlobalData.TutorialPassed || !SaveManager.Instance.GlobalData.HopelessBossPassed || levelType == MapPoint.MapPointInfo.levelType.Multiplayer)
        {
            pauseButton = false;
        }

        if (_pauseButton) {
            _pauseButton.SetActive(pauseButton);
        }

        // Each fighter gets one of three layouts: tiles with maxAttacks segments, a gauge bar from
        // 0 to maxAttacks, or neither when the counter type is None or attacks are unlimited.
        // GaugeBar must be assigned whenever AttacksCounter is.
        if (_player1Counters.AttacksCounter) {
            int attacks = 1;
            CharacterInfo player = UFE.GetPlayer(1);
            PlayerCounters playerCounters = _player1Counters;
            bool show = player.attacksCounter != CharacterInfo.attackCounter.None;
            if (show) {
                show = !player.unlimitedAttacks;
            }
            if (show) {
                if (player.attacksCounter == CharacterInfo.attackCounter.Tiles) {
                    attacks = player.maxAttacks;
                    playerCounters.AttacksCounter.SetTiles(attacks);
                    playerCounters.AttacksCounter.gameObject.SetActive(true);
                    playerCounters.GaugeBar.gameObject.SetActive(false);
                }
                else if (player.attacksCounter == CharacterInfo.attackCounter.Gauged) {
                    playerCounters.GaugeBar.maxValue = player.maxAttacks;
                    playerCounters.GaugeBar.value = 0;
                    playerCounters.AttacksCounter.gameObject.SetActive(false);
                    playerCounters.GaugeBar.gameObject.SetActive(true);
                }
            }
            else {
                playerCounters.AttacksCounter.gameObject.SetActive(false);
                playerCounters.GaugeBar.gameObject.SetActive(false);
            }
        }

        // The same layout choice for player 2.
        if (_player2Counters.AttacksCounter) {
            int attacks = 1;
            CharacterInfo player = UFE.GetPlayer(2);
            PlayerCounters playerCounters = _player2Counters;
            bool show = player.attacksCounter != CharacterInfo.attackCounter.None;
            if (show) {
                show = !player.unlimitedAttacks;
            }
            if (show) {
                if (player.attacksCounter == CharacterInfo.attackCounter.Tiles) {
                    attacks = player.maxAttacks;
                    playerCounters.AttacksCounter.SetTiles(attacks);
                    playerCounters.AttacksCounter.gameObject.SetActive(true);
                    playerCounters.GaugeBar.gameObject.SetActive(false);
                }
                else if (player.attacksCounter == CharacterInfo.attackCounter.Gauged) {
                    playerCounters.GaugeBar.maxValue = player.maxAttacks;
                    playerCounters.GaugeBar.value = 0;
                    playerCounters.AttacksCounter.gameObject.SetActive(false);
                    playerCounters.GaugeBar.gameObject.SetActive(true);
                }
            }
            else {
                playerCounters.AttacksCounter.gameObject.SetActive(false);
                playerCounters.GaugeBar.gameObject.SetActive(false);
            }
        }

        // Refilling comes after SetMaxHealth above, so the bars start full at the new maximum.
        _player1Counters.ResetHealth();
        _player2Counters.ResetHealth();

        RefreshGauge();
    }

    /// <summary>
    /// Waits one second of scaled time, then sets Time.timeScale to 0 and shows the boost panel;
    /// scaled timers stay frozen until something restores the time scale.
    /// </summary>
    private IEnumerator displayBoost() {
        yield return new WaitForSeconds(1);
        Time.timeScale = 0;
        _boostPanel.gameObject.SetActive(true);
    }

    public void AnimateLevelUnlock() {
        MapManager.Instance.LevelUnlocker.AnimateUnlock();
    }

    /// <summary>
    /// Updates the health bar of the side that changed; player numbers other than 1 and 2 are
    /// ignored.
    /// </summary>
    private void UFE_OnLifePointsChange(float newFloat, CharacterInfo player) {
        if (player.playerNum == 1) {
            _player1Counters.SetHealth(newFloat);
        }
        else if (player.playerNum == 2) {
            _player2Counters.SetHealth(newFloat);
        }
    }

    /// <summary>
    /// Alert text is matched in order: a combo placeholder shows hits and damage on the alerting
    /// side's counter, Fight! and K.O. trigger their banners, and any other text goes to that
    /// side's message line.
    /// </summary>
    private void UFE_OnNewAlert(string newString, CharacterInfo player) {
        if (newString.Contains("%combo%")) {
            // Hits and damage come from the OpControlsScript of the alerting player's controls,
            // not from the player's own script.
            int hits = UFE.GetControlsScript(player.playerNum).OpControlsScript.comboHits;
            float damage = UFE.GetControlsScript(player.playerNum).OpControlsScript.comboDamage;
            if (player.playerNum == 1) {
                _player1Counters.DisplayHitsDamage(hits, damage);
            }
            else if (player.playerNum == 2) {
                _player2Counters.DisplayHitsDamage(hits, damage);
            }
        }
        else if (newString.Contains("Fight!")) {
            _fightText.SetActive(true);
            StartCoroutine(DisableUI());
        }
        else if (newString.Contains("K.O.")) {
            _koText.SetActive(true);
            // The stage is hidden behind the KO background for 0.7 seconds; restoreBackground
            // shows the stage again only if a game is still started.
            GameManager.Instance.ShowStage(false);
            GameManager.Instance.ShowKoBackground(true);
            StartCoroutine(restoreBackground());
        }
        else if (player.playerNum == 1) {
            _player1Counters.ShowMessage(newString);
        }
        else if (player.playerNum == 2) {
            _player2Counters.ShowMessage(newString);
        }
    }

    /// <summary>
    /// One second after Fight!, both the banner and the infinite level counter are hidden, so a
    /// counter shown by DisplayInfinteLevel is removed along with the banner.
    /// </summary>
    private IEnumerator DisableUI() {
        yield return new WaitForSeconds(1);
        _fightText.SetActive(false);
        _infiniteLevelCounter.gameObject.SetActive(false);
    }

    private IEnumerator restoreBackground() {
        yield return new WaitForSeconds(0.7f);
        GameManager.Instance.ShowKoBackground(false);
        if (!GameManager.Instance.GameStarted) {
            yield break;
        }
        GameManager.Instance.ShowStage(true);
    }

    /// <summary>
    /// Moves and blocks also reset both gauges.
    /// </summary>
    private void UFE_OnMove(MoveInfo move, CharacterInfo player) {
        RefreshGauge();
    }

    private void UFE_OnBlock(HitBox strokeHitBox, MoveInfo move, CharacterInfo player) {
        RefreshGauge();
    }

    /// <summary>
    /// Zeroes both gauge bars; while a game is started, Update overwrites the bars of gauged
    /// fighters with cooldown values on every frame.
    /// </summary>
    private void RefreshGauge() {
        _player1Counters.SetGauge(0);
        _player2Counters.SetGauge(0);
    }

    /// <summary>
    /// Shows the infinite level plus one, so a stored 4 reads 5, and fires the counter's Combo
    /// animation trigger.
    /// </summary>
    public void DisplayInfinteLevel() {
        _infiniteLevelCounter.text = (SaveManager.Instance.GameData.InfiniteLevel + 1).ToString();
        _infiniteLevelCounter.gameObject.SetActive(true);
        _infiniteLevelAnimator.SetTrigger("Combo");
    }

    /// <summary>
    /// Each volume or resolution change is saved right away, with false passed to Save, before it
    /// is applied.
    /// </summary>
    public void SetSfxVolume(float volume) {
        SaveManager.Instance.GlobalData.SfxVolume = volume;
        SaveManager.Instance.Save(false);

        UFE.SetSoundFXVolume(SaveManager.Instance.GlobalData.SfxVolume);
    }

    public void SetMusicVolume(float volume) {
        SaveManager.Instance.GlobalData.MusicVolume = volume;
        SaveManager.Instance.Save(false);

        UFE.SetMusicVolume(SaveManager.Instance.GlobalData.MusicVolume);
    }

    /// <summary>
    /// option is the dropdown index, in the same order that Start used to fill the list from
    /// GameSetup.Resolutions.
    /// </summary>
    public void SetResolution(int option) {
        SaveManager.Instance.GlobalData.Resolution = option;
        SaveManager.Instance.Save(false);

        SaveManager.Instance.Setup.SetResolution(option);
    }

    /// <summary>
    /// BackPressed is read once, so both actions react to the same key press. During a started game
    /// the press toggles pause, which Pause ignores when no fight is running; OnPressBack
    /// subscribers are notified in either case.
    /// </summary>
    private void PressBack() {
        if (BackPressed) {
            if (GameManager.Instance.GameStarted) {
                Pause(!UFE.isPaused());
            }

            if (OnPressBack != null) {
                OnPressBack.Invoke();
            }
        }
    }

    /// <summary>
    /// Back key handling runs outside fights too; the per-fighter counters update only while a game
    /// is started.
    /// </summary>
    private void Update() {
        PressBack();

        if (GameManager.Instance.GameStarted == false) {
            return;
        }

        // Tile counters show AttacksLeft. Gauge bars show RestingCooldown scaled by maxValue while
        // it is positive, and otherwise the raw AttacksCooldown; for example, RestingCooldown 0.4
        // with a max of 5 sets the bar to 2.
        if (_player1Counters.AttacksCounter && UFE.GetPlayer(1).attacksCounter == CharacterInfo.attackCounter.Tiles) {
            _player1Counters.AttacksCounter.SetValue(UFE.GetControlsScript(1).MoveSet.AttacksLeft);
        }
        else if (_player1Counters.GaugeBar && UFE.GetPlayer(1).attacksCounter == CharacterInfo.attackCounter.Gauged) {
            if (UFE.GetControlsScript(1).MoveSet.RestingCooldown > 0) {
                _player1Counters.GaugeBar.value = UFE.GetControlsScript(1).MoveSet.RestingCooldown * _player1Counters.GaugeBar.maxValue;
            }
            else {
                _player1Counters.GaugeBar.value = UFE.GetControlsScript(1).MoveSet.AttacksCooldown;
            }
        }

        if (_player2Counters.AttacksCounter && UFE.GetPlayer(2).attacksCounter == CharacterInfo.attackCounter.Tiles) {
            _player2Counters.AttacksCounter.SetValue(UFE.GetControlsScript(2).MoveSet.AttacksLeft);
        }
        else if (_player2Counters.GaugeBar && UFE.GetPlayer(2).attacksCounter == CharacterInfo.attackCounter.Gauged) {
            if (UFE.GetControlsScript(2).MoveSet.RestingCooldown > 0) {
                _player2Counters.GaugeBar.value = UFE.GetControlsScript(2).MoveSet.RestingCooldown * _player2Counters.GaugeBar.maxValue;
            }
            else {
                _player2Counters.GaugeBar.value = UFE.GetControlsScript(2).MoveSet.AttacksCooldown;
            }
        }

        // The resting indicator is on whenever the move set reports that the fighter cannot
        // attack; it is read without a null check for both players.
        if (UFE.GetControlsScript(1).MoveSet.CanAttack == false) {
            _player1Counters.RestingIndicator.SetActive(true);
        }
        else {
            _player1Counters.RestingIndicator.SetActive(false);
        }

        if (UFE.GetControlsScript(2).MoveSet.CanAttack == false) {
            _player2Counters.RestingIndicator.SetActive(true);
        }
        else {
            _player2Counters.RestingIndicator.SetActive(false);
        }
    }

    /// <summary>
    /// Groups one fighter's HUD widgets, assigned in the inspector. Most methods skip an unassigned
    /// widget, but DisplayHitsDamage and ShowMessage depend on Setup having cached the animators.
    /// </summary>
    [System.Serializable]
    public class PlayerCounters {
        [SerializeField]
        private Slider _healthBar;
        [SerializeField]
        private TextMeshProUGUI _comboCounter;
        private Animator _comboCounterAnimator;
        [SerializeField]
        private Slider _gaugeBar;
        [SerializeField]
        private TextMeshProUGUI _damageCounter;
        private Animator _damageCounterAnimator;

        /// <summary>
        /// Hash of the Combo trigger, computed once in Setup and reused for every SetTrigger call.
        /// </summary>
        private int _comboAnimHash;
        private const string _comboAnim = "Combo";

        [SerializeField]
        private TiledSlider _attacksCounter;
        [SerializeField]
        private GameObject _restingIndicator;

        public TiledSlider AttacksCounter { get { return _attacksCounter; } }
        public Slider GaugeBar { get { return _gaugeBar; } }
        public GameObject RestingIndicator { get { return _restingIndicator; } }

        public void Setup() {
            if (_comboCounter) {
                _comboCounterAnimator = _comboCounter.GetComponent<Animator>();
            }

            if (_damageCounter) {
                _damageCounterAnimator = _damageCounter.GetComponent<Animator>();
            }

            _comboAnimHash = Animator.StringToHash(_comboAnim);
        }

        public void SetHealth(float value) {
            if (_healthBar) {
                _healthBar.value = value;
            }
        }

        public void SetMaxHealth(float value) {
            if (_healthBar) {
                _healthBar.maxValue = value;
            }
        }

        public void ResetHealth() {
            if (_healthBar) {
                _healthBar.value = _healthBar.maxValue;
            }
        }

        public void SetGauge(float value) {
            if (GaugeBar) {
                GaugeBar.value = value;
            }
        }

        public void SetMaxGauge(float value) {
            if (GaugeBar) {
                GaugeBar.maxValue = value;
            }
        }

        public void ResetGauge() {
            if (GaugeBar) {
                GaugeBar.value = _healthBar.maxValue;
            }
        }

        /// <summary>
        /// The combo text has no space, as in 3Hits, and damage is cast to int, so 12.8 shows as 12
        /// DMG.
        /// </summary>
        public void DisplayHitsDamage(int hits, float damage) {
            if (_comboCounter) {
                _comboCounter.text = hits + "Hits";
                _comboCounterAnimator.SetTrigger(_comboAnimHash);
            }
            if (_damageCounter) {
                _damageCounter.text = ((int)damage) + " DMG";
                _damageCounterAnimator.SetTrigger(_comboAnimHash);
            }
        }

        /// <summary>
        /// Messages reuse the combo counter text and its Combo animation.
        /// </summary>
        public void ShowMessage(string message) {
            if (_comboCounter) {
                _comboCounter.text = message;
                _comboCounterAnimator.SetTrigger(_comboAnimHash);
            }
        }
    }

    /// <summary>
    /// Signature of OnPressBack: no arguments and no result.
    /// </summary>
    public delegate void d_pressBack();
}
