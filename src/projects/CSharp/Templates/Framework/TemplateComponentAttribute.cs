/*
 * Class-level marker, inherited by subclasses, that also serves as the AMF serializer's
 * remote-class attribute.
 */
using System;

namespace com.garrarel.snowstorm.template.attribute
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class TemplateComponentAttribute : AllalorAMFSerializer.attribute.RemoteClassAttribute
	{
		#region Constructors
		
		public TemplateComponentAttribute()
		{
		}

		#endregion
	}
}
