using System.Text;

/// <summary>
/// Scrambles a password before it is saved with the login data. Juggling twice gives the password back.
/// </summary>
public class Juggler
{
	private const char FIRST_PRINTABLE = '!';
	private const int PRINTABLE_COUNT = 94;

	private readonly string mValue;

	public Juggler(string aValue)
	{
		if (aValue == null)
		{
			mValue = null;
			return;
		}

		// Rotate each printable character half way round, and reverse the order: both undo themselves.
		StringBuilder juggled = new StringBuilder(aValue.Length);
		for (int i = aValue.Length - 1; i >= 0; i--)
		{
			char c = aValue[i];
			if (c >= FIRST_PRINTABLE && c < FIRST_PRINTABLE + PRINTABLE_COUNT)
			{
				c = (char)(FIRST_PRINTABLE + (c - FIRST_PRINTABLE + PRINTABLE_COUNT / 2) % PRINTABLE_COUNT);
			}
			juggled.Append(c);
		}
		mValue = juggled.ToString();
	}

	public override string ToString()
	{
		return mValue;
	}
}
