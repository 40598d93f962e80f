/*
 * Restricts a field's type choices to types whose interfaces include InterfaceType, after the base
 * rule for abstract types passes.
 */
using System;
using System.Reflection;

namespace TypeReferences
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class ClassImplementsAttribute : ClassTypeConstraintAttribute
	{
		public ClassImplementsAttribute() {  }

		public ClassImplementsAttribute(Type interfaceType)
		{
			InterfaceType = interfaceType;
		}

		public Type InterfaceType { get; private set; }

		public override bool IsConstraintSatisfied(Type type)
		{
			if (base.IsConstraintSatisfied(type))
			{
				// GetInterfaces also returns interfaces inherited through base classes, so a class
				// that gets IFoo from its parent still passes. An interface never lists itself, so
				// IFoo fails.
				var interfaceTypes = type.GetInterfaces();
				foreach (var interfaceType in interfaceTypes)
				{
					if (interfaceType == InterfaceType) return true;
				}
			}

			return false;
		}
	}
}
