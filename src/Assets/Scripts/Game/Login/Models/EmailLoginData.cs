/// <summary>
/// Immutable email credentials; the password may be left null.
/// </summary>
public class EmailLoginData : AbstractLoginData {
    public readonly string Email;
    public readonly string Password;

    public EmailLoginData(string aEmail, string aPassword = null) {
        Email = aEmail;
        Password = aPassword;
    }
}
