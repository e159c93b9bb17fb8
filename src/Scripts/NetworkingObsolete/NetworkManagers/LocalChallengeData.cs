/*
 * Keeps the locally saved challenge state: an unstarted random challenge, a list of unstarted
 * friend challenges matched by opponent id, one pending cancel-or-forfeit marker, one unsent and
 * one incomplete challenge, and counts of consumed power-ups. Public members change this state in
 * memory. SaveData writes it to the binary file named by GetFileName, and LoadData reads it back
 * in the same field order under version 1. ResetData puts every field into an empty state, reusing
 * objects that already exist and clearing them. The four helper classes below each serialize their
 * own fields in a fixed order and offer Clear to zero them.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Local challenge data.
/// </summary>
public class LocalChallengeData : AbstractLocalData
{
    #region Membas

    private const string SAVE_FILE_NAME = "Challenge";
    /// <summary>
    /// LoadData reads fields only for version 1 and reads nothing for any other version, so raising
    /// this needs a matching new case there.
    /// </summary>
    private const int SAVE_VERSION = 1; 
    private UnstartedChallenge mUnstartedRandomChallenge;
    private List<UnstartedChallenge> mUnstartedFriendChallengeList;
	/// <summary>
	/// One int encodes three states: -1 means nothing is pending (set by ResetData and
	/// ClearChallengeToCancel), 0 means a challenge to cancel, and a positive value is the id of a
	/// challenge to forfeit.
	/// </summary>
	private int mChallengeIdToCancel;
    private UnsentChallenge mUnsentChallenge;
    private IncompleteChallenge mIncompleteChallenge;
    private ConsumedPowerUps mConsumedPowerUps;

    #endregion

    #region Abstract Implementation

    /// <summary>
    /// (Required implementation of abstract method) Returns the name of the file to save the data in
    /// </summary>
    /// <returns><c>SAVE_FILE_NAME</c></returns>
    protected override string GetFileName()
    {
        return SAVE_FILE_NAME;
    }
    
    /// <summary>
    /// (Required implementation of abstract method) Returns the version data is saved,
    /// </summary>
    /// <returns><c>SAVE_VERSION</c></returns>
    protected override int GetSaveVersion()
    {
        return SAVE_VERSION;
    }

    #endregion

    #region Getters & Setters

    public bool IsUnstartedRandomChallenge
    {
        // A cleared challenge has Seed 0, so after Clear this reads false even though the object
        // is not null; a Seed of 42, for example, reads true.
        get { return (mUnstartedRandomChallenge != null) ? ( mUnstartedRandomChallenge.Seed > 0 ) : false; }
    }

    public UnstartedChallenge UnstartedRandomChallenge
    {
        get { return mUnstartedRandomChallenge; }
        set
        {
            mUnstartedRandomChallenge = value;
        }
    }

	public bool IsChallengeToCancel
	{
		// True only for the 0 marker set by SaveChallengeToCancel; the -1 "nothing pending" value
		// reads false both here and in IsChallengeToForfeit.
		get { return mChallengeIdToCancel == 0; }
	}

	public bool IsChallengeToForfeit
	{
		get { return mChallengeIdToCancel > 0; }
	}

    public int ChallengeToForfeitId
    {
        // Returns the raw marker, so it is a challenge id only when IsChallengeToForfeit is true;
        // otherwise it is 0 or -1.
        get { return mChallengeIdToCancel; }
    }

    public bool IsUnsentChallenge
    {
        // Same seed test as IsUnstartedRandomChallenge: a cleared UnsentChallenge reads false.
        get { return (mUnsentChallenge != null) ? ( mUnsentChallenge.Seed > 0 ) : false; }
    }

    public UnsentChallenge UnsentChallenge
    {
        get { return mUnsentChallenge; }
        set
        {
            mUnsentChallenge = value;
        }
    }

    public bool IsIncompleteChallenge
    {
        // Tests ChallengeId rather than a seed; Clear sets it to 0, which reads as no incomplete
        // challenge.
        get { return (mIncompleteChallenge != null) ? ( mIncompleteChallenge.ChallengeId > 0 ) : false; }
    }

    public IncompleteChallenge IncompleteChallenge
    {
        get { return mIncompleteChallenge; }
        set
        {
            mIncompleteChallenge = value;
        }
    }

    /// <summary>
    /// Read-only reference; callers change the counts on the returned object directly.
    /// </summary>
    public ConsumedPowerUps ConsumedPowerUps
    {
        get { return mConsumedPowerUps; }
    }

    /// <summary>
    /// Linear search that returns the first stored challenge whose OpponentId matches, or null when
    /// none does.
    /// </summary>
    public UnstartedChallenge GetUnstartedFriendChallenge(long aUserId)
    {
        int count = mUnstartedFriendChallengeList.Count;
        for (int i = 0; i < count; i++)
        {
            UnstartedChallenge unstartedChallenge = mUnstartedFriendChallengeList[i];
            if (unstartedChallenge.OpponentId == aUserId)
            {
                return unstartedChallenge;
            }
        }

        return null;
    }

    public void StoreUnstartedFriendChallenge(UnstartedChallenge aUnstartedChallenge)
    {
        // Adds without checking for an existing entry for the same opponent, so duplicates can be
        // stored and GetUnstartedFriendChallenge then finds only the first.
        mUnstartedFriendChallengeList.Add(aUnstartedChallenge);
    }

    public void ClearUnstartedChallenge(long aUserId)
    {
        // Friend challenges
        int count = mUnstartedFriendChallengeList.Count;
        // Removes only the first matching friend challenge; the break also stops the loop from
        // indexing the shortened list with the old count.
        for (int i = 0; i < count; i++)
        {
            UnstartedChallenge unstartedChallenge = mUnstartedFriendChallengeList[i];
            if (unstartedChallenge.OpponentId == aUserId)
            {
                mUnstartedFriendChallengeList.RemoveAt(i);
                break;
            }
        }

        // Random challenge
        if (mUnstartedRandomChallenge != null && mUnstartedRandomChallenge.OpponentId == aUserId)
        {
            // The random challenge is cleared in place rather than set to null, so SaveData still
            // writes it and IsUnstartedRandomChallenge reads false.
            mUnstartedRandomChallenge.Clear();
        }
    }

	public void SaveChallengeToCancel()
	{
		// 0 is the cancel marker described at mChallengeIdToCancel.
		mChallengeIdToCancel = 0;
	}

	public void SaveChallengeToForfeit(int aChallengeId)
	{
		// Stores the id itself; an id of 0 would read as a cancel and a negative one as nothing
		// pending.
		mChallengeIdToCancel = aChallengeId;
	}

	public void ClearChallengeToCancel()
	{
		// Back to -1, the same value ResetData uses for nothing pending.
		mChallengeIdToCancel = -1;
	}
    #endregion

    #region Misc. Methods

    public void ClearUnsentChallenge()
    {
        // Zeroes the fields in place; the object stays, and IsUnsentChallenge turns false through
        // its zero seed.
        mUnsentChallenge.Clear();
    }

    public void ClearIncompleteChallenge()
    {
        mIncompleteChallenge.Clear();
    }

    #endregion

    #region Abstract Implementation

    /// <summary>
    /// The read order must match SaveData exactly: random challenge, cancel marker, friend count
    /// followed by that many friend challenges, then unsent, incomplete and consumed power-ups. Any
    /// other version falls through the switch and leaves every field untouched.
    /// </summary>
    protected override void LoadData(BinaryReader aReader, int aVersion)
    {
        switch (aVersion)
        {
            case 1:
                OptimizedSerialization.OptzSerializerClass<UnstartedChallenge>.Read(aReader, out mUnstartedRandomChallenge);
                OptimizedSerialization.OptzSerializer<int>.Read(aReader, out mChallengeIdToCancel);
                
                int count;
                OptimizedSerialization.OptzSerializer<int>.Read(aReader, out count);
                for (int i = 0; i < count; i++)
                {
                    UnstartedChallenge unstartedFriendChallenge;
                    OptimizedSerialization.OptzSerializerClass<UnstartedChallenge>.Read(aReader, out unstartedFriendChallenge);
					// Appends to the existing list, so the list must already exist, as ResetData
					// creates it; with a count of 2, two challenges are appended after any already
					// there.
					mUnstartedFriendChallengeList.Add(unstartedFriendChallenge);
                }

                OptimizedSerialization.OptzSerializerClass<UnsentChallenge>.Read(aReader, out mUnsentChallenge);
                OptimizedSerialization.OptzSerializerClass<IncompleteChallenge>.Read(aReader, out mIncompleteChallenge);
                OptimizedSerialization.OptzSerializerClass<ConsumedPowerUps>.Read(aReader, out mConsumedPowerUps);
                break;
        }
    }

    protected override void SaveData(BinaryWriter aWriter)
    {
        // Writes in exactly the order LoadData reads; changing the layout needs the same change in
        // both and a new version case in LoadData.
        OptimizedSerialization.OptzSerializerClass<UnstartedChallenge>.Write(aWriter, mUnstartedRandomChallenge);
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, mChallengeIdToCancel);
 
        // The count goes before the items so LoadData knows how many to read back; an empty list
        // writes just 0.
        int count = mUnstartedFriendChallengeList.Count;
        OptimizedSerialization.OptzSerializer<int>.Write(aWriter, count);
        for (int i = 0; i < count; i++)
        {
            UnstartedChallenge friendChallenge = mUnstartedFriendChallengeList[i];
            OptimizedSerialization.OptzSerializerClass<UnstartedChallenge>.Write(aWriter, friendChallenge);
        }

        OptimizedSerialization.OptzSerializerClass<UnsentChallenge>.Write(aWriter, mUnsentChallenge);
        OptimizedSerialization.OptzSerializerClass<IncompleteChallenge>.Write(aWriter, mIncompleteChallenge);
        OptimizedSerialization.OptzSerializerClass<ConsumedPowerUps>.Write(aWriter, mConsumedPowerUps);
    }

    /// <summary>
    /// Reuses existing objects where present and clears them, so references handed out earlier stay
    /// the same objects; the friend list, by contrast, is replaced with a new one.
    /// </summary>
    protected override void ResetData()
    {
        if (mUnstartedRandomChallenge == null)
        {
            mUnstartedRandomChallenge = new UnstartedChallenge();
        }
        mUnstartedRandomChallenge.Clear();

        mUnstartedFriendChallengeList = new List<UnstartedChallenge>();
        // -1 marks no pending cancel or forfeit.
        mChallengeIdToCancel = -1;

        if (mUnsentChallenge == null)
        {
            mUnsentChallenge = new UnsentChallenge();
        }
        mUnsentChallenge.Clear();

        if (mIncompleteChallenge == null)
        {
            mIncompleteChallenge = new IncompleteChallenge();
        }
        mIncompleteChallenge.Clear();

        if (mConsumedPowerUps == null)
        {
            mConsumedPowerUps = new ConsumedPowerUps();
        }
        mConsumedPowerUps.Clear();
    }

    #endregion
}

/// <summary>
/// Support class for LocalChallengeData.
/// </summary>
public class ConsumedPowerUps : OptimizedSerialization.IOptzSerializable
{
    #region Fields

    /// <summary>
    /// Counts per power-up, turned into inventory items by ToInventoryItemList.
    /// </summary>
    public int SlingoVision;
    public int BlastTiles;
    public int PointMultiplier;
    public int InstantSlingo;

    #endregion

    #region Implement IOptzSerializable

    /// <summary>
    /// Version 1 for this class; ReadBinary ignores aVersion and reads the same four ints.
    /// </summary>
    int OptimizedSerialization.IOptzSerializable.CurVersion { get { return 1; } }

    /// <summary>
    /// Reads the four counts in declaration order, matching WriteBinary, and returns this same
    /// object.
    /// </summary>
    OptimizedSerialization.IOptzSerializable OptimizedSerialization.IOptzSerializable.ReadBinary(System.IO.BinaryReader aInput, int aVersion)
    {
        OptimizedSerialization.OptzSerializer<int>.Read(aInput, out SlingoVision);
        OptimizedSerialization.OptzSerializer<int>.Read(aInput, out BlastTiles);
        OptimizedSerialization.OptzSerializer<int>.Read(aInput, out PointMultiplier);
        OptimizedSerialization.OptzSerializer<int>.Read(aInput, out InstantSlingo);

        return this;
    }

    void OptimizedSerialization.IOptzSerializable.WriteBinary(System.IO.BinaryWriter aOutput)
    {
        OptimizedSerialization.OptzSerializer<int>.Write(aOutput, SlingoVision);
        OptimizedSerialization.OptzSerializer<int>.Write(aOutput, BlastTiles);
        OptimizedSerialization.OptzSerializer<int>.Write(aOutput, PointMultiplier);
        OptimizedSerialization.OptzSerializer<int>.Write(aOutput, InstantSlingo);
    }

    #endregion

    #region Misc. Methods

    public void Clear()
    {
        SlingoVision = 0;
        BlastTiles = 0;
        PointMultiplier = 0;
        InstantSlingo = 0;
    }

    /// <summary>
    /// Builds one InventoryItem for each power-up whose count is above zero; SlingoVision 2 with
    /// all others 0 gives a single SLINGO_VISION item of quantity 2, and all zeros gives an empty
    /// list. The field names differ from the templates: BlastTiles maps to CHERUBS_ARROWS and
    /// PointMultiplier to DEVILS_LUCK.
    /// </summary>
    public List<InventoryItem> ToInventoryItemList() {
        
        List<InventoryItem> itemList = new List<InventoryItem>();

        if (SlingoVision > 0) {
            InventoryItem item = new InventoryItem {
                ItemTemplateId = EItemTemplateId.SLINGO_VISION,
                Quantity = SlingoVision
            };
            itemList.Add(item);
        }

        if (BlastTiles > 0) {
            InventoryItem item = new InventoryItem {
                ItemTemplateId = EItemTemplateId.CHERUBS_ARROWS,
                Quantity = BlastTiles
            };
            itemList.Add(item);
        }

        if (PointMultiplier > 0) {
            InventoryItem item = new InventoryItem {
                ItemTemplateId = EItemTemplateId.DEVILS_LUCK,
                Quantity = PointMultiplier
            };
            itemList.Add(item);
        }

        if (InstantSlingo > 0) {
            InventoryItem item = new InventoryItem {
                ItemTemplateId = EItemTemplateId.INSTANT_SLINGO,
                Quantity = InstantSlingo
            };
            itemList.Add(item);
        }

        return itemList;
    }

    #endregion
}

/// <summary>
/// Support class for LocalChallengeData.
/// </summary>
public class IncompleteChallenge : OptimizedSerialization.IOptzSerializable
{
    #region Fields

    /// <summary>
    /// A ChallengeId above zero marks a challenge in progress, which is the test
    /// IsIncompleteChallenge makes.
    /// </summary>
    public int ChallengeId;
    public int Score;

    #endregion

    #region Implement IOptzSerializable

    int OptimizedSerialization.IOptzSerializable.CurVersion { get { return 1; } }

    /// <summary>
    /// Reads ChallengeId then Score, the same order WriteBinary uses.
    /// </summary>
    OptimizedSerialization.IOptzSerializable OptimizedSerialization.IOptzSerializable.ReadBinary(System.IO.BinaryReader aInput, int aVersion)
    {
        OptimizedSerialization.OptzSerializer<int>.Read(aInput, out ChallengeId);
        OptimizedSerialization.OptzSerializer<int>.Read(aInput, out Score);

        return this;
    }

    void OptimizedSerialization.IOptzSerializable.WriteBinary(System.IO.BinaryWriter aOutput)
    {
        OptimizedSerialization.OptzSerializer<int>.Write(aOutput, ChallengeId);
        OptimizedSerialization.OptzSerializer<int>.Write(aOutput, Score);
    }

    #endregion

    #region Misc. Methods

    public void Clear()
    {
        ChallengeId = 0;
        Score = 0;
    }

    #endregion
}

/// <summary>
/// Support class for LocalChallengeData.
/// </summary>
public class UnsentChallenge : OptimizedSerialization.IOptzSerializable
{
	#region Fields

	public long OpponentId;
	public int Seed;
	public int Score;
	public string FacebookId;

	#endregion

	#region Implement IOptzSerializable

	int OptimizedSerialization.IOptzSerializable.CurVersion { get { return 1; } }

	/// <summary>
	/// Reads opponent id, seed, score and FacebookId in the order WriteBinary writes them.
	/// </summary>
	OptimizedSerialization.IOptzSerializable OptimizedSerialization.IOptzSerializable.ReadBinary(System.IO.BinaryReader aInput, int aVersion)
	{
		OptimizedSerialization.OptzSerializer<long>.Read(aInput, out OpponentId);
		OptimizedSerialization.OptzSerializer<int>.Read(aInput, out Seed);
		OptimizedSerialization.OptzSerializer<int>.Read(aInput, out Score);
		OptimizedSerialization.OptzSerializer<string>.Read(aInput, out FacebookId);

		return this;
	}

	void OptimizedSerialization.IOptzSerializable.WriteBinary(System.IO.BinaryWriter aOutput)
	{
		OptimizedSerialization.OptzSerializer<long>.Write(aOutput, OpponentId);
		OptimizedSerialization.OptzSerializer<int>.Write(aOutput, Seed);
		OptimizedSerialization.OptzSerializer<int>.Write(aOutput, Score);
		OptimizedSerialization.OptzSerializer<string>.Write(aOutput, FacebookId);
	}

	#endregion

	#region Misc. Methods

	public void Clear()
	{
		OpponentId = 0;
		Seed = 0;
		Score = 0;
		// FacebookId is set to an empty string, not null.
		FacebookId = string.Empty;
	}

	#endregion
}

/// <summary>
/// Support class for LocalChallengeData.
/// </summary>
public class UnstartedChallenge : OptimizedSerialization.IOptzSerializable
{
	#region Fields

	/// <summary>
	/// OpponentId is the key used by GetUnstartedFriendChallenge and ClearUnstartedChallenge; a
	/// Seed above zero marks the challenge as present.
	/// </summary>
	public long OpponentId;
	public int Seed;

	#endregion

	#region Implement IOptzSerializable

	int OptimizedSerialization.IOptzSerializable.CurVersion { get { return 1; } }

	/// <summary>
	/// Reads OpponentId then Seed, matching WriteBinary.
	/// </summary>
	OptimizedSerialization.IOptzSerializable OptimizedSerialization.IOptzSerializable.ReadBinary(System.IO.BinaryReader aInput, int aVersion)
	{
		OptimizedSerialization.OptzSerializer<long>.Read(aInput, out OpponentId);
		OptimizedSerialization.OptzSerializer<int>.Read(aInput, out Seed);

		return this;
	}

	void OptimizedSerialization.IOptzSerializable.WriteBinary(System.IO.BinaryWriter aOutput)
	{
		OptimizedSerialization.OptzSerializer<long>.Write(aOutput, OpponentId);
		OptimizedSerialization.OptzSerializer<int>.Write(aOutput, Seed);
	}

	#endregion

	#region Misc. Methods

	/// <summary>
	/// Zeroing Seed is what makes IsUnstartedRandomChallenge read false.
	/// </summary>
	public void Clear()
	{
		OpponentId = 0;
		Seed = 0;
	}

	#endregion
}
