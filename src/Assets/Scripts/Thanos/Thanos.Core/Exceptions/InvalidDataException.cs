using System;

namespace Thanos.Exceptions {
	/// <summary>
	/// Thrown when data read (a file, an archive) is not in the expected format.
	/// </summary>
	public class InvalidDataException : Exception {
		public InvalidDataException(string message) : base(message) {
		}
	}
}
