// Stand-in for UFE (the fighting engine): input types, the controller base class and the engine's
// small enums (fight buttons, input kinds, game modes, fighter states).
using UnityEngine;

/// <summary>The fight buttons a move's buttonExecution names and the engine polls.</summary>
public enum ButtonPress
{
    // Axis references carry None, so an AI answering a button poll is never asked on an axis poll.
    None,
    Button1,
    Button2,
    Button3,
    Button4,
    Button5
}

/// <summary>What an InputReferences entry reads: an axis or a button.</summary>
public enum InputType
{
    HorizontalAxis,
    VerticalAxis,
    Button
}

public enum GameMode
{
    None,
    TrainingRoom
}

public enum PossibleStates
{
    Stand,
    Down
}

public enum SubStates
{
    Resting,
    Stunned
}

/// <summary>
/// One input the engine polls every fixed step: the horizontal axis, the vertical axis or one of
/// the buttons Button1..Button5. inputButtonName is the name the InputRig knows it by.
/// </summary>
[System.Serializable]
public class InputReferences
{
    public InputType inputType;
    public ButtonPress engineRelatedButton;
    public string inputButtonName;
}

/// <summary>The answer to one poll: a button state or an axis value.</summary>
public struct InputEvents
{
    public static readonly InputEvents Default = new InputEvents();

    public bool button;
    public float axisRaw;

    public InputEvents(bool button)
    {
        this.button = button;
        axisRaw = 0f;
    }

    public InputEvents(float axisRaw)
    {
        button = false;
        this.axisRaw = axisRaw;
    }
}

/// <summary>
/// A component that answers the engine's input polls for one side (player 1 or 2). The CPU side
/// of a fight is polled through the controller UFEController.SetAIController selected.
/// </summary>
public abstract class AbstractInputController : MonoBehaviour
{
    public int player;

    public abstract InputEvents ReadInput(InputReferences inputReference);
}
