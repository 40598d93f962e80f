/*
 * Weather holds one look for a stage: ambient light, fog, skybox and an effect prefab.
 * WeatherManager applies one when a game begins and falls back to its original weather on clean-up
 * and on returning to the map. At game start it first restores the original weather, then picks a
 * random stage weather, or none when allowed. It writes light, fog and skybox into RenderSettings
 * and parents the effect to the game camera.
 */
using UnityEngine;

public class Weather : ScriptableObject
{
    [SerializeField] string _name;

    [SerializeField] ResourceAsset _effectPrefab;

    [SerializeField] Color _ambientLight;

    [SerializeField][Range(0,1)] float _fogLevel;
    [SerializeField] Color _fogColor;

    [SerializeField] ResourceAsset _skybox;

    public Weather(string name, ResourceAsset effect, Color ambient, float fog, Color fogColor, ResourceAsset skybox)
    {
        _name = name;
        _effectPrefab = effect;
        _ambientLight = ambient;
        _fogLevel = fog;
        _fogColor = fogColor;
        _skybox = skybox;
    }

    #region PUBLIC VARIABLES
    public string Name
    {
        get
        {
            return _name;
        }
    }

    public ResourceAsset EffectPrefab
    {
        get
        {
            return _effectPrefab;
        }
    }

    public Color AmbientLight
    {
        get
        {
            return _ambientLight;
        }
    }

    public float FogLevel
    {
        get
        {
            return _fogLevel;
        }
    }

    public Color FogColor
    {
        get
        {
            return _fogColor;
        }
    }

    public ResourceAsset Skybox
    {
        get
        {
            return _skybox;
        }
    }
#endregion
}

public class WeatherManager : MonoBehaviour {
    GameObject _weatherEffect;

    [SerializeField] Weather _originalWeather;

    

    Weather _currentWeather;
    

    #region PUBLIC VARIABLES
    public Weather CurrentWeather
    {
        get
        {
            return _currentWeather;
        }
    }
    #endregion

    /// <summary>
    /// Subscribed here and removed in OnDestroy; MapManager.Instance must already exist when this
    /// runs.
    /// </summary>
    void Awake()
    {
        UFE.OnGameBegin += UFE_OnGameBegin;
        MapManager.Instance.OnBackToMap += CleanWeather;
    }

    void Start()
    {

        
    }

    void OnDestroy()
    {
        UFE.OnGameBegin -= UFE_OnGameBegin;
        MapManager.Instance.OnBackToMap -= CleanWeather;
    }

    #region PRIVATE METHODS

    void ApplyWeather(Weather weather)
    {
        // A null weather changes nothing, so a missing original weather leaves the current
        // settings in place.
        if (!weather)
        {
            return;
        }
        _currentWeather = weather;
        RenderSettings.ambientLight = weather.AmbientLight;

        RenderSettings.fogDensity = weather.FogLevel;
        RenderSettings.fogColor = weather.FogColor;
        // Fog is turned on, in exponential mode, only for a level above zero; the level is used as
        // the density.
        if (weather.FogLevel > 0)
        {
            RenderSettings.fog = true;
            RenderSettings.fogMode = FogMode.Exponential;
        }
        else
        {
            RenderSettings.fog = false;
        }

        // With no effect prefab, the earlier effect stays, such as the original weather's effect
        // applied by CleanWeather.
        if (!weather.EffectPrefab.AssetEmpty)
        {
            // A new effect replaces the one shown, such as the original weather's after a reset.
            if (_weatherEffect)
            {
                Destroy(_weatherEffect);
            }
            _weatherEffect = Instantiate(weather.EffectPrefab.LoadAsset() as GameObject);
            _weatherEffect.transform.SetParent(GameManager.Instance.Camera.transform);
            _weatherEffect.transform.localPosition = Vector3.zero;
        }

        // Likewise, an empty skybox keeps the current one.
        if (!weather.Skybox.AssetEmpty)
        {
            Material skyboxMaterial = weather.Skybox.LoadAsset() as Material;
            RenderSettings.skybox = skyboxMaterial;
        }
    }

    #endregion

    #region EVENT METHODS

    void UFE_OnGameBegin(CharacterInfo player1, CharacterInfo player2, StageOptions stage)
    {
        CleanWeather();

        bool _isWeather = true;
        // When the stage allows no weather, about half of game starts keep the original weather
        // instead.
        if (stage._allowNoWeather && Random.Range(0, 1f) > 0.5f)
        {
            _isWeather = false;
        }

        if (_isWeather && stage.weathers.Length > 0)
        {
            // Random.Range with ints excludes the upper bound, so any index it returns is valid.
            ApplyWeather(stage.weathers[Random.Range(0, stage.weathers.Length)]);
        }
        else
        {
            // When no weather is chosen or none is listed, the original weather is applied again.
            CleanWeather();
        }
    }

    void CleanWeather()
    {
        if (_weatherEffect)
        {
            Destroy(_weatherEffect);
        }

        ApplyWeather(_originalWeather);
    }

    #endregion
}
