using System;


namespace BelmeZa {

	/// <summary>Defines the program entry point to perform initialization of log provider.</summary>
	/// <remarks>This MUST be attached to a single class. If there is more than one class attached to this
	///  attribute, only the first one will be used and all others ignored.</remarks>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited = false)]
	public class LogsConfigAttribute : Attribute
	{
	}

}
