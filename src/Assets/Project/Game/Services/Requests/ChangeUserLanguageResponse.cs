/*
 * Reply to the language change; it adds no fields to AbstractResponse.
 */
using FullSerializer;

public class ChangeUserLanguageResponse : AbstractResponse
{
	public ChangeUserLanguageResponse() : base() {}
}
