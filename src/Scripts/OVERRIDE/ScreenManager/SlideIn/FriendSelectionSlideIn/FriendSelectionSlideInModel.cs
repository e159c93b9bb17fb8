/*
 * Holds the player's friends and builds the filtered, sorted list that the view shows. Initialize
 * turns FriendModule's id list into players, using FacebookModule for Facebook friends and
 * FriendModule for the others. It sorts by name, ascending, by default. Pressing the current sort
 * column again flips its order, while switching columns brings back the order last used for that
 * column. The sort and filter calls rebuild the list and raise a model update.
 * IsScrollListCountChanged tells the view whether it can refresh rows in place or has to rebuild
 * the list.
 */
using BelmeZa;
using System.Collections.Generic;

public class FriendSelectionSlideInModel : BaseModel
{
	private enum EFriendSortingType : byte
	{
		None = 0,
		ByName,
		ByLevel,
		ByDate,
	}

	private enum EFriendSortingOrder : byte
	{
		None = 0,
		Ascending,
		Descending,
	}
	
	/// <summary>
	/// The unchanged source list. mFilteredFriendList is rebuilt from it on every sort or filter
	/// change.
	/// </summary>
	private List<AbstractPlayer> mOriginalFriendList = new List<AbstractPlayer>();
	private List<AbstractPlayer> mFilteredFriendList = new List<AbstractPlayer>();
	private AbstractPlayer mSelectedFriend;

	private EFriendSortingType mFriendSortingType;
	private EFriendSortingOrder mFriendOrderType;
	/// <summary>
	/// Remembers the last order for each column. For example, Level starts Descending. Pressing
	/// Level twice stores Ascending, then after Name is pressed, pressing Level again brings back
	/// Ascending.
	/// </summary>
	private Dictionary<EFriendSortingType, EFriendSortingOrder> mSortingTypeToOrderMap;
	private string mActiveStringFilter;
	private bool mIsScrollListCountChanged;

	protected override void Destroy()
	{
		mOriginalFriendList.Clear();
		mFilteredFriendList.Clear();
		mSortingTypeToOrderMap.Clear();
	}

	public override void Initialize()
	{
		mFriendSortingType = EFriendSortingType.ByName;
		mFriendOrderType = EFriendSortingOrder.Ascending;
		mActiveStringFilter = string.Empty;

		mOriginalFriendList.Clear();
		List<string> aFriendIdList = MonoSingleton<FriendModule>.Instance.FriendIdList;
		int aCount = aFriendIdList.Count;
		for (int aFriendIndex = 0; aFriendIndex < aCount; aFriendIndex++)
		{
			AbstractPlayer aFriendPlayer = null;
			string aFriendId = aFriendIdList[aFriendIndex];
			if (MonoSingleton<FriendModule>.Instance.IsFacebookFriend(aFriendId))
			{
				aFriendPlayer = MonoSingleton<FacebookModule>.Instance.CacheFacebookPlayer(aFriendId, string.Empty, string.Empty);
			}
			else
			{
				aFriendPlayer = MonoSingleton<FriendModule>.Instance.GetRandomFriendById(aFriendId);
			}

			// Ids that resolve to no player are left out, so the list can hold fewer players than
			// there are ids.
			if (aFriendPlayer != null)
			{
				mOriginalFriendList.Add(aFriendPlayer);
			}
		}

		mSortingTypeToOrderMap = new Dictionary<EFriendSortingType, EFriendSortingOrder>();
		mSortingTypeToOrderMap.Add(EFriendSortingType.ByName, EFriendSortingOrder.Ascending);
		mSortingTypeToOrderMap.Add(EFriendSortingType.ByLevel, EFriendSortingOrder.Descending);
		// Level and date start out descending, which puts the highest level or the latest login
		// first.
		mSortingTypeToOrderMap.Add(EFriendSortingType.ByDate, EFriendSortingOrder.Descending);

		GenerateFilteredFriendsList();
	}

	public List<AbstractPlayer> FilteredFriendList { get { return mFilteredFriendList; } }
	public AbstractPlayer SelectedFriend { get { return mSelectedFriend; } }
	public bool IsAscendingOrder { get { return mFriendOrderType == EFriendSortingOrder.Ascending; } }
	public bool IsScrollListCountChanged { get { return mIsScrollListCountChanged; } }

	public void SelectFriend(AbstractPlayer aPlayer)
	{
		mSelectedFriend = aPlayer;
	}

