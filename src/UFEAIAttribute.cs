/*
 * Parameterless marker attribute with no fields; it only tags a field.
 */
using UnityEngine;

public class UFEAIAttribute : PropertyAttribute
{
	public UFEAIAttribute()
	{}
}
