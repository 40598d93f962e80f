// Build scene 2, Game: the map with its two stages, the fight (GameManager, touch controls, HUD) and the
// map's screens and panels, with the references and UI events the scene file would hold.
using System;
using ControlFreak2;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>Node positions per map stage (relative to the stage container); the database levels are handed out
    /// over them in order (the data puts 3 levels on each stage).</summary>
    static readonly float[][] s_StageNodes = { new[] { -4f, 0f, 4f }, new[] { -4f, 0f, 4f } };
    static readonly string[] s_StageNames = { "Forest Road", "Castle" };

    public static void Build()
    {
        GameSetup setup = Resources.Load<GameSetup>("GameSetup");

        // Creation order is Awake order: the save and the camera first (GameManager.Awake reads Camera.main and,
        // without the welcome screen, saves and leaves); MapManager before UIManager, WeatherManager and
        // SkillCooldownUI (they subscribe to MapManager.Instance.OnBackToMap in Awake).
        SceneParts.SaveManager();
        SceneParts.Camera();
        var game = Wiring.Add<GameManager>("GameManager");
        Wiring.Set(game, "_gameSetup", setup);
        Wiring.Add<InputRig>("InputRig");
        SceneParts.Messages();
        var map = Wiring.Add<MapManager>("MapManager");
        GameObject mapContainer = BuildMap();

        var ui = Wiring.Add<UIManager>("UIManager");
        Wiring.Set(Wiring.Add<WeatherManager>("WeatherManager"), "_originalWeather", Resources.Load<Weather>("Weathers/Clear"));
        Transform canvas = ui.transform;
        GameObject fightUI = GameSceneUI.FightHud(ui, canvas);
        GameSceneUI.MapHeader(ui, mapContainer.transform);
        GameSceneUI.Panels(ui, map, setup, canvas);
        GameSceneUI.Screens(setup, canvas);

        var tutorial = Wiring.Add<Tutorial>("Tutorial", canvas);
        var steps = new GameObject[3];
        string[] lines = { "Tap ATTACK to hit your opponent.", "Skills recharge: watch their fill.", "Fill the gauge, then unleash the ULTRA!" };
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i] = Wiring.Make("TutorialStep" + (i + 1), tutorial.transform, false, typeof(Text));
            steps[i].GetComponent<Text>().text = lines[i];
            Wiring.Button("NextButton", steps[i].transform, tutorial, "NextStep");
        }
        Wiring.Set(tutorial, "_steps", steps);

        Wiring.Set(game, "_fightUI", fightUI);
        Wiring.Set(game, "_mapContainer", mapContainer);
        Wiring.Set(game, "_tutorial", tutorial);
        Wiring.Set(game, "_textContainer", Wiring.Add<RectTransform>("DamageTexts", canvas));
    }

    /// <summary>The map: MapStageManager with two stage containers (nodes, limits for the stage links, transitions).</summary>
    static GameObject BuildMap()
    {
        var stageManager = Wiring.Add<MapStageManager>("Map");
        var stages = new MapStageManager.Stage[s_StageNodes.Length];
        for (int i = 0; i < stages.Length; i++)
        {
            Transform container = Wiring.Add<Transform>("Stage" + (i + 1), stageManager.transform);
            container.position = new Vector3(i * 40f, 0f, 0f);
            var stage = new MapStageManager.Stage();
            Wiring.Set(stage, "_name", s_StageNames[i]);
            Wiring.Set(stage, "_container", container.gameObject);
            Wiring.Set(stage, "_leftLimit", -8f);   // previous-stage link at x - 8
            Wiring.Set(stage, "_rightLimit", -8f);  // next-stage link at x + 8
            Wiring.Set(stage, "_previousTransition", MapManager.transitionType.Fade);
            Wiring.Set(stage, "_nextTransition", MapManager.transitionType.Fade);
            Wiring.Set(stage, "_levelPositions", Array.ConvertAll(s_StageNodes[i], (x) => new Vector3(x, (x == 0f ? 1f : 0f), 0f)));
            stages[i] = stage;
        }
        Wiring.Set(stageManager, "_stages", stages);
        stageManager.gameObject.AddComponent<MapNodeNames>();
        return stageManager.gameObject;
    }
}

/// <summary>Host-side only: names the map nodes MapStageManager made at Start "Level1".."LevelN" (level id + 1, as their
/// automatic titles), so a tap reads `Level2.Interact`. The game never reads node names.</summary>
public class MapNodeNames : MonoBehaviour
{
    void Start()
    {
        foreach (MapStageManager.Stage stage in MapStageManager.Instance.Stages)
            foreach (MapPoint point in stage.MapPoints)
                point.name = "Level" + (point.Info.LevelId + 1);
    }
}
