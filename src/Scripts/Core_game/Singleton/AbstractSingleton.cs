using System;

/// <summary>
/// Plain (non MonoBehaviour) singleton: the instance is created on first use, then Init() is called.
/// DestroyInstance() calls Destroy() and forgets the instance, so the next use creates a new one.
/// </summary>
public abstract class AbstractSingleton<T> where T : AbstractSingleton<T>
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (T)Activator.CreateInstance(typeof(T), true);
				mInstance.Init();
			}
			return mInstance;
		}
	}

	public static void DestroyInstance()
	{
		if (mInstance != null)
		{
			T lInstance = mInstance;
			mInstance = null;
			lInstance.Destroy();
		}
	}

	protected virtual void Init()
	{
	}

	protected virtual void Destroy()
	{
	}
}
