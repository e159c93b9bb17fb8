/*
 * Copies one deserialized JSON section into a map from string id to text and answers lookups
 * against it.
 */
using Facebook.MiniJSON;
using System.Collections.Generic;

public class LocalizationJsonSection
{
	private Dictionary<string, string> mStringIdToTextMap;

	public LocalizationJsonSection(Dictionary<string, System.Object> aContent)
	{
		mStringIdToTextMap = new Dictionary<string, string>();

    ParseContent(aContent);
	}

  public string GetString(string aStringGuid)
  {
    if (mStringIdToTextMap.ContainsKey(aStringGuid))
    {
      return mStringIdToTextMap[aStringGuid];
    }

    return aStringGuid; // Let's return the string Guid for easy verification.
  }

  private void ParseContent(Dictionary<string, System.Object> aContent)
	{
		foreach (var stringId in aContent.Keys)
		{
			// Each value is cast to string, so a nested object or a number in the section throws
			// InvalidCastException during construction.
			mStringIdToTextMap.Add(stringId, (string)aContent[stringId]);
		}
	}
}
