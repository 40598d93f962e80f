/*
 * Attribute storing a size for its drawer, 64 by default.
 */
using UnityEngine;

public class SquaredImage : PropertyAttribute
{
	private float _size;

	public float Size
	{
		get
		{
			return _size;
		}
	}

	public SquaredImage(float size = 64f)
	{
		_size = size;
	}
}
