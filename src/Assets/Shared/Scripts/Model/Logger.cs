using UnityEngine;

/// <summary>
/// The game's categorised log: writes to the Unity console the messages whose level the category lets through.
/// </summary>
public static class Logger
{
	public static void Log(ELogCategory aCategory, string aMessage)
	{
		Log(aCategory, aMessage, ELogLevel.Info, false);
	}

	public static void Log(ELogCategory aCategory, string aMessage, ELogLevel aLevel)
	{
		Log(aCategory, aMessage, aLevel, false);
	}

	/// <summary>
	/// Writes the message. aForce writes it even when the category does not let the level through.
	/// </summary>
	public static void Log(ELogCategory aCategory, string aMessage, ELogLevel aLevel, bool aForce)
	{
		if (!aForce && (aCategory.Levels & aLevel) == 0)
		{
			return;
		}

		string lMessage = "[" + aCategory.Name + "] " + aMessage;
		if ((aLevel & ELogLevel.Error) != 0)
		{
			Debug.LogError(lMessage);
		}
		else if ((aLevel & ELogLevel.Warning) != 0)
		{
			Debug.LogWarning(lMessage);
		}
		else
		{
			Debug.Log(lMessage);
		}
	}
}
