/*
 * Inspector attribute holding the name of another field, which its drawer reads through
 * ConditionerField.
 */
using UnityEngine;

public class ConditionalDisplay : PropertyAttribute
{
	private string _conditionerField;

	public string ConditionerField
	{
		get
		{
			return _conditionerField;
		}
	}

	public ConditionalDisplay(string conditionerField)
	{
		_conditionerField = conditionerField;	
	}
}
