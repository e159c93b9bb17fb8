using System;
using System.IO;

namespace ObreVik.IO
{
	/// <summary>
	/// CloseableStream, abstract base stream.
	/// Override Close if necessary.
	/// </summary>
	public abstract class CloseableStream : Stream
	{
		protected CloseableStream()
		{ }
	}

	/// <summary>
	/// CloseableTextWriter, abstract class to prevent actual writer close call.
	/// Override if necessary.
	/// </summary>
	public abstract class CloseableTextWriter : TextWriter
	{
		protected CloseableTextWriter(IFormatProvider aFormatProvider)
			: base(aFormatProvider)
		{ }

		/// <summary>
		/// Closing through this method leaves the writer usable. Subclasses that own resources must
		/// override it.
		/// </summary>
		public override void Close()
		{
			// Intentionally does nothing.
		}
	}
}
