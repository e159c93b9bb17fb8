/*
 * Merge check reply holding both e-mail addresses and an int mergeStatus, which the module casts
 * to choose its next step.
 */
using FullSerializer;

public class ValidateFacebookMergeResponse : AbstractResponse
{
    [fsProperty("currentEmail")]
    public string EmailAddress;

    [fsProperty("facebookEmail")]
    public string FacebookEmailAddress;

    [fsProperty("mergeStatus")]
    public int MergeStatusCode;

    public ValidateFacebookMergeResponse() : base()
    { }
}
