using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map of the game scene: the level info panel and fight start, moving between stages, the
/// return from a fight (level-up panel, level unlock, offer) and the story fights that come before
/// the map. Other components subscribe to OnBackToMap in their Awake, so this one must wake first.
/// </summary>
public class MapManager : MonoBehaviour
{
    private static MapManager _instance;

    public enum transitionType
    {
        Instant,
        Fade
    }

    [Header("Level Info")]
    [SerializeField] private GameObject _levelInfoPanel;
    [SerializeField] private Text _levelName;
    [SerializeField] private Text _levelDescription;
    [SerializeField] private Image _levelIcon;
    [SerializeField] private Text _levelGold;
    [SerializeField] private Text _levelExperience;
    [SerializeField] private Text _levelGems;

    [Header("Panels")]
    [SerializeField] private LevelUpPanel _levelUpPanel;
    [SerializeField] private OfferPanel _offerPanel;

    [Space]
    [SerializeField] private float _transitionTime = 0.3f;

    private LevelUnlocker _levelUnlocker;
    private MapPoint.MapPointInfo _selectedLevel;
    private int _currentStageIndex;
    private int _offerCounter;

    /// <summary>
    /// Raised when the game returns to the map after a fight.
    /// </summary>
    public event Action OnBackToMap;

    public static MapManager Instance
    {
        get { return _instance; }
    }

    public LevelUnlocker LevelUnlocker
    {
        get { return _levelUnlocker; }
    }

    public LevelUpPanel LevelUpPanel
    {
        get { return _levelUpPanel; }
    }

    public MapStageManager.Stage CurrentStage
    {
        get { return GetStage(_currentStageIndex); }
    }

    /// <summary>
    /// Null on the first stage.
    /// </summary>
    public MapStageManager.Stage PreviousStage
    {
        get { return GetStage(_currentStageIndex - 1); }
    }

    /// <summary>
    /// Null on the last stage.
    /// </summary>
    public MapStageManager.Stage NextStage
    {
        get { return GetStage(_currentStageIndex + 1); }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        GameSetup setup = GameManager.Instance.GameSetup;

        _levelUnlocker = Instantiate(setup.LevelUnlocker, transform);

        CreateStageLinks(setup.StageLinkPrefab);

        if (_levelInfoPanel)
        {
            _levelInfoPanel.SetActive(false);
        }

        // The story comes before the map: the tutorial fight, then the hopeless boss. Both flags
        // are shared by every slot.
        MapPointLevel storyLevel = null;
        if (!SaveManager.Instance.GlobalData.TutorialPassed)
        {
            storyLevel = setup.TutorialLevel;
        }
        else if (!SaveManager.Instance.GlobalData.HopelessBossPassed)
        {
            storyLevel = setup.HopelessBoss;
        }

        if (storyLevel)
        {
            SelectLevel(storyLevel.Info, false, _transitionTime, true);
        }
    }

    /// <summary>
    /// Puts a link at the edges of each stage: to the previous stage at its left limit, to the next
    /// at its right limit, each with the stage's transition that way.
    /// </summary>
    private void CreateStageLinks(StageLink prefab)
    {
        if (!prefab || !MapStageManager.Instance)
        {
            return;
        }

        MapStageManager.Stage[] stages = MapStageManager.Instance.Stages;
        for (int i = 0; i < stages.Length; i++)
        {
            MapStageManager.Stage stage = stages[i];
            Transform container = stage.Container.transform;
            if (i > 0)
            {
                StageLink link = Instantiate(prefab, container);
                link.name = "PreviousStageLink";
                link.transform.position = container.position + Vector3.right * stage.LeftLimit;
                link.Setup(Extras.direction.Previous, stage.PreviousTransition);
            }

            if (i < stages.Length - 1)
            {
                StageLink link = Instantiate(prefab, container);
                link.name = "NextStageLink";
                link.transform.position = container.position - Vector3.right * stage.RightLimit;
                link.Setup(Extras.direction.Next, stage.NextTransition);
            }
        }
    }

    #region Levels

