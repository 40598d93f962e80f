/*
 * Parameterless marker attribute with no stored values; it only tags a field.
 */
using UnityEngine;

public class UFEWeatherAttribute : PropertyAttribute
{
	public UFEWeatherAttribute()
	{}
}
