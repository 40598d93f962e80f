/*
 * Inspector attribute holding an equipment type and a format flag for its drawer to read.
 */
using UnityEngine;

public class EquipmentDataAttribute : PropertyAttribute
{
	private EquipmentData.type _type;
	private bool _format;

	public EquipmentData.type Type
	{
		get
		{
			return _type;
		}
	}

	public bool Format
	{
		get
		{
			return _format;
		}
	}

	public EquipmentDataAttribute(EquipmentData.type type)
	{
		_format = true;
		_type = type;
	}

	/// <summary>
	/// This constructor leaves Type at the enum's default value.
	/// </summary>
	public EquipmentDataAttribute(bool format)
	{
		_format = format;
	}
}
