/*
 * Attribute storing a Type, exposed through the public field _type.
 */
using System;
using UnityEngine;

public class ResourceFilterAttribute : PropertyAttribute
{
	public Type _type;

	public ResourceFilterAttribute(Type type)
	{
		_type = type;
	}
}
