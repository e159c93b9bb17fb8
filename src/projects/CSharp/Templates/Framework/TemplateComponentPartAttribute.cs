/*
 * Field-only marker attribute with no data, applied at most once per field.
 */
using System;

namespace com.garrarel.snowstorm.template.attribute
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
	public sealed class TemplateComponentPartAttribute : System.Attribute
	{
		#region Constructors
		
		public TemplateComponentPartAttribute()
		{
		}

		#endregion
	}
}
