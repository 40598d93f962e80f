// Build scene 0, Welcome: camera, SaveManager, MessagesManager, WelcomeScreen (buttons Play, NewGame).
public static class WelcomeScene
{
    public static void Build()
    {
        SceneParts.Camera();
        SceneParts.SaveManager();
        SceneParts.Messages();
        var welcome = Wiring.Add<WelcomeScreen>("WelcomeScreen");
        Wiring.Button("PlayButton", welcome.transform, welcome, "Play");
        Wiring.Button("NewGameButton", welcome.transform, welcome, "NewGame");
    }
}
