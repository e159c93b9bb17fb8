/*
 * A deserialized permissions list whose checks answer whether permissions are granted; a name that
 * is absent from the list counts as not granted.
 */
using FullSerializer;

using System.Collections.Generic;

public class FacebookPermissionResponse
{
    [fsProperty("data")]
    public List<FacebookPermission> PermissionList;

    /// <summary>
    /// All-of check: an empty array returns true, and the first name that is not granted returns
    /// false.
    /// </summary>
    public bool IsPermissionGranted(string[] aPermissionList)
    {
        for(int i=0, iMax=aPermissionList.Length; i<iMax; i++)
        {
            if(!IsPermissionGranted(aPermissionList[i]))
            {
                return false;
            }
        }

        return true;
    }

    public bool IsPermissionGranted(string aPermission)
    {
        for(int i=0, iMax=PermissionList.Count; i<iMax; i++)
        {
            FacebookPermission permission = PermissionList[i];
            if(permission.Permission == aPermission)
            {
                return permission.IsGranted;
            }
        }

        return false;
    }
}
