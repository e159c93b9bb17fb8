using System;

namespace ObreVik.Text
{
	/// <summary>
	/// String helpers independent of the current culture.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// Compares two strings with the invariant culture, ignoring case (as names in configurations are compared).
		/// </summary>
		/// <returns>Less than 0, 0 or more than 0, as <see cref="string.Compare(string, string)"/>.</returns>
		public static int CompareInvariant(this string aString, string aOther)
		{
			return string.Compare(aString, aOther, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
