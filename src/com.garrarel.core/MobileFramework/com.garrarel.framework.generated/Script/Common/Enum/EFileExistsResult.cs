/*
 * Outcome of a file-exists check; 0 means the file exists, and the other values are failures.
 */
namespace BelmeZa
{
    public enum EFileExistsResult
    {
        FileExists = 0,

        CurrentUserNotSelected = 1,

        FileNotFound = 2,

        ReadWriteInstanceNull = 3,
    }
}
