using TMPro;
using UnityEngine;
using Xunit;

/// <summary>Stage weather; damage texts, pools and projectiles.</summary>
public class EffectsTests : GameTest
{
    /// <summary>Level 2 is on the Castle stage, whose only weather is Snow (no "no weather" roll).</summary>
    [Fact]
    public void StageWeatherAppliesDuringTheFightAndTheMapWeatherReturns()
    {
        Flows.NewGameToMap();
        SaveManager.Instance.GameData.MapLevel = 1;
        MapStageManager.Instance.Refresh();
        Flows.StartLevelFight(2);
        WeatherManager weather = Object.FindObjectOfType<WeatherManager>();
        Weather snow = Resources.Load<Weather>("Weathers/Snow");
        Transform camera = GameManager.Instance.Camera.transform;
        Assert.Same(snow, weather.CurrentWeather);
        Assert.True(RenderSettings.fog);
        Assert.Equal(FogMode.Exponential, RenderSettings.fogMode);
        Assert.Equal(0.05f, RenderSettings.fogDensity);
        Assert.Equal(snow.AmbientLight, RenderSettings.ambientLight);
        Assert.Equal("Snow", RenderSettings.skybox.name);
        Assert.NotNull(camera.Find("Snow(Clone)"));

        Run("GameManager.ExitGame", "wait 1");
        Assert.Equal("Clear", weather.CurrentWeather.Name);
        Assert.False(RenderSettings.fog);
        Assert.Equal(Color.white, RenderSettings.ambientLight);
        Assert.Null(camera.Find("Snow(Clone)"));

        // A map weather with an effect gives way to the stage's: its effect does not stay beside Snow's.
        Wiring.Set(weather, "_originalWeather", Resources.Load<Weather>("Weathers/Rain"));
        Flows.StartLevelFight(2);
        Assert.NotNull(camera.Find("Snow(Clone)"));
        Assert.Null(camera.Find("Rain(Clone)"));
    }

    /// <summary>The Mage's Fireball (Button2, cooldown 3 s) flies from the pool, turned by
    /// ProjectileRandomAngle, hits, goes back to the pool and shows a pooled damage text.</summary>
    [Fact]
    public void PooledFireballHitsAndShowsAPooledDamageTextAndBothAreReused()
    {
        Flows.NewGameToMap(GameSetup.characterClass.Mage);
        Flows.StartLevelFight(1);
        UFE.GetController(2).SetAIController(2, AIEngine.None);
        ControlsScript mage = UFE.GetControlsScript(1);
        ControlsScript target = UFE.GetControlsScript(2);
        float life = target.myInfo.currentLifePoints;
        Run("press Button2", "wait 0.3");
        ProjectileMoveScript fireball = Assert.Single(mage.projectiles);
        Assert.NotEqual(0f, fireball.transform.position.z);

        Run("wait 0.6");
        Assert.Empty(mage.projectiles);
        Assert.False(fireball.gameObject.activeSelf);
        int damage = (int)(life - target.myInfo.currentLifePoints);
        Assert.True(damage > 0);
        Assert.StartsWith(damage.ToString(), Text("DamageText(Clone)"));
        FloatingText text = Commands.Find("DamageText(Clone)")[0].GetComponent<FloatingText>();
        Color color = text.GetComponent<TextMeshProUGUI>().color, tint = UFE.config.gameGUI.damageTextColor;
        Assert.Equal(tint.g, color.g, 4);
        Assert.Equal(tint.b, color.b, 4);
        Run("wait 1");
        Assert.False(text.gameObject.activeSelf);

        // The second shot reuses the pooled fireball, and its text comes from the texts' pool.
        Transform texts = (Transform)Wiring.Get(GameManager.Instance, "_textContainer");
        int pooledTexts = texts.childCount;
        life = target.myInfo.currentLifePoints;
        Run("wait 2", "press Button2", "wait 0.3");
        Assert.Same(fireball, Assert.Single(mage.projectiles));
        Flows.Until(() => mage.projectiles.Count == 0, 3, "second fireball");
        damage = (int)(life - target.myInfo.currentLifePoints);
        Assert.StartsWith(damage.ToString(), Text("DamageText(Clone)"));
        Assert.Equal(pooledTexts, texts.childCount);
    }
}
