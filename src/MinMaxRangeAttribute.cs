/*
 * Inspector attribute storing min and max bounds; the constructor does not check that min is at
 * most max.
 */
using UnityEngine;

public class MinMaxRangeAttribute : PropertyAttribute
{
	private float _min;
	private float _max;

	public float Min
	{
		get
		{
			return _min;
		}
	}

	public float Max
	{
		get
		{
			return _max;
		}
	}

	public MinMaxRangeAttribute(float min, float max)
	{
		_min = min;
		_max = max;
	}
}
