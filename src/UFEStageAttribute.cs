/*
 * Parameterless marker attribute holding no data; it serves only as a tag.
 */
using UnityEngine;

public class UFEStageAttribute : PropertyAttribute
{
	public UFEStageAttribute()
	{}
}
