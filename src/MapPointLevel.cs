using UnityEngine;

/// <summary>
/// Class that has the information about an MapPoint
/// </summary>
public class MapPointLevel : ScriptableObject
{
	#region Variables

	[SerializeField] private MapPoint.MapPointInfo _info;				//Level's information
	[SerializeField] private RuntimeAnimatorController _mapAnimation;	//Animation controller for script
	[Space]
	[Header("Physics")]
	[SerializeField] bool _useWeight;									//Indicates if this character will have physics
	/// <summary>
	/// Kept in 0..1 in the inspector, the same range MapPointInfo uses for stun resistance.
	/// </summary>
	[SerializeField] [MinMaxRange(0, 1)]
	private float _stunResistance;										//Sets a force to push back certain amount
	[SerializeField] private Color _skin = Color.white;				//Skin's color
	[SerializeField] private Color _equipmentColor = Color.white;	//Equipment's color
	#endregion

	#region Properties

	/// <summary>
	/// Level's information
	/// </summary>
	public MapPoint.MapPointInfo Info
	{
		get
		{
			return _info;
		}
	}

	/// <summary>
	/// Animation Controller for this level
	/// </summary>
	public RuntimeAnimatorController MapAnimation 
	{
		get
		{
			return _mapAnimation;
		}
	}

	/// <summary>
	/// Skin's color of the opponent
	/// </summary>
	public Color Skin
	{
		get
		{
			return _skin;
		}
	}

	/// <summary>
	/// Equipment's color
	/// </summary>
	public Color EquipmentColor
	{
		get
		{
			return _equipmentColor;
		}
	}

	/// <summary>
	/// Indicates if this level will have physics
	/// </summary>
	public bool UseWeight
	{
		get
		{
			return _useWeight;
		}
	}

	/// <summary>
	/// Stun resistance of this level
	/// </summary>
	public float StunResistance
	{
		get
		{
			return _stunResistance;
		}
	}
	#endregion
}
