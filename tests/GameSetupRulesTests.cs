/*
 * Checks GameSetup's rules for stat generation, equipment picks, star scores, item prices and skin
 * colours. The stat and equipment tests build bare GameSetup and GameDatabase instances and set
 * their private fields through Wiring, so only the values shown take part. The star, price and
 * colour tests read the project's "GameSetup" asset and rely on its serialized tables as the test
 * comments list them.
 */
using UnityEngine;
using Xunit;

public class GameSetupRulesTests : GameTest
{
    /// <summary>
    /// Loaded once, when the class is first used; the tests that read it only query it and never
    /// write its fields.
    /// </summary>
    private static readonly GameSetup Setup = Resources.Load<GameSetup>("GameSetup");

    /// <summary>
    /// Min and max are the same value, so the ratio drawn from this range does not vary between
    /// calls.
    /// </summary>
    private static void SetRange(GameSetup setup, string field, float value)
    {
        Wiring.Set(setup, field, new MinMaxRange(value, value));
    }

    /// <summary>
    /// The order matches the expected arrays below: health, damage, armor, critical.
    /// </summary>
    private static float[] Stats(StatsUpgrade stats)
    {
        return new[] { stats.Health, stats.Damage, stats.Armor, stats.Critical };
    }

    // Fixed ratios (health 0.5, damage 0.25, armor 0.25, critical 0.5) and point costs 1/5/3: health is
    // rounded to tens with ties to even (25 -> 20, 75 -> 80), damage and armor truncated, the
    // multiplier scales health and armor ratios, percent stats only dilute the split and stay 0.
    [Fact]
    public void GenerateStatsSplitsStrengthByRatioAndRoundsHealthToEvenTens()
    {
        // A fresh instance, so the shared asset is left untouched and only the fields set here
        // differ from the defaults.
        GameSetup setup = ScriptableObject.CreateInstance<GameSetup>();
        object points = Wiring.Get(setup, "_statPoints");
        Wiring.Set(points, "_health", 1);
        Wiring.Set(points, "_damage", 5);
        Wiring.Set(points, "_armor", 3);
        SetRange(setup, "_healthPointsRange", 0.5f);
        SetRange(setup, "_damagePointsRange", 0.25f);
        SetRange(setup, "_armorPointsRange", 0.25f);
        SetRange(setup, "_criticalPointsRange", 0.5f);

        // The expected values fit a split where, with true, the three non-percent ratios sum to 1:
        // 50 gives health 25 (2.5 tens, rounded to even, so 20), damage 12.5 / 5 = 2.5 truncated
        // to 2, and armor 12.5 / 3 = 4.17 truncated to 4.
        Assert.Equal(new[] { 20f, 2f, 4f, 0f }, Stats(setup.GenerateStats(50, 1, true)));
        Assert.Equal(new[] { 80f, 7f, 12f, 0f }, Stats(setup.GenerateStats(150, 1, true)));
        // 188 against 192 shows rounding against truncation: health 94 becomes 90 and 96 becomes
        // 100, while damage 9.4 and 9.6 both become 9.
        Assert.Equal(new[] { 90f, 9f, 15f, 0f }, Stats(setup.GenerateStats(188, 1, true)));
        Assert.Equal(new[] { 100f, 9f, 16f, 0f }, Stats(setup.GenerateStats(192, 1, true)));
        // With false, critical's 0.5 joins the divisor of 1.5, so strength 150 splits like 100
        // would: 50, 25 / 5 = 5, 25 / 3 = 8.
        Assert.Equal(new[] { 50f, 5f, 8f, 0f }, Stats(setup.GenerateStats(150, 1, false)));
        // Multiplier 2 makes the health ratio 1 and the armor ratio 0.5, with a sum of 1.75: 176 /
        // 1.75 gives health 100, damage 5 and armor 16.
        Assert.Equal(new[] { 100f, 5f, 16f, 0f }, Stats(setup.GenerateStats(176, 2, true)));
    }

    private static EquipmentData Item(string name, GameSetup.characterClass itemClass, EquipmentData.rank rank)
    {
        EquipmentData item = ScriptableObject.CreateInstance<EquipmentData>();
        item.name = name;
        Wiring.Set(item, "_class", itemClass);
        Wiring.Set(item, "_rank", rank);
        Wiring.Set(item, "_type", EquipmentData.type.Weapon);
        return item;
    }

    private static GameDatabase.RangeEquimentSettings Range(int min, int max, params float[] chances)
    {
        var range = new GameDatabase.RangeEquimentSettings();
        Wiring.Set(range, "_minStrengthPoints", min);
        Wiring.Set(range, "_maxStrengthPoints", max);
        Wiring.Set(range, "_rankChances", chances);
        return range;
    }

    private static string Weapon(GameSetup setup, int strength, GameSetup.characterClass characterClass)
    {
        // Only the right-hand weapon is kept; Unity's object-to-bool test turns a missing item
        // into null.
        setup.GenerateEquipment(strength, characterClass, out _, out _, out EquipmentData right, out _, out _);
        return right ? right.name : null;
    }

