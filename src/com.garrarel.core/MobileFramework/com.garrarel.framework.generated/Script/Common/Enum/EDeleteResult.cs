/*
 * Outcome of a delete: Success at 0, or one of three failure causes.
 */
namespace BelmeZa
{
    public enum EDeleteResult
    {
        Success = 0,
        
        CurrentUserNotSelected = 1,
        
        FileNotFound = 2,
        
        ReadWriteInstanceNull = 3,
    }
}
