/*
 * Marks a field to be drawn as a bit mask of propType, optionally with the flag names.
 */
using System;
using UnityEngine;

public class BitMaskAttribute : PropertyAttribute {
	public System.Type propType;

	public BitMaskAttribute(Type aType, bool drawnames=false)
	{
		propType = aType;
		drawNames = drawnames;
	}

	public bool drawNames;
}
