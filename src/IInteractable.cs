/// <summary>
/// Something on the map the player can tap, such as a level node or a link between stages.
/// </summary>
public interface IInteractable
{
    void Interact();
}
