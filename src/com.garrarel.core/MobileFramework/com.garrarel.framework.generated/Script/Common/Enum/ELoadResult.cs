/*
 * Load outcome; ReadWriteInstanceNull and FileNotFound have their values swapped compared with
 * EFileExistsResult.
 */
namespace BelmeZa
{
    public enum ELoadResult
    {
        Success = 0,

        CurrentUserNotSelected = 1,

        ReadWriteInstanceNull = 2,

        FileNotFound = 3,

        ReadFileError = 4,
    }
}
