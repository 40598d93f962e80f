/*
 * Drives one skill icon's fill, lock overlay and countdown number for the local player during a
 * fight. Awake subscribes to UFE's game-begin event and to MapManager's back-to-map event, and
 * OnDestroy removes both. Update does nothing until the game begins, and again after GameEnds.
 * Each frame, the selected mode computes a raw cooldown value and a fill factor. The fill shows
 * the factor, and the lock overlay and counter appear only while the mode reports the skill as
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCooldownUI : MonoBehaviour {
    /// <summary>
    /// Cooldown tracks one move's own timer, Gauge compares the player's gauge to a move's
    /// requirement, Block follows the block duration and cooldown, and Attacks follows the shared
    /// attack cooldown.
    /// </summary>
    public enum mode
    {
        Cooldown,
        Gauge,
        Block,
        Attacks
    }

    [SerializeField]
    private Image _slider;

    [SerializeField]
    private GameObject _lock;

    [SerializeField]
    private Text _counterText;

    [SerializeField]
    private ButtonPress _button;

    /// <summary>
    /// Stays null until game begin finds a matching move; only Cooldown and Gauge read it.
    /// </summary>
    private MoveInfo _move;

    [SerializeField]
    private mode _mode;

    private MoveSetScript _moveSet;

    private bool _gameStarted;

    /// <summary>
    /// Holds the last whole number written, so the counter text is only rebuilt when that number
    /// changes.
    /// </summary>
    private int _lastCounterValue;

    //============================================

    void Awake()
    {
        Deactivate();
        UFE.OnGameBegin += UFE_OnGameBegin;
        // MapManager may be absent, so the back-to-map hook is optional; unsubscribing below uses
        // the same guard.
        if (MapManager.Instance)
            MapManager.Instance.OnBackToMap += GameEnds;
    }

    void OnDestroy()
    {
        UFE.OnGameBegin -= UFE_OnGameBegin;
        if (MapManager.Instance)
            MapManager.Instance.OnBackToMap -= GameEnds;
    }

    //--------------------------------------------

    void Deactivate()
    {
        // Resets the icon to an empty fill with no lock and no counter.
        _slider.fillAmount = 0;
        if (_counterText)
        {
            _counterText.enabled = false;
        }
        _lock.SetActive(false);
    }

    //--------------------------------------------

    void GameEnds()
    {
        // Clears only the started flag; _move keeps its old match until the next game begin
        // replaces it.
        _gameStarted = false;
        Deactivate();
    }

    //--------------------------------------------

    void UFE_OnGameBegin(CharacterInfo player1, CharacterInfo player2, StageOptions stage)
    {
        _gameStarted = true;
        if (_mode == mode.Cooldown || _mode == mode.Gauge)
        {
            // Only Cooldown and Gauge need a specific move. The first attack move whose first
            // button is _button wins; if none matches, _move stays null and no fill is shown.
            _moveSet =  UFE.GetControlsScript(UFE.GetLocalPlayer()).GetComponentInChildren<MoveSetScript>(true);
            // Searches only the first move set's attack moves.
            var moves = UFE.GetPlayer(UFE.GetLocalPlayer()).moves[0].attackMoves;
            foreach(var m in moves)
            {
                if (m.buttonExecution.Length > 0 && m.buttonExecution[0] == _button)
                {
                    _move = m;
                    break;
                }
            }
        }
    }

	//--------------------------------------------

	void Update () {
        if (!_gameStarted)
            return;

        var isLocked = false;
        float cooldown = 0;
        float factor = 0;
        if (_mode == mode.Cooldown && _move)
        {
            // Example: a move with cooldown 4 and 1 second left gives factor 0.25, and any
            // positive factor locks the icon.
            cooldown = _moveSet.GetMoveCooldown(_move.moveName);
            factor = cooldown / _move.cooldown;
            if (factor > 0)
            {
                isLocked = true;
            }
        }
        else if (_mode == mode.Gauge && _move)
        {
            cooldown = UFE.GetPlayer(UFE.GetLocalPlayer()).currentGaugePoints / UFE.GetPlayer(UFE.GetLocalPlayer()).maxGaugePoints;
            // gaugeRequired is treated as a percent. Example: 30 of 100 points gives 0.3, and a 50
            // requirement gives 0.6 / 0.5... rather, 0.3 / 0.5 = 0.6, which is below 1, so the
            // icon stays locked until the gauge covers the cost.
            factor = cooldown / (_move.gaugeRequired / 100f);
            if (factor < 1)
            {
                isLocked = true;
            }
        }
        else if (_mode == mode.Block)
        {
            var blockSpan = UFE.GetControlsScript(UFE.GetLocalPlayer()).BlockDuration;
            var blockCooldown = UFE.GetControlsScript(UFE.GetLocalPlayer()).BlockCooldown;
            // While blocking, the fill shows the remaining share of the block duration and stays
            // unlocked. During the cooldown, the fill climbs instead: with a configured cooldown
            // of 2 and 0.5 left, the factor is 0.75. With neither running, the factor stays 0 and
            // the icon is unlocked.
            if (blockSpan > 0)
            {
                isLocked = false;
                cooldown = blockSpan;
                factor = cooldown / UFE.config.blockOptions.blockDuration;
            }
            else if(blockCooldown > 0)
            { 
                isLocked = true;
                cooldown = blockCooldown;
                factor = 1 - (cooldown / UFE.config.blockOptions.blockCooldown);
            }
        }
        else if (_mode == mode.Attacks)
        {
            cooldown = UFE.GetControlsScript(UFE.GetLocalPlayer()).MoveSet.AttacksCooldown;
            factor = cooldown / UFE.GetControlsScript(UFE.GetLocalPlayer()).MoveSet.AttacksStartCooldown;
            // Locks only when no attacks are left and the cooldown is running; otherwise the fill
            // is cleared.
            if (cooldown > 0 && UFE.GetControlsScript(UFE.GetLocalPlayer()).MoveSet.AttacksLeft == 0)
            {
                isLocked = true;
            }
            else
            {
                factor = 0;
                isLocked = false;
            }

            // A Gauged attack counter replaces the value and fill with the resting cooldown but
            // keeps the lock state chosen above.
            if (UFE.GetPlayer(UFE.GetLocalPlayer()).attacksCounter == CharacterInfo.attackCounter.Gauged)
            {
                cooldown = UFE.GetControlsScript(UFE.GetLocalPlayer()).MoveSet.RestingCooldown;
                factor = cooldown / UFE.GetPlayer(UFE.GetLocalPlayer()).attackRestingCooldown;
            }
        }
        _slider.fillAmount = factor;
        // The text is enabled by the previous frame's lock state, so on the first locked frame the
        // number updates only on the next Update.
        if (_counterText && _counterText.enabled)
        {
            // Rounds up, so 2.3 seconds left shows "3".
            var roundedValue = Mathf.CeilToInt(cooldown);
            if (_lastCounterValue != roundedValue)
            {
                _counterText.text = roundedValue.ToString();
                _lastCounterValue = roundedValue;
            }
        }

		if (isLocked)
        {
            if (_counterText)
            {
                _counterText.enabled = true;
            }
            _lock.SetActive(true);
        }
        else
        {
            if (_counterText)
            {
                _counterText.enabled = false;
            }
            _lock.SetActive(false);
        }
	}
}
