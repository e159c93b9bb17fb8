using System.IO;


namespace ObreVik.IO
{
	public static class StreamUtils
	{
		#region Static Methods
		/// <summary>
		/// Flushes and closes a stream; does nothing with null.
		/// </summary>
		/// <param name="aStream">Stream.</param>
		public static void CloseStream(Stream aStream)
		{
			if (aStream == null)
			{
				return;
			}

			if (aStream.CanWrite)
			{
				aStream.Flush();
			}
			aStream.Close();
		}
		#endregion
	}
}
