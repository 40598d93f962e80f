// Stand-in for the Unity engine (UnityEngine.EventSystems): BaseEventData and PointerEventData, the data a UI input event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    /// <summary>A pointer (touch / mouse) event: screen position and the movement since the last event.</summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }
}
