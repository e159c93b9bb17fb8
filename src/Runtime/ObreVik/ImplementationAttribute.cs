using System;

namespace ObreVik
{
	/// <summary>
	/// Tags a class as an implementation <see cref="CurrentDevice"/> may use on the current device.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ImplementationAttribute : Attribute
	{
	}
}
