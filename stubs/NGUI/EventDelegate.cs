// Stand-in for NGUI's EventDelegate: a callback kept in a list (a method given in code, or a target and method name set in a prefab).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;

	public bool oneShot = false;

	public delegate void Callback();
	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }

	public bool isValid
	{
		get
		{
			return (mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName));
		}
	}

	void Set(Callback call)
	{
		mCachedCallback = call;
		if (call != null && call.Target is MonoBehaviour)
		{
			mTarget = (MonoBehaviour)call.Target;
			mMethodName = call.Method.Name;
		}
		else
		{
			mTarget = null;
			mMethodName = null;
		}
	}

	bool Matches(Callback call)
	{
		if (call == null) return false;
		if (mCachedCallback != null) return mCachedCallback == call;
		return ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
	}

	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
		{
			// A delegate set in a prefab: the named method of the target, without parameters.
			for (Type t = mTarget.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				// Only a method without parameters is found here; NGUI's EventDelegate can also
				// call a prefab-set method with parameters, filled from its Parameter list.
				MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				try { m.Invoke(mTarget, null); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				return true;
			}
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
		}
		return false;
	}

	static public void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	static public bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.isValid) return true;
			}
		}
		return false;
	}

	static public EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	static public EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list != null)
		{
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.Matches(callback)) return del;
			}
			EventDelegate ed = new EventDelegate(callback);
			ed.oneShot = oneShot;
			list.Add(ed);
			return ed;
		}
		Debug.LogWarning("Attempting to add a callback to a list that's null");
		return null;
	}

	static public bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list != null)
		{
			for (int i = 0, imax = list.Count; i < imax; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.Matches(callback))
				{
					list.RemoveAt(i);
					return true;
				}
			}
		}
		return false;
	}

	static public bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list != null) return list.Remove(ev);
		return false;
	}
}
