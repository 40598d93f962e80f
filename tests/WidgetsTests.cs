using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>UI widgets on the Game scene's objects; the fight HUD is shown as a fight shows it.</summary>
public class WidgetsTests : GameTest
{
    static void ShowFightHud()
    {
        ((GameObject)Wiring.Get(GameManager.Instance, "_fightUI")).SetActive(true);
    }

    static Slider Slider(string name)
    {
        return Commands.Find(name)[0].GetComponent<Slider>();
    }

    static List<float> Alphas(string tiles)
    {
        var alphas = new List<float>();
        foreach (GameObject tile in Commands.Find(tiles + "/StartTile(Clone)"))
            alphas.Add(tile.GetComponent<CanvasGroup>().alpha);
        foreach (GameObject tile in Commands.Find(tiles + "/MiddleTile(Clone)"))
            alphas.Add(tile.GetComponent<CanvasGroup>().alpha);
        return alphas;
    }

    [Fact]
    public void WidgetsShowValuesFramesHairAndLinks()
    {
        Flows.NewGameToMap();
        ShowFightHud();
        Slider health = Slider("P1HealthBar");
        health.maxValue = 200f;
        health.value = 150f;
        Assert.Equal("150/200", Text("P1HealthText"));

        // Animation events fire by name: Begin shows the first frame of the ultra flash, Next the following one.
        Run("UltraFlash.FireString Begin", "UltraFlash.FireString Next");
        Assert.Same(Resources.Load<Sprite>("Art/UltraFlash2"), Commands.Find("UltraFlash")[0].GetComponent<Image>().overrideSprite);

        Run("HairChoice2.OnPointerClick");
        EquipmentBase preview = Commands.Find("InventoryPreview")[0].GetComponent<EquipmentBase>();
        Assert.Same(SaveManager.Instance.Database.HairStyles[1], Wiring.Get(preview, "_hair"));

        Run("RateButton.OnPointerClick");
        Assert.Equal("https://studio.example/game", Application.OpenedUrls[Application.OpenedUrls.Count - 1]);
    }

    /// <summary>SliderCopier: a rise is copied at once, a drop waits _delay (0.5 s) then slides (100 -> 40 at speed 2:
    /// 1.25 s; to 0: 0.5 s). TiledSlider: one tile a unit, value clamped, a new row replaces the old. SpriteSheet: past the last
    /// frame the last stays until Begin.</summary>
    [Fact]
    public void TrailingBarsTilesAndSpriteSheetsFollowTheirRules()
    {
        Flows.NewGameToMap();
        ShowFightHud();
        Slider health = Slider("P1HealthBar");
        Slider trail = Slider("P1HealthTrail");
        health.maxValue = 100f;
        health.value = 100f;
        Assert.Equal(100f, trail.value);
        health.value = 40f;
        Run("wait 0.4");
        Assert.Equal(100f, trail.value);
        Run("wait 0.7");
        Assert.InRange(trail.value, 41f, 99f);
        Run("wait 1");
        Assert.Equal(40f, trail.value);
        health.value = 80f;
        Assert.Equal(80f, trail.value);
        health.value = 0f;
        Run("wait 1.5");
        Assert.Equal(0f, trail.value);

        Run("P1AttackTiles.SetTiles 5", "P1AttackTiles.SetValue 3");
        Assert.Equal(new List<float> { 1, 1, 1, 0, 0 }, Alphas("P1AttackTiles"));
        Run("P1AttackTiles.SetValue 9");
        Assert.Equal(new List<float> { 1, 1, 1, 1, 1 }, Alphas("P1AttackTiles"));
        Run("P1AttackTiles.SetTiles 2", "P1AttackTiles.SetValue -1");
        Assert.Equal(new List<float> { 0, 0 }, Alphas("P1AttackTiles"));

        Image flash = Commands.Find("UltraFlash")[0].GetComponent<Image>();
        Run("UltraFlash.FireString Begin", "UltraFlash.Next", "UltraFlash.Next", "UltraFlash.Next", "UltraFlash.Next");
        Assert.Same(Resources.Load<Sprite>("Art/UltraFlash3"), flash.overrideSprite);
        Run("UltraFlash.FireString Begin");
        Assert.Same(Resources.Load<Sprite>("Art/UltraFlash1"), flash.overrideSprite);
    }
}
