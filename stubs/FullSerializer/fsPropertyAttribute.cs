// Replacement for the FullSerializer library: [fsProperty("name")], which names a member in the JSON and includes it even when not public.
using System;

namespace FullSerializer
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class fsPropertyAttribute : Attribute
	{
		internal readonly string Name;

		public fsPropertyAttribute(string name)
		{
			Name = name;
		}
	}
}
