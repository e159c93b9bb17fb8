/*
 * Controls the top navigation bar. When the bar is attached to a widget with a set of options, it
 * shows either the currency or the title, sets up the contextual button and stores that button's
 * callback. It also passes ringo update suppression on to the view and opens the currency shop
 * from the shop button.
 */
using System;
using UnityEngine;
using BelmeZa;

public class TopNavigationController : BaseStandaloneController
{
	// Properties
	private TopNavigationView TypedView { get{ return mView as TopNavigationView; } }

	// Public methods
	public TopNavigationController(){}

	protected override void Destroy(){}

	// Private members
	private Action mCallback;

	// Public methods
	public void AttachToWidget(UIWidget aTargetWidget, HUDOptions aOption)
	{
		// A null or empty title shows the currency display instead of a title.
		if(string.IsNullOrEmpty(aOption.Title))
			TypedView.DisplayCurrency();
		else
			TypedView.DisplayTitle(aOption.Title);

		// Replaces any callback set by an earlier attach.
		mCallback = aOption.ContextualButtonCallback;

		DisplayContextualButton(aOption.ContextualButtonType);
		TypedView.AdaptToWidget(aTargetWidget);
	}

	public void DisplayContextualButton(HUDOptions.EContextualButtonType aType)
	{
		TypedView.DisplayContextualButton(aType);
	}

	public void SuppressRingoUpdates()
	{
		TypedView.SuppressRingoUpdates();
	}

	public void UnsuppressRingoUpdates(bool tween=true)
	{
		TypedView.UnsuppressRingoUpdates(tween);
	}

	public void OnContextualButtonClicked(GameObject aGameObject)
	{
		// A click with no callback set does nothing.
		if(mCallback != null)
			mCallback();
	}

	public void OnShopButtonClicked(GameObject aGameObject)
	{
		ShopCurrencyUtil.OpenCurrencyShop(OnShopScreenClosed);
	}
	
	private void OnShopScreenClosed (EPopupResult aResult)
	{
		// Closing the shop, whatever the result, unblocks the tutorial.
		FtueModule.Instance.BlockTutorial = false;
	}
}
