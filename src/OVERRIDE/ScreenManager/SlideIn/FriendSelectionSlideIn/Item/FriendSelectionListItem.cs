/*
 * Draws one pooled row of the friend list. When the item is taken from the pool, it reads the
 * handler and player from its ScrollListItemData, hooks the data-update and click events, and
 * fills in the profile icon, name and last-active text. When the scroll list pushes new data,
 * OnUpdate binds the new player without hooking events again. Returning the item to the pool
 * unhooks everything. A tap on the select button sends the bound player to the handler.
 */
using BelmeZa;
using UnityEngine;

public class FriendSelectionListItem : ScrollableRenderer
{
	/// <summary>
	/// Placeholder tokens in the localized last-active strings, replaced with the number of hours
	/// or days and an optional plural "s".
	/// </summary>
	private const string LAST_ACTIVE_HOURS_REPLACEMENT_STRING = "[hours]";
	private const string LAST_ACTIVE_DAYS_REPLACEMENT_STRING = "[days]";
	private const string LAST_ACTIVE_PLURAL_REPLACEMENT_STRING = "[s]";

	public OpponentProfileIcon m_ProfileIcon;
	public UILabel m_UsernameLabel;
	public UILabel m_LastActivityLabel;
	public UIButton m_SelectFriendButton;

	private IFriendSelectionListItemHandler mHandler;
	private AbstractPlayer mPlayer;

	protected override void OnDestroy()
    {
		UnregisterEvents();
		base.OnDestroy();
    }

	public override void OnUnPool(object a_DataModel)
	{
		base.OnUnPool(a_DataModel);

		// The data model is expected to be a ScrollListItemData, the type the view creates for
		// each row.
		FriendSelectionSlideInView.ScrollListItemData aScrollListItemData = a_DataModel as FriendSelectionSlideInView.ScrollListItemData;
		mHandler = aScrollListItemData.Handler;
		mPlayer = aScrollListItemData.Player;
		((SlingoUIButton)m_SelectFriendButton).SetCustomClickSoundId(ESoundId.ClickGo);

		// Events are hooked after the handler and player are set, so a click always has a player
		// to send.
		RegisterEvents();
		UpdateContent();
	}

	public override void OnPool()
	{
		base.OnPool();
		// Unhooks events so a pooled item no longer reacts to data updates or clicks.
		UnregisterEvents();
		m_ProfileIcon.UnregisterEventListeners();
	}

	/// <summary>
	/// Called through DataModelUpdate when the list gives an existing item new data. It binds the
	/// new player but keeps the existing event hooks.
	/// </summary>
	private void OnUpdate(object aDataModel)
	{
		FriendSelectionSlideInView.ScrollListItemData aScrollListItemData = aDataModel as FriendSelectionSlideInView.ScrollListItemData;
		mHandler = aScrollListItemData.Handler;
		mPlayer = aScrollListItemData.Player;
		UpdateContent();
	}

	private void UpdateContent()
	{
		m_ProfileIcon.SetData(mPlayer, mPlayer.Level, false);
		m_UsernameLabel.text = mPlayer.FullName;
		UpdateLastActiveLabel();
	}

	/// <summary>
	/// Worked cases: 30 minutes gives the under-an-hour text. 5 hours 20 minutes gives Days 0 and
	/// Hours 5, so "[hours]" becomes "5" and "[s]" becomes "s". Exactly 1 hour gives "1" with no
	/// "s". 3 days gives the days text with "3". 400 days gives an empty label. A negative
	/// difference also has TotalHours below 1, so it shows the under-an-hour text.
	/// </summary>
	private void UpdateLastActiveLabel()
	{
		string aActiveText;
		var aTimeDiff = MonoSingleton<TimeModule>.Instance.ServerTime - mPlayer.LastAuthentication;
		if (aTimeDiff.TotalHours < 1)
		{
			aActiveText = EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_LABEL_LASTPLAYEDUNDERHOUR);
		}
		else if (aTimeDiff.Days < 1)
		{
			int aActiveTime = aTimeDiff.Hours;
			aActiveText = EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_LABEL_LASTPLAYEDHOURS);
			aActiveText = aActiveText.Replace(LAST_ACTIVE_HOURS_REPLACEMENT_STRING, aActiveTime.ToString());
			aActiveText = aActiveText.Replace(LAST_ACTIVE_PLURAL_REPLACEMENT_STRING, aActiveTime > 1 ? "s" : string.Empty);
		}
		else if (aTimeDiff.Days < 365)
		{
			int aActiveTime = aTimeDiff.Days;
			aActiveText = EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_LABEL_LASTPLAYEDDAYS);
			aActiveText = aActiveText.Replace(LAST_ACTIVE_DAYS_REPLACEMENT_STRING, aActiveTime.ToString());
			aActiveText = aActiveText.Replace(LAST_ACTIVE_PLURAL_REPLACEMENT_STRING, aActiveTime > 1 ? "s" : string.Empty);
		}
		else
		{
			aActiveText = string.Empty;
		}

		m_LastActivityLabel.text = aActiveText;
	}

	private void RegisterEvents()
	{
		DataModelUpdate += OnUpdate;
		UIEventListener.Get(m_SelectFriendButton.gameObject).onClick += OnSelectFriendButtonClicked;
	}

	private void UnregisterEvents()
	{
		DataModelUpdate -= OnUpdate;
		UIEventListener.Get(m_SelectFriendButton.gameObject).onClick -= OnSelectFriendButtonClicked;
	}

	private void OnSelectFriendButtonClicked(GameObject aGameObject)
	{
		mHandler.SelectFriend(mPlayer);
	}
}