    // Ranks come from the strength range (Rare for 10..100, Mythic from 101 on: the last range also
    // takes higher strength; below every range Standard); items must hold every bit of the class.
    [Fact]
    public void GenerateEquipmentPicksTheRankByStrengthRangeAndItemsByClassFlags()
    {
        Flows.Seed(3);
        GameDatabase database = ScriptableObject.CreateInstance<GameDatabase>();
        Wiring.Set(database, "_equipments", new[]
        {
            Item("Both", GameSetup.characterClass.Sword | GameSetup.characterClass.Mage, EquipmentData.rank.Standard),
            Item("SwordRare", GameSetup.characterClass.Sword, EquipmentData.rank.Rare),
            Item("SwordMythic", GameSetup.characterClass.Sword, EquipmentData.rank.Mythic),
            Item("MageMythic", GameSetup.characterClass.Mage, EquipmentData.rank.Mythic)
        });
        // The first range puts all of its chance on the second rank, and the second range puts all
        // of its chance on the fourth.
        Wiring.Set(database, "_rangeEquipments", new[] { Range(10, 100, 0, 1, 0, 0), Range(101, 200, 0, 0, 0, 1) });
        GameSetup setup = ScriptableObject.CreateInstance<GameSetup>();
        Wiring.Set(setup, "_database", database);

        Assert.Equal("Both", Weapon(setup, 5, GameSetup.characterClass.Sword));
        Assert.Equal("SwordRare", Weapon(setup, 50, GameSetup.characterClass.Sword));
        Assert.Equal("SwordMythic", Weapon(setup, 150, GameSetup.characterClass.Sword));
        Assert.Equal("MageMythic", Weapon(setup, 9999, GameSetup.characterClass.Mage));
        // Only "Both" carries both flags, but it is Standard while strength 9999 asks for Mythic,
        // so no item matches.
        Assert.Null(Weapon(setup, 9999, GameSetup.characterClass.Sword | GameSetup.characterClass.Mage));
    }

    // GameSetup _starsScore: min health 0 / 0.01 / 0.5 / 0.8; the star count is the entry index, an
    // entry's own minimum reaches it, and the returned entry is the shared one.
    [Fact]
    public void StarScoreIsTheLastEntryAtOrBelowTheHealthShareAndSharedAcrossCalls()
    {
        GameSetup.StarScore full = Setup.GetStarScoreByHealth(1f);
        Assert.Equal(3, full.Stars);
        Assert.Equal(20, full.ExtraGold);
        // 0.9 falls under the 0.8 entry, which is the very object returned for 1.
        Assert.Same(full, Setup.GetStarScoreByHealth(0.9f));
        Assert.Equal(3, Setup.GetStarScoreByHealth(0.8f).Stars);
        Assert.Equal(1, Setup.GetStarScoreByHealth(0.3f).Stars);
        GameSetup.StarScore dead = Setup.GetStarScoreByHealth(0f);
        Assert.Equal(0, dead.Stars);
        Assert.Equal(5, dead.ExtraGold);
    }

    // GameSetup _itemUpgrades: levels 1, 2, 3 (Gold 50, 100, 200), 5 (Gem 10).
    [Fact]
    public void ItemPriceIsTheFirstUpgradeAboveTheLevelAndNoneAtTheEnd()
    {
        GameSetup.Price first = Setup.GetItemPrice(null, 0);
        Assert.Equal(50, first.Cost);
        Assert.Same(first, Setup.GetItemPrice(null, 0));
        Assert.Equal(200, Setup.GetItemPrice(null, 2).Cost);
        GameSetup.Price gems = Setup.GetItemPrice(null, 4);
        Assert.Equal(GameSetup.currency.Gem, gems.Currency);
        Assert.Equal(10, gems.Cost);
        // No upgrade level lies above 5, so no price is returned.
        Assert.Null(Setup.GetItemPrice(null, 5));
    }

    // GameSetup _colorPickerSkinColors: two groups of 4 blocks; index i runs across the groups and
    // samples at j / 4; past the last block the colour is white.
    [Fact]
    public void SkinColourIndexesRunAcrossThePaletteGroups()
    {
        Color first = Setup.GetSkinColor(0);
        // Index 5 is the second block of the second group, sampled at 1 / 4.
        Color sixth = Setup.GetSkinColor(5);
        Assert.Equal(new[] { 0.96f, 0.8f, 0.69f }, new[] { first.r, first.g, first.b }, new FloatComparer());
        Assert.Equal(new[] { 0.525f, 0.365f, 0.2575f }, new[] { sixth.r, sixth.g, sixth.b }, new FloatComparer());
        // Two groups of four cover indexes 0 to 7, so 8 is past the last block.
        Assert.Equal(Color.white, Setup.GetSkinColor(8));
    }

    private class FloatComparer : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float x, float y)
        {
            return System.Math.Abs(x - y) < 0.001f;
        }

        public int GetHashCode(float value)
        {
            // The tolerance in Equals is not transitive, so a constant hash is used and equality
            // alone decides.
            return 0;
        }
    }
}
