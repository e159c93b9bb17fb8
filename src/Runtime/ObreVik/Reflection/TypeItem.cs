using System;

namespace ObreVik.Reflection
{
	/// <summary>
	/// A loaded type, or the exception met loading a type of an assembly (then type is null).
	/// </summary>
	public struct TypeItem
	{
		public Type type;
		public Exception loaderException;

		public TypeItem(Type aType, Exception aLoaderException)
		{
			type = aType;
			loaderException = aLoaderException;
		}
	}
}
