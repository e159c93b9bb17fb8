namespace allalor.common.objectutils
{
	using System;
	using System.Reflection;
	
	/// <summary>
	/// Member tests used by the Cloner.
	/// </summary>
	public static class MemberInfoExtensions
	{
		/// <summary>
		/// A transient field is not part of the object's state: it is marked [NonSerialized].
		/// </summary>
		public static bool IsTransient(this FieldInfo field)
		{
			return field.IsNotSerialized;
		}
		
		/// <summary>
		/// A transient property is an auto-property whose backing field is marked [field: NonSerialized].
		/// </summary>
		public static bool IsTransient(this PropertyInfo property)
		{
			FieldInfo backingField = property.DeclaringType.GetField("<" + property.Name + ">k__BackingField",
			                                                         BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic);
			return backingField != null && backingField.IsTransient();
		}
		
		/// <summary>
		/// A multidimensional property is an indexer: it takes parameters.
		/// </summary>
		public static bool IsMultidimensional(this PropertyInfo property)
		{
			return property.GetIndexParameters().Length > 0;
		}
	}
}
