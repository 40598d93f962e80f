/*
 * Serializable group of five equipment data references, one per character slot, exposed through
 * read-only properties. Each field carries an attribute naming the equipment type it is meant for:
 * helmet, shield on the left, weapon on the right, armor and accessory.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentSet
{
	[SerializeField]
	[EquipmentData(EquipmentData.type.Helmet)]
	private EquipmentData _helmet;
	[SerializeField]
	[EquipmentData(EquipmentData.type.Shield)]
	private EquipmentData _leftWeapon;
	[SerializeField]
	[EquipmentData(EquipmentData.type.Weapon)]
	private EquipmentData _rightWeapon;
	[SerializeField]
	[EquipmentData(EquipmentData.type.Armor)]
	private EquipmentData _armor;
	[SerializeField]
	[EquipmentData(EquipmentData.type.Accessory)]
	private EquipmentData _accessory;

	public EquipmentData Helmet
	{
		get
		{
			return _helmet;
		}
	}

	public EquipmentData LeftWeapon
	{
		get
		{
			return _leftWeapon;
		}
	}

	public EquipmentData RightWeapon
	{
		get
		{
			return _rightWeapon;
		}
	}

	public EquipmentData Armor
	{
		get
		{
			return _armor;
		}
	}

	public EquipmentData Accessory
	{
		get
		{
			return _accessory;
		}
	}
}
