/*
 * Shows a Hair as an inventory slot: Setup stores it and sets the icon, and picking asks the group
 * to select it.
 */
using UnityEngine;
using UnityEngine.UI;

public class HairUIItem : UIItem
{
	private Hair _hair;

	public Hair Hair
	{
		get { return _hair;}
	}

	public void Setup(InventoryItemsGroup group, Hair hair)
	{
		Setup(group);
		_hair = hair;

		if (Hair)
		{
			_icon.sprite = Hair.Icon;
		}
		Refresh();
	}

	protected override void Pick(bool selected)
	{
		if (selected)
		{
			if (Hair)
			{
				_group.SelectItem(this,Unlocked);
			}
			else
			{
				// With no hair, false is passed in place of Unlocked.
				_group.SelectItem(this,false);	
			}
		}
	}
}
