// Stand-in for UnityEngine.MissingComponentException (Unity engine): thrown when a needed component is not on a GameObject.
using System;

namespace UnityEngine
{
	public class MissingComponentException : Exception
	{
		public MissingComponentException(string message) : base(message) { }
	}
}
