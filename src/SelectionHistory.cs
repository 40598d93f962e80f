/*
 * Parameterless marker attribute that stores no data and only tags a field.
 */
using UnityEngine;

public class SelectionHistory : PropertyAttribute
{
	public SelectionHistory()
	{}
}
