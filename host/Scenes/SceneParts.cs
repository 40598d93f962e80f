// Objects several scenes hold: the main camera, the persistent SaveManager and MessagesManager copies.
using UnityEngine;
using UnityEngine.UI;

public static class SceneParts
{
    public static Camera Camera(string name = "Main Camera")
    {
        var camera = Wiring.Add<Camera>(name);
        camera.orthographic = true;
        return camera;
    }

    /// <summary>SaveManager with the game's setup; a later scene's copy destroys itself while the kept one lives.</summary>
    public static SaveManager SaveManager()
    {
        return Wiring.Set(Wiring.Add<SaveManager>("SaveManager"), "_setup", Resources.Load<GameSetup>("GameSetup"));
    }

    /// <summary>The message box: Container (Animator, flag "Open"), Message, ActionButton (FireAction), CloseButton (Hide).</summary>
    public static MessagesManager Messages()
    {
        var messages = Wiring.Add<MessagesManager>("MessagesManager");
        GameObject container = Wiring.Make("Container", messages.transform, true, typeof(Animator));
        Button action = Wiring.Button("ActionButton", container.transform, messages, "FireAction");
        Wiring.Button("CloseButton", container.transform, messages, "Hide");
        Wiring.Set(messages, "_container", container);
        Wiring.Set(messages, "_message", Wiring.Add<Text>("Message", container.transform));
        Wiring.Set(messages, "_actionButton", action.gameObject);
        Wiring.Set(messages, "_actionButtonText", Wiring.Add<Text>("ActionButtonText", action.transform));
        return Wiring.Set(messages, "_openAnimation", "Open");
    }
}