	/// <summary>
	/// Pressing the active column flips its order and saves it. Pressing a different column
	/// switches to it with its remembered order. The same rule holds for level and date.
	/// </summary>
	public void SortFriendsByName()
	{
		if (mFriendSortingType == EFriendSortingType.ByName)
		{
			mFriendOrderType = mFriendOrderType == EFriendSortingOrder.Ascending ? EFriendSortingOrder.Descending : EFriendSortingOrder.Ascending;
			mSortingTypeToOrderMap[mFriendSortingType] = mFriendOrderType;
		}
		else
		{
			mFriendSortingType = EFriendSortingType.ByName;
			mFriendOrderType = mSortingTypeToOrderMap[mFriendSortingType];
		}

		GenerateFilteredFriendsList();
		RaiseModelUpdated();
	}

	public void SortFriendsByLevel()
	{
		if (mFriendSortingType == EFriendSortingType.ByLevel)
		{
			mFriendOrderType = mFriendOrderType == EFriendSortingOrder.Ascending ? EFriendSortingOrder.Descending : EFriendSortingOrder.Ascending;
			mSortingTypeToOrderMap[mFriendSortingType] = mFriendOrderType;
		}
		else
		{
			mFriendSortingType = EFriendSortingType.ByLevel;
			mFriendOrderType = mSortingTypeToOrderMap[mFriendSortingType];
		}

		GenerateFilteredFriendsList();
		RaiseModelUpdated();
	}

	public void SortFriendsByDate()
	{
		if (mFriendSortingType == EFriendSortingType.ByDate)
		{
			mFriendOrderType = mFriendOrderType == EFriendSortingOrder.Ascending ? EFriendSortingOrder.Descending : EFriendSortingOrder.Ascending;
			mSortingTypeToOrderMap[mFriendSortingType] = mFriendOrderType;
		}
		else
		{
			mFriendSortingType = EFriendSortingType.ByDate;
			mFriendOrderType = mSortingTypeToOrderMap[mFriendSortingType];
		}

		GenerateFilteredFriendsList();
		RaiseModelUpdated();
	}

	/// <summary>
	/// The filter is stored in lower case. Input that matches the current filter after
	/// lower-casing, such as "ANN" after "ann", does not rebuild or raise an update.
	/// </summary>
	public void FilterFriendsByString(string aString)
	{
		string aActiveStringFilter = aString.ToLower();
		if (aActiveStringFilter != mActiveStringFilter)
		{
			mActiveStringFilter = aActiveStringFilter;
			GenerateFilteredFriendsList();
			RaiseModelUpdated();
		}
	}

	/// <summary>
	/// Keeps the friends whose name contains the filter, ignoring case, then sorts them ascending
	/// by the active key and reverses the list for descending order. For example, filter "an" on
	/// [Anna, Bob, Dan] keeps [Anna, Dan]. With a previous count of 3 the count flag becomes true.
	/// </summary>
	private void GenerateFilteredFriendsList()
	{
		int aPreviousCount = mFilteredFriendList.Count;
		mFilteredFriendList.Clear();
		if (string.IsNullOrEmpty(mActiveStringFilter))
		{
			mFilteredFriendList.AddRange(mOriginalFriendList);
		}
		else
		{
			int aOriginalCount = mOriginalFriendList.Count;
			for (int aFriendIndex = 0; aFriendIndex < aOriginalCount; aFriendIndex++)
			{
				AbstractPlayer aFriendPlayer = mOriginalFriendList[aFriendIndex];
				if (aFriendPlayer.FullName.ToLower().Contains(mActiveStringFilter.ToLower()))
				{
					mFilteredFriendList.Add(aFriendPlayer);
				}
			}
		}

		// List.Sort is not stable, so friends with equal keys may change places between rebuilds.
		switch (mFriendSortingType)
		{
			case EFriendSortingType.ByName:
				mFilteredFriendList.Sort((x, y) => x.FullName.CompareTo(y.FullName));
				break;
			case EFriendSortingType.ByLevel:
				mFilteredFriendList.Sort((x, y) => x.Level.CompareTo(y.Level));
				break;
			case EFriendSortingType.ByDate:
				mFilteredFriendList.Sort((x, y) => x.LastAuthentication.CompareTo(y.LastAuthentication));
				break;
		}

		if (mFriendOrderType == EFriendSortingOrder.Descending)
		{
			// Descending order is the ascending sort reversed.
			mFilteredFriendList.Reverse();
		}

		// Compared with the count before this rebuild, not with what the scroll list currently
		// shows.
		mIsScrollListCountChanged = mFilteredFriendList.Count != aPreviousCount;
	}
}
