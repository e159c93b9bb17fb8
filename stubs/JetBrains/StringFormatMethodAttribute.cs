// Replacement for JetBrains.Annotations (repackaged): [StringFormatMethod("format")], a marker for code analysis only.
using System;

namespace Repackaged.JetBrains.Annotations
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Delegate)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		public StringFormatMethodAttribute(string formatParameterName)
		{
		}
	}
}
