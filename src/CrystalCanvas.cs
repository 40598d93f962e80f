/*
 * Drives the crystal window. A main panel shows how many of each crystal the saved game holds, and
 * choosing one opens a weapon panel listing the weapons that are free of data-assigned crystals
 * and wearable by the saved class. Adding a crystal spends one and records it on the selected
 * weapon. Removing returns the crystal, but only after a rewarded ad succeeds; the ad callback
 * just raises a flag, which Update handles later. Every change saves the game, and the OnSave
 * subscription made in SpawnWeapons keeps the list refreshed until OnDestroy removes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AppAdvisory.Ads;

public class CrystalCanvas : MonoBehaviour
{
    private UIPanel _uiPanel;
    /// <summary>
    /// Set by the first instance to run Start; later instances leave it as it is.
    /// </summary>
    public static CrystalCanvas instance;

    [Header("Main Panel")]
    public Text windowTitle;
    public Image titleCrystalIcon;
    public GameObject mainPanel;
    public Button fireCrystalButton;
    public Button iceCrystalButton;
    public Button poisonCrystalButton;
    public Button lightCrystalButton;
    public Text fireCrystalAmount;
    public Text iceCrystalAmount;
    public Text poisonCrystalAmount;
    public Text lightCrystalAmount;

    [Header("Weapon Panel")]
    public GameObject weaponPanel;
    public Button addCrystalButton;
    public Button removeCrystalButton;
    public GameObject crystalContainer;
    public Image crystalIcon;
    public Transform weaponsContainer;
    public InventoryUIItem itemTemplate;
    public EquipmentStatsDisplayer equipmentStats;

    public CanvasGroup lowCrystalsWarning;
    public Text warningText;
    public GameObject rewardedAdWindow;

    [Header("Sounds")]
    public GameSetup.AudioAsset lowCrystalsSound;
    public GameSetup.AudioAsset chooseCrystalSound;
    public GameSetup.AudioAsset chooseWeaponSound;
    public GameSetup.AudioAsset addCrystalSound;
    public GameSetup.AudioAsset removeCrystalSound;
    public GameSetup.AudioAsset openWindowSound;
    public GameSetup.AudioAsset closeWindowSound;

    private CanvasGroup canvasGroup;
    public float warningVisibleTime = 2f;
    public float warningFadeTime = 1f;
    private List<InventoryUIItem> weapons = new List<InventoryUIItem>();
    private Crystal chosenCrystal;
    private EquipmentData selectedWeapon;
    private Coroutine warningFadeCoroutine;
    /// <summary>
    /// Read from the canvas group's interactable flag, which ShowCanvas and HideCanvas set.
    /// </summary>
    public bool IsOpen
    {
        get
        {
            return canvasGroup.interactable;
        }
    }

    /// <summary>
    /// canvasGroup is only assigned in Start, so IsOpen, ShowCanvas and HideCanvas depend on Start
    /// having run.
    /// </summary>
    void Awake()
    {
        _uiPanel = GetComponent<UIPanel>();
    }

    void Start()
    {
        if (instance == null)
            instance = this;

        canvasGroup = GetComponent<CanvasGroup>();
        RefreshMainPanel();
        SpawnWeapons();
    }

    void OnDestroy()
    {
        // Pairs with the OnSave subscription in SpawnWeapons, so saves made after this object is
        // gone no longer call into it.
        SaveManager.Instance.OnSave -= RefreshWeapons;
    }

    public void RefreshMainPanel()
    {
        fireCrystalAmount.text = "" + SaveManager.Instance.GameData.fireCrystalAmount;
        iceCrystalAmount.text = "" + SaveManager.Instance.GameData.iceCrystalAmount;
        poisonCrystalAmount.text = "" + SaveManager.Instance.GameData.poisonCrystalAmount;
        lightCrystalAmount.text = "" + SaveManager.Instance.GameData.lightCrystalAmount;
    }

    private void RefreshTitle()
    {
        if (chosenCrystal == null)
        {
            windowTitle.text = "CRYSTALS";
            titleCrystalIcon.gameObject.SetActive(false);
        }
        else
        {
            // A saved count of 3 gives "3 " followed by the crystal's Name.
            windowTitle.text = "" + SaveManager.Instance.GameData.GetCrystalAmount(chosenCrystal) + " " + chosenCrystal.Name;
            titleCrystalIcon.sprite = chosenCrystal.Icon;
            titleCrystalIcon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Builds the weapon list once; later saves refresh it through OnSave, until OnDestroy
    /// unsubscribes.
    /// </summary>
    private void SpawnWeapons()
    {
        // used for refreshing the items
        SaveManager.Instance.OnSave += RefreshWeapons;

        // create a working list of the equipments
        List<EquipmentData> equipments = new List<EquipmentData>(GameManager.Instance.GameSetup.Database.Equipments);
        // reorder the list
        equipments.Sort((item1, item2) =>
        {
            // Enum comparison puts lower rank values first, so the first unlocked weapon selected
            // below is the lowest-ranked one.
            return item1.Rank.CompareTo(item2.Rank);
        });

        // get the toggle group
        ToggleGroup group = weaponsContainer.GetComponentInChildren<ToggleGroup>();
        // spawn the equipment inventory
        for (int i = 0; i < equipments.Count; i++)
        {
            // get the equipment
            EquipmentData eData = equipments[i];
            // check if the character can wear this equipment
            if ((eData.Class & SaveManager.Instance.GameData.Class) != SaveManager.Instance.GameData.Class)
                continue;
            // select only weapons
            if (eData.Type != EquipmentData.type.Weapon)
                continue;
            // deselect weapons with crystals
            if (eData.Crystal)
                continue;

            // spawn the item
            InventoryUIItem uiItem = Instantiate(this.itemTemplate, weaponsContainer);
            // refers to this class
            uiItem.crystalCanvas = this;
            // setup data
            uiItem.Setup(null, eData);
            // add to toggle group
            uiItem.Toggle.group = group;
            // Each toggle starts off. Locked weapons are still instantiated and kept in the list
            // but hidden, so RefreshWeapons refreshes them too.
            uiItem.Toggle.isOn = false;

            // add to list
            this.weapons.Add(uiItem);

            // check if the equipment is unlocked
            if (!SaveManager.Instance.GameData.EquipmentUnlocked(eData))
                uiItem.gameObject.SetActive(false);
            // if there is no previous selected one, show the stats of this one
            else if (selectedWeapon == null)
            {
                // Only the first unlocked weapon gets switched on, because SelectWeapon makes
                // selectedWeapon non-null for the rest of the loop.
                uiItem.Toggle.isOn = true;
                SelectWeapon(uiItem);
            }
        }
    }

    private void RefreshWeapons()
    {
        RefreshSelectedWeapon();
        // refresh every item
        for (int i = 0; i < weapons.Count; i++)
        {
            weapons[i].Refresh();
        }
    }

    public void SelectWeapon(InventoryUIItem item)
    {
        selectedWeapon = item.Equipment;
        // Stats are shown at the saved level of the chosen weapon.
        equipmentStats.Show(selectedWeapon, SaveManager.Instance.GameData.GetEquipmetLevel(this.selectedWeapon));
        RefreshSelectedWeapon();
        // The sound only plays while the weapon panel is visible, so the automatic selection made
        // while the list is spawned stays silent when that panel is closed.
        if (weaponPanel.activeSelf)
            chooseWeaponSound.Play();
    }

    private void RefreshSelectedWeapon()
    {
        // With no crystal, only the add button is shown. With a crystal, its icon is shown and the
        // remove button appears only if a rewarded video is ready, since removal goes through an
        // ad.
        Crystal crystal = SaveManager.Instance.GameData.GetEquipmentCrystal(selectedWeapon);
        // check if the chosen weapon has no crystal
        if (crystal == null)
        {
            // hide the crystal object
            crystalContainer.SetActive(false);
            // hide the remove crystal button
            removeCrystalButton.gameObject.SetActive(false);
            // show the add crystal button
            addCrystalButton.gameObject.SetActive(true);
        }
        // if the weapon has a crystal, show it
        else
        {
            // prepare the crystal object
            crystalContainer.SetActive(true);
            crystalIcon.sprite = crystal.Icon;

            // show the remove crystal button if there is an ad available
            removeCrystalButton.gameObject.SetActive(Singleton<AdsManager>.instance.IsReadyRewardedVideo());
            // hide the add crystal button
            addCrystalButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The argument is cast to Crystal; a non-null object of another type throws
    /// InvalidCastException.
    /// </summary>
    public void ChooseCrystal(UnityEngine.Object crystal)
    {
        // define the selected crystal
        this.chosenCrystal = (Crystal)crystal;
        // set the title
        RefreshTitle();
        // show the weapon panel
        ShowWeaponPanel();
        chooseCrystalSound.Play();
    }

    /// <summary>
    /// Spends one chosen crystal on the selected weapon, or shows the fading warning when the saved
    /// count is zero or below.
    /// </summary>
    public void AddCrystal()
    {
        // check crystal amount
        if (SaveManager.Instance.GameData.GetCrystalAmount(this.chosenCrystal) <= 0)
        {
            // show crystals warning
            warningText.text = "You consumed all " + chosenCrystal.Name + " already!!";
            lowCrystalsWarning.alpha = 1f;
            lowCrystalsWarning.blocksRaycasts = true;
            // Stopping a running fade before starting a new one keeps two coroutines from lowering
            // alpha at once after repeated presses.
            if (warningFadeCoroutine != null)
                StopCoroutine(warningFadeCoroutine);
            warningFadeCoroutine = StartCoroutine(FadeOutWarning());
            lowCrystalsSound.Play();
        }
        else
        {
            SaveManager.Instance.GameData.SetCrystalEquipment(selectedWeapon, chosenCrystal);
            SaveManager.Instance.GameData.ChangeCrystalAmount(this.chosenCrystal, -1);
            SaveManager.Instance.Save();

            // refresh title amount
            RefreshTitle();
            // refresh weapons
            RefreshWeapons();
            equipmentStats.Refresh();
            addCrystalSound.Play();
        }
    }

    public void OpenRewardedAdWindow()
    {
        rewardedAdWindow.SetActive(true);
        openWindowSound.Play();
    }
    public void CloseRewardedAdWindow()
    {
        rewardedAdWindow.SetActive(false);
        closeWindowSound.Play();
    }
    /// <summary>
    /// Does nothing when no rewarded video is ready; music is stopped before the ad plays.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (Singleton<AdsManager>.instance.IsReadyRewardedVideo())
        {
            UFE.StopMusic();
            Singleton<AdsManager>.instance.ShowRewardedVideo(AdRewardComplete);
        }
    }

    private bool _adsSuccess;
    /// <summary>
    /// Only sets a flag; the crystal removal itself runs in a later Update.
    /// </summary>
    private void AdRewardComplete(bool success)
    {
        if (success)
            _adsSuccess = true;
    }

    public void ShowCanvas()
    {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1f;
        _uiPanel.Open(true);

        // setup the main panel
        this.ShowMainPanel();
    }

    /// <summary>
    /// Clearing interactable also makes IsOpen false and stops the back-button check in Update.
    /// </summary>
    public void HideCanvas()
    {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0f;
        closeWindowSound.Play();

        _uiPanel.Open(false);
    }

    // BACK BUTTON
    public void ShowMainPanel()
    {
        // Clearing the chosen crystal sends RefreshTitle back to the generic title and hides the
        // title icon.
        chosenCrystal = null;
        RefreshTitle();
        RefreshMainPanel();
        weaponPanel.SetActive(false);
        mainPanel.SetActive(true);

        openWindowSound.Play();
    }

    public void ShowWeaponPanel()
    {
        mainPanel.SetActive(false);
        weaponPanel.SetActive(true);
    }

    /// <summary>
    /// Keeps the warning fully visible for warningVisibleTime seconds, then lowers alpha by
    /// 1/warningFadeTime per second. With the defaults it shows for 2 s and fades over 1 s, after
    /// which it stops blocking raycasts.
    /// </summary>
    IEnumerator FadeOutWarning()
    {
        lowCrystalsWarning.alpha = 1f;

        yield return new WaitForSeconds(warningVisibleTime);

        while (lowCrystalsWarning.alpha > 0f)
        {
            lowCrystalsWarning.alpha -= Time.deltaTime / warningFadeTime;
            yield return new WaitForEndOfFrame();
        }

        lowCrystalsWarning.blocksRaycasts = false;
    }

    void Update()
    {
        // The back button only closes the window while it is interactable, that is, open.
        if (UIManager.BackPressed && canvasGroup.interactable)
        {
            HideCanvas();
        }

        // respond to ad reward
        if (_adsSuccess)
        {
            // The flag is cleared first, so the removal runs once per successful ad.
            _adsSuccess = false;
            print("Ad reward success. Removing crystal...");

            // hide ad window
            CloseRewardedAdWindow();

            // remove the crystal from equipment
            SaveManager.Instance.GameData.ChangeCrystalAmount(SaveManager.Instance.GameData.GetEquipmentCrystal(selectedWeapon), 1);
            // set the data
            SaveManager.Instance.GameData.SetCrystalEquipment(selectedWeapon, 0);
            // The refund above reads the weapon's crystal before SetCrystalEquipment overwrites
            // its entry with 0; reversing those calls would look the crystal up after it had been
            // replaced.
            SaveManager.Instance.Save();

            // refresh title amount
            RefreshTitle();
            // refresh weapons
            RefreshWeapons();
            equipmentStats.Refresh();
            removeCrystalSound.Play();
        }
    }
}
