// Stand-in for NGUI's UIButton: runs its onClick delegates on click and swaps the target sprite per state.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	static public UIButton current;

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Stands for the button's collider being enabled where the button has none (NGUI turns the collider off to disable a button).
	[SerializeField] bool mColliderEnabled = true;

	[System.NonSerialized] UISprite mSprite;
	[System.NonSerialized] string mNormalSprite;

	public override bool isEnabled
	{
		// Only a 3D Collider is checked here, while NGUI's button also counts an enabled
		// Collider2D.
		get { Collider col = GetComponent<Collider>(); return enabled && (col != null ? col.enabled : mColliderEnabled); }
		set
		{
			if (isEnabled == value) return;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else mColliderEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			if (mSprite != null && !string.IsNullOrEmpty(mNormalSprite) && mNormalSprite == mSprite.spriteName)
			{
				mNormalSprite = value;
				SetSprite(value);
			}
			else
			{
				mNormalSprite = value;
				if (mState == State.Normal) SetSprite(value);
			}
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
	}

	protected override void OnEnable()
	{
		if (isEnabled)
		{
			if (mInitDone) SetState(State.Normal, true);
			else base.OnEnable();
		}
		else SetState(State.Disabled, true);
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		switch (state)
		{
			case State.Normal: SetSprite(mNormalSprite); break;
			case State.Hover: SetSprite(string.IsNullOrEmpty(hoverSprite) ? mNormalSprite : hoverSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
		}
	}

	protected void SetSprite(string sp)
	{
		if (mSprite != null && !string.IsNullOrEmpty(sp) && mSprite.spriteName != sp)
			mSprite.spriteName = sp;
	}

	internal override string DescribeForScreen() { return isEnabled ? "[button]" : "[button disabled]"; }
}