    /// <summary>
    /// The map node of that level id, or null (past the last level, or no map).
    /// </summary>
    public MapPoint GetMapPoint(int levelId)
    {
        if (!MapStageManager.Instance)
        {
            return null;
        }

        MapStageManager.Stage[] stages = MapStageManager.Instance.Stages;
        for (int i = 0; i < stages.Length; i++)
        {
            for (int j = 0; j < stages[i].MapPoints.Count; j++)
            {
                MapPoint point = stages[i].MapPoints[j];
                if (point && point.Info.LevelId == levelId)
                {
                    return point;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Opens the info panel of a tapped level: name, description, icon and rewards. Its fight
    /// button calls FightSelectedLevel.
    /// </summary>
    public void ShowMapPointInfo(MapPoint.MapPointInfo info)
    {
        _selectedLevel = info;

        _levelName.text = info.Name;
        _levelDescription.text = info.Description;
        _levelIcon.sprite = info.Icon;
        _levelGold.text = info.Gold.ToString();
        _levelExperience.text = info.Experience.ToString();
        _levelGems.text = info.Gems.ToString();

        _levelInfoPanel.SetActive(true);
        UIPanel panel = _levelInfoPanel.GetComponent<UIPanel>();
        if (panel)
        {
            panel.Open(true);
        }
    }

    /// <summary>
    /// Button: closes the level info panel.
    /// </summary>
    public void CloseMapPointInfo()
    {
        _levelInfoPanel.SetActive(false);
        UIPanel panel = _levelInfoPanel.GetComponent<UIPanel>();
        if (panel)
        {
            panel.Open(false);
        }
    }

    /// <summary>
    /// Button: starts the fight of the level shown in the info panel.
    /// </summary>
    public void FightSelectedLevel()
    {
        if (_selectedLevel == null)
        {
            return;
        }

        CloseMapPointInfo();
        SelectLevel(_selectedLevel, true, _transitionTime, true);
    }

    /// <summary>
    /// Sets up the fight of that level for the saved class and begins it after delay seconds of
    /// real time. Fade fades the screen out over the delay first; setAi lets GameManager pick the
    /// level's AI from its table.
    /// </summary>
    public void SelectLevel(MapPoint.MapPointInfo level, bool fade, float delay, bool setAi)
    {
        if (fade)
        {
            CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, delay, 0f);
        }

        GameManager.Instance.SetupMatch(level, SaveManager.Instance.GameData.Class, setAi);
        GameManager.Instance.BeginGame(delay);
    }

    /// <summary>
    /// Back from a fight: raises OnBackToMap, lets the unlocker show a newly unlocked level, then
    /// shows the level-up panel if asked and it holds rewards, otherwise a due offer (closing the
    /// level-up panel shows the offer then).
    /// </summary>
    public void BackToMap(bool displayLevelUp)
    {
        if (OnBackToMap != null)
        {
            OnBackToMap();
        }

        if (_levelUnlocker)
        {
            _levelUnlocker.AnimateUnlock();
        }

        if (displayLevelUp && _levelUpPanel && _levelUpPanel.HasReward)
        {
            _levelUpPanel.Show();
        }
        else
        {
            DisplayOffer();
        }
    }

    #endregion

    #region Offers

    /// <summary>
    /// Counts one finished fight toward the next offer.
    /// </summary>
    public void IncreaseOfferFrequency()
    {
        _offerCounter++;
    }

    /// <summary>
    /// Opens the offer panel once GameSetup.DisplayOfferFrequency fights were counted (never when
    /// it is 0), and starts counting again.
    /// </summary>
    public void DisplayOffer()
    {
        int frequency = GameManager.Instance.GameSetup.DisplayOfferFrequency;
        if (frequency <= 0 || _offerCounter < frequency)
        {
            return;
        }

        _offerCounter = 0;
        if (_offerPanel)
        {
            _offerPanel.ShowOffer();
        }
    }

    #endregion

    #region Stages

    private MapStageManager.Stage GetStage(int index)
    {
        if (!MapStageManager.Instance)
        {
            return null;
        }

        MapStageManager.Stage[] stages = MapStageManager.Instance.Stages;
        if (index < 0 || index >= stages.Length)
        {
            return null;
        }
        return stages[index];
    }

    /// <summary>
    /// Moves to the previous or next stage, at once or through a fade.
    /// </summary>
    public void MoveToStage(Extras.direction direction, transitionType transition)
    {
        int target = direction == Extras.direction.Next ? _currentStageIndex + 1 : _currentStageIndex - 1;
        if (GetStage(target) == null)
        {
            return;
        }

        if (transition == transitionType.Fade)
        {
            StartCoroutine(fadeToStage(target));
        }
        else
        {
            ShowStage(target);
        }
    }

    private IEnumerator fadeToStage(int stage)
    {
        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, false, _transitionTime, 0f);
        yield return new WaitForSecondsRealtime(_transitionTime);
        ShowStage(stage);
        CameraFade.StartAlphaFade(UFE.config.gameGUI.screenFadeColor, true, _transitionTime, 0f);
    }

    /// <summary>
    /// Moves to the stage of the highest unlocked level.
    /// </summary>
    public void MoveToLastLevel()
    {
        MapPoint point = null;
        for (int id = SaveManager.Instance.GameData.MapLevel; id > -1 && point == null; id--)
        {
            point = GetMapPoint(id);
        }

        if (point == null)
        {
            return;
        }

        int stage = Array.IndexOf(MapStageManager.Instance.Stages, point.Stage);
        if (stage > -1)
        {
            ShowStage(stage);
        }
    }

    private void ShowStage(int stage)
    {
        MapStageManager.Stage[] stages = MapStageManager.Instance.Stages;
        stages[_currentStageIndex].Container.SetActive(false);
        _currentStageIndex = stage;
        stages[_currentStageIndex].Container.SetActive(true);

        if (UIManager.Instance)
        {
            UIManager.Instance.RefreshMapUI();
        }
    }

    #endregion
}
