public class NullResponse : AbstractResponse
{
}
