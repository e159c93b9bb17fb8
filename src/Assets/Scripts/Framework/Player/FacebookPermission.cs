/*
 * One entry of a permissions response; it counts as granted only when its status is exactly
 * "granted".
 */
using FullSerializer;


public class FacebookPermission
{
    private const string  STATUS_GRANTED = "granted";

    [fsProperty("permission")]
    public string Permission;

    [fsProperty("status")]
    public string Status;

    public bool IsGranted
    {
        get{ return Status == STATUS_GRANTED; }
    }
}
