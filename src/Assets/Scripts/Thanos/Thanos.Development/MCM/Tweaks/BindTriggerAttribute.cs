using System;

namespace Thanos.Development.MCM.Tweaks
{
	/// <summary>
	/// Marks a static method as a debug trigger of the tweaks menu, shown with its description.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class BindTriggerAttribute : Attribute
	{
		public string Description { get; set; }
	}
}
