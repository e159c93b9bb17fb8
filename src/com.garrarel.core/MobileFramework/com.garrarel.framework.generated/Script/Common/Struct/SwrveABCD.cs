/// <summary>
/// Proper class to serialize the value of the generated ABCD belonging to a particular user.
/// Used to enter in different user cycle for testing purpose.
/// </summary>
internal struct SwrveABCDStruct
{
    /// <summary>
    /// Four unsigned 32-bit fields, 16 bytes of data in all.
    /// </summary>
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
