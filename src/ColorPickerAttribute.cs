/*
 * Parameterless marker attribute that asks for a color-picker drawer on the field.
 */
using UnityEngine;


public class ColorPickerAttribute : PropertyAttribute
{
	public ColorPickerAttribute()
	{}
}
