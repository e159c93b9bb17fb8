/*
 * Facebook permission names that are passed to the SDK when read permissions are requested.
 */
using UnityEngine;

public static class EFacebookPermission
{
    public static readonly string USER_FRIENDS          = "user_friends";
    public static readonly string EMAIL                 = "email";
}
