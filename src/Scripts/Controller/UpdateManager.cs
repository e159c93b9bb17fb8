using System.Collections.Generic;

using BelmeZa;

/// <summary>
/// Calls OnUpdate() on every registered IUpdatable, once a frame, in the order they registered.
/// </summary>
public class UpdateManager : MonoSingleton<UpdateManager>
{
	private readonly List<IUpdatable> mUpdatables = new List<IUpdatable>();

	#region Memory management

	protected override void OnDestroy()
	{
		mUpdatables.Clear();

		base.OnDestroy();
	}

	#endregion

	public void Register(IUpdatable aUpdatable)
	{
		if (aUpdatable != null && !mUpdatables.Contains(aUpdatable))
		{
			mUpdatables.Add(aUpdatable);
		}
	}

	public void Unregister(IUpdatable aUpdatable)
	{
		mUpdatables.Remove(aUpdatable);
	}

	private void Update()
	{
		// A copy: an updatable may register or unregister during its update.
		IUpdatable[] lUpdatables = mUpdatables.ToArray();
		for (int i = 0; i < lUpdatables.Length; i++)
		{
			if (mUpdatables.Contains(lUpdatables[i]))
			{
				lUpdatables[i].OnUpdate();
			}
		}
	}
}
