using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of a fight: won or lost, the experience, gold and gems counted up, one star object per
/// star, and a crystal when one was won. Its continue button ends the fight through UIManager.
/// </summary>
public class WinPanel : MonoBehaviour
{
    [SerializeField] private GameObject _wonTitle;
    [SerializeField] private GameObject _lostTitle;

    [Space]
    [SerializeField] private NumberText _experience;
    [SerializeField] private NumberText _gold;
    [SerializeField] private NumberText _gems;
    [SerializeField] private GameObject[] _stars = new GameObject[0];

    [Header("Crystal Reward")]
    [SerializeField] private GameObject _crystalReward;
    [SerializeField] private Image _crystalIcon;
    [SerializeField] private Text _crystalName;

    private bool _won;
    private bool _levelUp;
    private MapPoint.MapPointInfo.levelType _levelType;

    /// <summary>
    /// Shows the result. The first stars objects are shown, the rest hidden.
    /// </summary>
    public void Win(bool won, int experience, int gold, int gems, int stars, bool levelUp,
        MapPoint.MapPointInfo.levelType levelType)
    {
        _won = won;
        _levelUp = levelUp;
        _levelType = levelType;

        gameObject.SetActive(true);

        _wonTitle.SetActive(won);
        _lostTitle.SetActive(!won);

        for (int i = 0; i < _stars.Length; i++)
        {
            _stars[i].SetActive(i < stars);
        }

        _crystalReward.SetActive(false);

        Count(_experience, experience);
        Count(_gold, gold);
        Count(_gems, gems);
    }

    private void Count(NumberText counter, int value)
    {
        counter.ResetValue();
        counter.SetValue(value);
        counter.StartCounter();
    }

    public void DisplayCrystalReward(Crystal crystal)
    {
        _crystalIcon.sprite = crystal.Icon;
        _crystalName.text = crystal.Name;
        _crystalReward.SetActive(true);
    }

    /// <summary>
    /// Button: an endless win goes on to the next endless fight; anything else goes back to the
    /// map, with the level-up panel after a level-up.
    /// </summary>
    public void Continue()
    {
        gameObject.SetActive(false);

        if (_won && _levelType == MapPoint.MapPointInfo.levelType.Infinite)
        {
            UIManager.Instance.ContinueInfinite(true);
        }
        else
        {
            UIManager.Instance.EndGameSetup(_levelUp);
        }
    }
}
