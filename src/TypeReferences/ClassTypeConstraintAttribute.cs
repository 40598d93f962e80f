/*
 * Abstract base for attributes that limit which types a field may pick. Subclasses narrow
 * IsConstraintSatisfied, and Grouping and AllowAbstract can be set as named attribute arguments.
 */
using System;

namespace TypeReferences
{
	public abstract class ClassTypeConstraintAttribute : UnityEngine.PropertyAttribute
	{	
		private bool _allowAbstract;
		private ClassGrouping _grouping = ClassGrouping.ByNamespaceFlat;


		protected ClassTypeConstraintAttribute() {}


		public ClassGrouping Grouping
		{
			get { return _grouping; }
			set { _grouping = value; }
		}

		public bool AllowAbstract
		{
			get { return _allowAbstract; }
			set { _allowAbstract = value; }
		}

		/// <summary>
		/// Abstract types pass only when AllowAbstract is true, and both subclasses check this
		/// first.
		/// </summary>
		public virtual bool IsConstraintSatisfied(Type type)
		{
			return AllowAbstract || !type.IsAbstract;
		}
	}
}
