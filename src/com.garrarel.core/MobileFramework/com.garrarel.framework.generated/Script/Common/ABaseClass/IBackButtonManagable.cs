/// <summary>
/// Lets an object run its own response to a back-button press.
/// </summary>
public interface IBackButtonManagable
{
    void ExecuteBackButton();
}
