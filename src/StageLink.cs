using UnityEngine;

/// <summary>
/// Indicates if this is a link between stages
/// </summary>
public class StageLink : MonoBehaviour, IInteractable
{
	#region Variables

	/// <summary>
	/// Handed on to MapManager.MoveToStage when the link is tapped.
	/// </summary>
	private Extras.direction _direction;				//The direction of the link, it will guide the camera
	private MapManager.transitionType _transition;		//Transition to use

	#endregion

	#region Methods and Functions

	/// <summary>
	/// During setup
	/// </summary>
	/// <param name="direction">Direction to face</param>
	public void Setup(Extras.direction direction, MapManager.transitionType transition)
	{
		_direction = direction;
		_transition = transition;
	}

	/// <summary>
	/// On Interaction
	/// </summary>
	public void Interact()
	{
		MapManager.Instance.MoveToStage(_direction, _transition);
	}

	#endregion
}
