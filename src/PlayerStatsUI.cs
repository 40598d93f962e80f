/*
 * Computes the player's total stats and writes them to six text fields, colouring any that sit
 * exactly at their cap. Reload resets the running totals from the saved upgrades and adds each
 * equipped item's stats at its saved level. It then applies the percentage boosts, clamps each
 * stat to plus or minus its cap and formats the results. Reload runs once in Start and again on
 * every SaveManager.OnSave until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsUI : MonoBehaviour
{
    [SerializeField]
    private Text _health;

    [SerializeField]
    private Text _damage;

    [SerializeField]
    private Text _armor;

    [SerializeField]
    private Text _critical;

    [SerializeField]
    private Text _lifesteal;

    [SerializeField]
    private Text _cooldown;

    /// <summary>
    /// Running totals that Reload resets on each call, so AddStat only contributes between that
    /// reset and the boost step.
    /// </summary>
    private float _healthAmount;
    private float _damageAmount;
    private float _armorAmount;
    private float _criticalAmount;
    private float _lifestealAmount;
    private float _cooldownAmount;

    [SerializeField]
    private Color _statNormalColor;

    [SerializeField]
    private Color _statCapColor;

    void Start()
    {
        // Subscribes before the first Reload so later saves refresh the figures; OnDestroy removes
        // the handler.
        SaveManager.Instance.OnSave += Reload;
        Reload();
    }

    void OnDestroy()
    {
        SaveManager.Instance.OnSave -= Reload;
    }

    /// <summary>
    /// Adds one equipped item's stats, taken at its saved upgrade level, to the totals; an empty
    /// slot is skipped.
    /// </summary>
    void AddStat(EquipmentData equipment)
    {
        if (!equipment)
        {
            return;
        }

        int level = SaveManager.Instance.GameData.GetEquipmetLevel(equipment);
        StatsUpgrade upgradeStats = equipment.GetStatsByLevel(level);

        _healthAmount += upgradeStats.Health;
        _damageAmount += upgradeStats.Damage;
        _armorAmount += upgradeStats.Armor;
        _criticalAmount += upgradeStats.Critical;
        _lifestealAmount += upgradeStats.LifeSteal;
        _cooldownAmount += upgradeStats.Cooldown;
    }

    /// <summary>
    /// Flat stats are rounded to whole numbers, while percent stats are held as fractions and shown
    /// multiplied by 100. The cap check runs on the value before that scaling. A value clamped to
    /// -cap keeps the normal colour, because only +cap matches.
    /// </summary>
    private void SetStatText(Text text, float amount, float cap, bool percent = false)
    {
        if (text)
        {
            if (!percent)
            {
                amount = Mathf.RoundToInt(amount);
            }

            text.text = amount.ToString();

            if (amount == Mathf.Abs(cap))
            {
                text.color = _statCapColor;
            }
            else
            {
                text.color = _statNormalColor;
            }

            if (percent)
            {
                // For example, a critical of 0.256 becomes 25.6, rounds to 26 and is shown as 26%,
                // replacing the unscaled text set above.
                amount *= 100;
                amount = Mathf.Round(amount);
                text.text = amount.ToString() + "%";
            }
        }
    }

    public void Reload()
    {
        var boost = SaveManager.Instance.GameData.UpgradeBoostPercent;
        _healthAmount = SaveManager.Instance.GameData.Upgrade.Health;
        _damageAmount = SaveManager.Instance.GameData.Upgrade.Damage;
        _armorAmount = SaveManager.Instance.GameData.Upgrade.Armor;
        _criticalAmount = SaveManager.Instance.GameData.Upgrade.Critical;
        _lifestealAmount = SaveManager.Instance.GameData.Upgrade.LifeSteal;
        _cooldownAmount = SaveManager.Instance.GameData.Upgrade.Cooldown;

        AddStat(SaveManager.Instance.GameData.HelmetEquipment);
        AddStat(SaveManager.Instance.GameData.LeftWeaponEquipment);
        AddStat(SaveManager.Instance.GameData.RightWeaponEquipment);
        AddStat(SaveManager.Instance.GameData.ArmorEquipment);
        AddStat(SaveManager.Instance.GameData.AccessoryEquipment);

        // The boost scales the total including equipment, so health 100 with a boost of 0.1
        // becomes 110.
        _healthAmount += _healthAmount * boost.Health;
        _damageAmount += _damageAmount * boost.Damage;
        _armorAmount += _armorAmount * boost.Armor;
        _criticalAmount += _criticalAmount * boost.Critical;
        _lifestealAmount += _lifestealAmount * boost.LifeSteal;
        _cooldownAmount += _cooldownAmount * boost.Cooldown;

        // The cap is the setup cap plus the save's extra cap. Each stat is held between -cap and
        // +cap; for example, health 620 with a cap of 500 becomes 500 and is shown in the cap
        // colour.
        var cap = GameManager.Instance.GameSetup.StatsCap + SaveManager.Instance.GameData.ExtraCapStats;

        _healthAmount = Mathf.Clamp(_healthAmount, -cap.Health, cap.Health);
        _damageAmount = Mathf.Clamp(_damageAmount, -cap.Damage, cap.Damage);
        _armorAmount = Mathf.Clamp(_armorAmount, -cap.Armor, cap.Armor);
        _criticalAmount = Mathf.Clamp(_criticalAmount, -cap.Critical, cap.Critical);
        _lifestealAmount = Mathf.Clamp(_lifestealAmount, -cap.LifeSteal, cap.LifeSteal);
        _cooldownAmount = Mathf.Clamp(_cooldownAmount, -cap.Cooldown, cap.Cooldown);

        SetStatText(_health, _healthAmount, cap.Health);
        SetStatText(_damage, _damageAmount, cap.Damage);
        SetStatText(_armor, _armorAmount, cap.Armor);
        SetStatText(_critical, _criticalAmount, cap.Critical, true);
        SetStatText(_lifesteal, _lifestealAmount, cap.LifeSteal, true);
        SetStatText(_cooldown, _cooldownAmount, cap.Cooldown, true);
    }
}
