/*
 * Restricts a field's type choices to strict subtypes of BaseType, on top of the base rule for
 * abstract types.
 */
using System;

namespace TypeReferences
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple=false)]
	public sealed class ClassExtendsAttribute : ClassTypeConstraintAttribute
	{
		public ClassExtendsAttribute() {  }

		public ClassExtendsAttribute(Type baseType)
		{
			BaseType = baseType;
		}

		public Type BaseType { get; private set; }

		/// <summary>
		/// With BaseType Animal, Animal itself fails, while Dog passes if it is concrete or
		/// AllowAbstract is set.
		/// </summary>
		public override bool IsConstraintSatisfied(Type type)
		{
			return
				base.IsConstraintSatisfied(type) &&
				BaseType.IsAssignableFrom(type) &&
				type != BaseType;
		}
	}
}
