using System;

/// <summary>
/// NullModel. Null Object pattern.
/// </summary>
public class NullModel : BaseModel
{
    /// <summary>
    /// Destroy function.
    /// Overridden from BaseModel
    /// </summary>
    protected override void Destroy() {}
}
