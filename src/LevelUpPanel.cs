/*
 * Shows the rewards of a level-up with counting number texts. Rewards from several AddReward calls
 * add up, while the levels keep the latest values. Show activates the panel, which starts the
 * counting on enable when any reward is pending. Hide asks the map manager to display its offer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUpPanel : MonoBehaviour {

    [SerializeField]
    private GameSetup.AudioAsset _openSound;

    [SerializeField]
    private NumberText _level;
    [SerializeField]
    private NumberText _gold;
    [SerializeField]
    private NumberText _gems;
    [SerializeField]
    private NumberText _skillPoints;

    private int _oldLevel;
    private int _newLevel;
    private int _goldRewardAmount;
    private int _gemsRewardAmount;
    private int _skillPointsRewardAmount;

    private bool _show = false;

    public bool HasReward {
        get {
            if ( _goldRewardAmount > 0 || _gemsRewardAmount > 0 || _skillPointsRewardAmount > 0 ) {
                return true;
            } else {
                return false;
            }
        }
    }

    private void OnEnable() {
        if ( HasReward ) {
            StartCoroutine( setvalues() );
        }
    }

    /// <summary>
    /// Example: two calls with 10 and 5 gold leave 15 gold pending, but only the second call's
    /// levels are kept.
    /// </summary>
    public void AddReward (int oldLevel, int newlevel, int gold, int gems, int skillPoints) {
        _oldLevel = oldLevel;
        _newLevel = newlevel;
        _goldRewardAmount += gold;
        _gemsRewardAmount += gems;
        _skillPointsRewardAmount += skillPoints;
    }

    public void Show () {
        gameObject.SetActive( true );
        _openSound.Play();
        _level.SetValueInstant( _oldLevel );
        _gold.ResetValue();
        _gems.ResetValue();
        _skillPoints.ResetValue();
    }

    IEnumerator setvalues () {
        // Waiting for the end of the frame lets Show's instant level set and counter resets, made
        // after enabling, land before the targets are set.
        yield return new WaitForEndOfFrame();
        _level.SetValue( _newLevel );
        _gold.SetValue( _goldRewardAmount );
        _gems.SetValue( _gemsRewardAmount );
        _skillPoints.SetValue( _skillPointsRewardAmount );
        // Pending rewards are cleared once they are handed to the counters, so the next level-up
        // starts from zero.
        _goldRewardAmount = _gemsRewardAmount = _skillPointsRewardAmount = 0;
    }

    public void Hide () {
        gameObject.SetActive( false );
        MapManager.Instance.DisplayOffer();
    }

}
