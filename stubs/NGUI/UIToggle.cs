// Stand-in for NGUI's UIToggle: a checkbox (or one of a group of options) switched by a click.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static List<UIToggle> list = new List<UIToggle>();
	static public UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[System.NonSerialized] bool mIsActive = true;
	[System.NonSerialized] bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value);
		}
	}

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;

		// Turning one option of a group on turns the others off.
		if (group != 0 && state)
		{
			for (int i = 0, imax = list.Count; i < imax; )
			{
				UIToggle cb = list[i];
				if (cb != this && cb.group == group) cb.Set(false);
				if (list.Count != imax)
				{
					imax = list.Count;
					i = 0;
				}
				else ++i;
			}
		}

		mIsActive = state;
		// The active sprite shows or hides at once here; NGUI fades it with a short alpha tween
		// unless the change is instant or the toggle is inactive.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

		if (current == null)
		{
			UIToggle tog = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = tog;
		}
	}

	internal override string DescribeForScreen() { return value ? "[x]" : "[ ]"; }
}
