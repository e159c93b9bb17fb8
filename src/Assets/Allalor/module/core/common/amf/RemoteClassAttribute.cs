using System;

namespace AllalorAMFSerializer.attribute
{
	/// <summary>
	/// Names the class as the server knows it, for AMF3 typed objects.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public class RemoteClassAttribute : Attribute
	{
		public string alias { get; set; }
	}
}
