/// <summary>
/// Empty base type that login data payloads derive from.
/// </summary>
public class AbstractLoginData {
}
