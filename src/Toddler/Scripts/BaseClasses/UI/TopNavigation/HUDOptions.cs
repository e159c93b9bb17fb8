/*
 * Holds the options for the top navigation bar: the title, which contextual button to show, and
 * what that button does when clicked. The controller reads these values when it attaches the bar.
 */
using UnityEngine;
using System;

public class HUDOptions
{
	// Title
	private string mTitle;

	public string Title 
	{
		get{ return mTitle; }
		set{ mTitle = value; }
	}

	// Contextual button
	public enum EContextualButtonType : byte
	{
		None,
		BackButton,
		PauseButton,
		DrawerButton
	}
	
	private EContextualButtonType mContextualButtonType;
	public EContextualButtonType ContextualButtonType
	{
		get{ return mContextualButtonType; }
		set{ mContextualButtonType = value; }
	}

	private Action mContextualButtonCallback;

	public Action ContextualButtonCallback 
	{
		get{ return mContextualButtonCallback; }
		set{ mContextualButtonCallback = value; }
	}

	// Constructor
	public HUDOptions(	Action aContextualButtonCallback,
	                  	string aTitle = "",
						EContextualButtonType aContextualButtonType = EContextualButtonType.BackButton)
	{
		// By default there is no title, which makes the bar show currency, and the button is a
		// back button.
		mContextualButtonCallback = aContextualButtonCallback;
		mTitle = aTitle;
		mContextualButtonType = aContextualButtonType;
	}
}
