/*
 * Save outcome; values 0 to 4 match ELoadResult, and 5 to 8 add write, directory, missing save
 * function and storage failures.
 */
namespace BelmeZa
{
    public enum ESaveResult
    {
        Success = 0,

        CurrentUserNotSelected = 1,

        ReadWriteInstanceNull = 2,

        FileNotFound = 3,

        ReadFileError = 4,

        WriteFileError = 5,

        CreateDirectoryError = 6,

        SaveFunctionNull = 7,

        NotEnoughFreeStorageSpace = 8,
    }
}
