/*
 * Shows the player's friends in a scroll list and passes the user's actions on to the model and
 * the controller. OnStart looks up the search input, links each sort button's GameObject to its
 * ArrowButton, starts loading the character texture and builds the HUD. The model calls
 * OnModelReady and OnModelUpdated, and both call DisplayFriends, which either refreshes the
 * existing entries in place or rebuilds the list. Sort clicks, search submissions and the clear
 * button change the model, which then raises an update. Each row receives a ScrollListItemData
 * that names this view as its handler, so a tap on a row comes back through SelectFriend.
 */
using Facebook.Unity;
using BelmeZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(FriendSelectionSlideInController))]
public class FriendSelectionSlideInView : SlideInContentView, IFriendSelectionListItemHandler
{
	public UITexture m_CharactersTexture;
	public RData m_CharactersRData;
	public LabelButton m_InviteFriendButton;
	public LabelButton m_FilterByNameButton;
	public LabelButton m_FilterByLevelButton;
	public LabelButton m_FilterByDateButton;
	public RData m_FriendDisplayRData;
	public UIScrollList m_FriendsScrollList;
	public UILabel m_SearchFieldLabel;
	public LabelButton m_ClearSearchFieldButton;

	private FriendSelectionSlideInModel mModel;
    private UIInput mSearchFieldInputComponent;
	/// <summary>
	/// Keyed by button GameObject because the click handlers only receive the GameObject, and they
	/// need its ArrowButton to show the new sort direction.
	/// </summary>
	private Dictionary<GameObject, ArrowButton> mGameObjectToArrowButtonMap;
	/// <summary>
	/// Holds one data object per player, so the same ScrollListItemData is reused on every refresh.
	/// In this class, entries are removed only in Destroy.
	/// </summary>
	private Dictionary<AbstractPlayer, ScrollListItemData> mCachedScrollListItemDataMap = new Dictionary<AbstractPlayer, ScrollListItemData>();

	protected override void Destroy()
	{
		m_CharactersTexture.mainTexture = null;
		mGameObjectToArrowButtonMap.Clear();
		mCachedScrollListItemDataMap.Clear();
	}

