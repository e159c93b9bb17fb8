/*
 * Builds a display name of first name plus last initial, cut to 12 characters plus an ellipsis
 * when longer.
 */
using System;

public class UsernameUtil
{
	private const int MAXIMUM_USERNAME_LENGTH = 12;
	private const string LONG_USERNAME_SUFFIX = "...";

	public static string FormatUsername(string aFirstName, string aLastName = "")
	{
		string text = string.Empty;
		if (string.IsNullOrEmpty(aLastName))
		{
			text = aFirstName;
		}
		else
		{
			text = string.Format("{0} {1}.", aFirstName, aLastName.Substring(0, 1));
		}
		// Bartholomew and Jones give Bartholomew J., which is 14 characters; it is cut to 12, the
		// trailing space is trimmed, and the result is Bartholomew... A name of exactly 12
		// characters stays whole.
		if (text.Length > 12)
		{
			text = text.Substring(0, 12);
			if (text.EndsWith(" "))
			{
				text = text.Substring(0, text.Length - 1);
			}
			text += "...";
		}
		return text;
	}
}
