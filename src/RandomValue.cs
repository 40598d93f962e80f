/*
 * Attribute carrying a digit count for its drawer, six by default.
 */
using UnityEngine;

public class RandomValue : PropertyAttribute
{
	private int _digits;

	public int Digits
	{
		get
		{
			return _digits;
		}
	}

	public RandomValue(int digits = 6)
	{
		_digits = digits;	
	}
}
