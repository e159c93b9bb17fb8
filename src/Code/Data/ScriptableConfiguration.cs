/*
 * Configuration assets that register themselves as a static singleton when Unity enables them;
 * Instance stays null until the asset loads.
 */
using UnityEngine;

public abstract class ScriptableConfiguration : ScriptableObject
{
    public abstract void Initialize();
}

public abstract class ScriptableConfiguration<T> : ScriptableConfiguration where T : ScriptableConfiguration<T>
{
    private static T mInstance;

    public static T Instance
    {
        get
        {
            return mInstance;
        }
    }

    private void OnEnable()
    {
        mInstance = this as T;
    }
}
