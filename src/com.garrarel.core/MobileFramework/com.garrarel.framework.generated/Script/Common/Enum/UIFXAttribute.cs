using System;

/// <summary>
/// Where to find the prefab of an EUIFX and how many to pool.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UIFXAttribute : Attribute
{
    private string mPath;
    private string mName;
    private int mQuantityToPool;

    public UIFXAttribute(string aPath, string aName, int aQuantityToPool)
    {
        mPath = aPath;
        mName = aName;
        mQuantityToPool = aQuantityToPool;
    }

    public string Path
    {
        get { return mPath; }
    }

    public string Name
    {
        get { return mName; }
    }

    public int QuantityToPool
    {
        get { return mQuantityToPool; }
    }
}