	protected override void OnStart()
	{
		mSearchFieldInputComponent = m_SearchFieldLabel.GetComponent<UIInput>();
        mSearchFieldInputComponent.defaultText = EFriendselectionStringId.GetString(EFriendselectionStringId.FRINEDSELECTION_TEXTFIELD_SEARCH);

		mGameObjectToArrowButtonMap = new Dictionary<GameObject, ArrowButton>();
		mGameObjectToArrowButtonMap.Add(m_FilterByNameButton.gameObject, m_FilterByNameButton.GetComponent<ArrowButton>());
		mGameObjectToArrowButtonMap.Add(m_FilterByLevelButton.gameObject, m_FilterByLevelButton.GetComponent<ArrowButton>());
		mGameObjectToArrowButtonMap.Add(m_FilterByDateButton.gameObject, m_FilterByDateButton.GetComponent<ArrowButton>());


		// The texture loads in a coroutine so OnStart can finish while the asset is still loading.
		StartCoroutine(LoadCharactersTextureCoroutine());

		// The invite button sends a Facebook app request through the controller, so it is hidden
		// for users who are not logged in with Facebook.
		if (!MonoSingleton<FacebookModule>.Instance.IsLoggedAsFacebookUser)
		{
			m_InviteFriendButton.gameObject.SetActive(false);
		}

		// The HUD's back action goes to the controller, which tweens the slide-in out.
		InstantiateDefaultHUD(TypedController.OnBackButtonClicked, EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_TITLE_FRIENDSELECTION));
    }

	private IEnumerator LoadCharactersTextureCoroutine()
	{
		// Switches the RData to the resolution definition in use before loading it. The RData is
		// disposed once the texture has been assigned.
		m_CharactersRData = NGUIRetinaManager.ConvertRDataToCurrenDef(m_CharactersRData);
		yield return m_CharactersRData.Load();
		m_CharactersTexture.mainTexture = m_CharactersRData.target as Texture;
		m_CharactersRData.Dispose();
	}

	/// <summary>
	/// Gives null if the attached controller is not a FriendSelectionSlideInController.
	/// </summary>
	private FriendSelectionSlideInController TypedController { get { return mController as FriendSelectionSlideInController; } }

	protected override void Localize()
	{
		m_FilterByNameButton.Label.text = EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_TAB_NAME);
		m_FilterByLevelButton.Label.text = EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_TAB_LEVEL);
		m_FilterByDateButton.Label.text = EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_TAB_LAST);
		m_InviteFriendButton.Label.text = EFriendselectionStringId.GetString(EFriendselectionStringId.FRIENDSELECTION_BUTTON_INVITEFRIENDS);
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
		mModel = aModel as FriendSelectionSlideInModel;
    }

	public override void OnModelReady(BaseModel aModel)
	{
		DisplayFriends();
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
		DisplayFriends();
	}

	/// <summary>
	/// Called by a list item through IFriendSelectionListItemHandler. The model stores the
	/// selection before the controller closes the slide-in, so SelectedFriend is already set when
	/// the slide-in closes.
	/// </summary>
	public void SelectFriend(AbstractPlayer aPlayer)
	{
		mModel.SelectFriend(aPlayer);
		TypedController.OnFriendSelected();
	}

	/// <summary>
	/// When the scroll list already exists and the filtered count has not changed, each row is
	/// updated in place. For example, switching 5 friends from ascending to descending refreshes
	/// rows 0 to 4 with the new order. If a search narrows the list from 5 to 2 friends, or the
	/// list is not initialized yet, the list is cleared and built again with 2 entries.
	/// </summary>
	private void DisplayFriends()
	{
		if (m_FriendsScrollList.IsInitialized && !mModel.IsScrollListCountChanged)
		{
			List<AbstractPlayer> aFriendList = mModel.FilteredFriendList;
			int aCount = aFriendList.Count;
			for (int aFriendIndex = 0; aFriendIndex < aCount; aFriendIndex++)
			{
				AbstractPlayer aPlayer = aFriendList[aFriendIndex];
				// The cache gives back the same data object for a player whose row has only moved.
				ScrollListItemData aScrollListItemData = GetCachedScrollListItemData(aPlayer);
				m_FriendsScrollList.RefreshEntry(aFriendIndex, aScrollListItemData);
			}
		}
		else
		{
			m_FriendsScrollList.Clear();
			List<DataModelScroll> aDataModelScrollList = new List<DataModelScroll>();
			List<AbstractPlayer> aFriendList = mModel.FilteredFriendList;
			int aCount = aFriendList.Count;
			for (int aFriendIndex = 0; aFriendIndex < aCount; aFriendIndex++)
			{
				AbstractPlayer aPlayer = aFriendList[aFriendIndex];
				ScrollListItemData aScrollListItemData = GetCachedScrollListItemData(aPlayer);
				aDataModelScrollList.Add(new DataModelScroll(m_FriendDisplayRData, aScrollListItemData));
			}
			m_FriendsScrollList.InitScrollList(0, aCount, aDataModelScrollList);
		}
	}

	/// <summary>
	/// Looks the player up in the cache first. If there is no entry, it creates one with this view
	/// as the handler and stores it.
	/// </summary>
	private ScrollListItemData GetCachedScrollListItemData(AbstractPlayer aPlayer)
	{
		if (mCachedScrollListItemDataMap.ContainsKey(aPlayer))
		{
			return mCachedScrollListItemDataMap[aPlayer];
		}

		ScrollListItemData aScrollListItemData = new ScrollListItemData(this, aPlayer);
		mCachedScrollListItemDataMap.Add(aPlayer, aScrollListItemData);
		return aScrollListItemData;
	}

	protected override void RegisterEvents()
	{
		UIEventListener.Get(m_InviteFriendButton.gameObject).onClick += OnInviteFriendButtonClicked;
		UIEventListener.Get(m_FilterByNameButton.gameObject).onClick += OnFilterByNameButtonClicked;
		UIEventListener.Get(m_FilterByLevelButton.gameObject).onClick += OnFilterByLevelButtonClicked;
		UIEventListener.Get(m_FilterByDateButton.gameObject).onClick += OnFilterByDateButtonClicked;
		UIEventListener.Get(m_ClearSearchFieldButton.gameObject).onClick += OnClearSearchFieldButtonClicked;

		// Filtering happens only when the search field is submitted, not on each keystroke.
		EventDelegate.Add(mSearchFieldInputComponent.onSubmit, OnSearchFieldSubmitted);
    }

	/// <summary>
	/// Removes exactly the handlers added in RegisterEvents, so none of them stay attached after
	/// the view unregisters.
	/// </summary>
	protected override void UnregisterEvents()
	{
		UIEventListener.Get(m_InviteFriendButton.gameObject).onClick -= OnInviteFriendButtonClicked;
		UIEventListener.Get(m_FilterByNameButton.gameObject).onClick -= OnFilterByNameButtonClicked;
		UIEventListener.Get(m_FilterByLevelButton.gameObject).onClick -= OnFilterByLevelButtonClicked;
		UIEventListener.Get(m_FilterByDateButton.gameObject).onClick -= OnFilterByDateButtonClicked;
		UIEventListener.Get(m_ClearSearchFieldButton.gameObject).onClick -= OnClearSearchFieldButtonClicked;

		EventDelegate.Remove(mSearchFieldInputComponent.onSubmit, OnSearchFieldSubmitted);
	}

	private void OnInviteFriendButtonClicked(GameObject aGameObject)
	{
		TypedController.OnInviteFriendButtonClicked();
	}

	private void OnFilterByNameButtonClicked(GameObject aGameObject)
	{
		mModel.SortFriendsByName();
		// The arrow is updated after the sort call because that call may flip the order or restore
		// the order remembered for this column.
		mGameObjectToArrowButtonMap[aGameObject].IsAscending = mModel.IsAscendingOrder;
	}

	private void OnFilterByLevelButtonClicked(GameObject aGameObject)
	{
		mModel.SortFriendsByLevel();
		mGameObjectToArrowButtonMap[aGameObject].IsAscending = mModel.IsAscendingOrder;
	}

	private void OnFilterByDateButtonClicked(GameObject aGameObject)
	{
		mModel.SortFriendsByDate();
		mGameObjectToArrowButtonMap[aGameObject].IsAscending = mModel.IsAscendingOrder;
	}

	private void OnClearSearchFieldButtonClicked(GameObject aGameObject)
    {
		// Clears the visible text and the model's filter together. If the filter is already empty,
		// the model does nothing.
		mSearchFieldInputComponent.value = string.Empty;
        mModel.FilterFriendsByString(string.Empty);
	}

	private void OnSearchFieldSubmitted()
	{
		mModel.FilterFriendsByString(mSearchFieldInputComponent.value);
	}

    /// <summary>
    /// Pairs a player with the handler that receives its selection. The view passes it to each list
    /// item as that item's data model.
    /// </summary>
    public class ScrollListItemData
	{
		public readonly IFriendSelectionListItemHandler Handler;
		public readonly AbstractPlayer Player;

		public ScrollListItemData(IFriendSelectionListItemHandler aHandler, AbstractPlayer aPlayer)
		{
			Handler = aHandler;
			Player = aPlayer;
		}
	}
}
