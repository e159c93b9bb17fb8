using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.slingo.templates;
using com.garrarel.snowstorm.template;
using allalor.common.patterns;
using MAudioManager = BelmeZa.MonoSingleton<BelmeZa.AudioManager>;

// main model for the grid
public class GridModel : BaseModel
{
    #region PUBLIC EVENT

    // called when glow need to be updated
    public event Action<List<GameData.Pos>> OnCaseGlowUpdate;

    // called when a new blast tile is set on the grid
    public event Action<List<GameData.BlastTile>, bool> OnNewBlastTile;

    // called when a slingo is dectected
    public event Action<int, List<GameData.Pos>[], bool> OnSlingoDectected;

    // called when a case property need to be updated
    public event Action<int, int, GridCaseProperty> OnCasePropertyUpdate;

    // called when a case status need to be updated
    public event Action<int, int, EGridCaseStatus, EGridCaseStatus, bool> OnCaseUpdate;

    // called when grid collapse
    public event Action<List<GameData.Pos>, List<List<GridCase>>, List<GameData.Pos>> OnGridCollapse;

    // called when a blast slingo is dectected
    public event Action<int, List<GameData.BlastSlingo>> OnBlastDectected;

    #endregion

    #region PRIVATE FIELDS

    // matrix manages random numbers
    private IGridMatrix mMatrix;

    // grid containing all cases
    private GridCase[] mGrid;

    // grid containing all cases properties
    private GridCaseProperty[] mGridProperty;

    // list of the positions of daubed number
    private List<GameData.Pos> mDaubedPosition;

    /// <summary>
    /// Positions queued by ForceSlingoAt; ProcessSlingo uses them, in the order queued, as the
    /// pivot cells of its first rounds and flags those rounds as player actions.
    /// </summary>
    private List<GameData.Pos> mForcedSlingoPosition;

    // list of the positions of cells which will be removed
    private List<GameData.Pos> mPendingCollapse;

    // list of blast tiles which will be added
    private List<GameData.BlastTile> mPendingBlast;

    // list of blast tiles which will be ignored
    private List<GameData.BlastTile> mBlockedBlast;

    // grid difficulty tierConfiguration
    private TierCellConfig mTierConfig;

    // number of slingo made by the player
    private int mTierProgress;

    // the reel controller
    private ReelController mReelController;

    #endregion

    #region PUBLIC METHODS

    // initiliaze the model
    override public void Initialize()
    {
        // initialize lists
        mDaubedPosition = new List<GameData.Pos>();
        mForcedSlingoPosition = new List<GameData.Pos>();
        mPendingCollapse = new List<GameData.Pos>();
        mPendingBlast = new List<GameData.BlastTile>();
        mBlockedBlast = new List<GameData.BlastTile>();

        // initiliaze the grid matrix
        mMatrix = new GridMatrix();

        // initialize the grid difficulty
        mTierConfig = Singleton<TemplateManager>.Instance.GetFirstTemplate<TierCellConfig>();
        mTierProgress = 0;

        int aTotalElement = 25;
        mGrid = new GridCase[aTotalElement];
        mGridProperty = new GridCaseProperty[aTotalElement];

        // generate grid and grid case properties
        GridCase aGridCase;
        GridCaseProperty aGridCaseProperty;
        for (int i = 0; i < aTotalElement; ++i)
        {
            // generate case data
            aGridCase = new GridCase();
            // GetNewValueAtIndex compares against mReelController, so SetReelController has to be
            // called before Initialize or this line dereferences a null controller.
            aGridCase.Value = GetNewValueAtIndex(i);
            aGridCase.Status = EGridCaseStatus.Clear;
            // mTierProgress was just reset to 0, so every starting cell receives the tier reached
            // with zero slingos.
            aGridCase.Tier = GetActualCellsTier();
            aGridCase.ResetGlow();

            // generate case property
            aGridCaseProperty = new GridCaseProperty();
            aGridCaseProperty.IsVoidCell = false;
            aGridCaseProperty.IsPattern = false;
            aGridCaseProperty.ResetBlast();

            // set data
            mGrid[i] = aGridCase;
            mGridProperty[i] = aGridCaseProperty;
        }
    }

    // destroy the model
    override protected void Destroy()
    {
        mTierConfig = null;

        // The matrix is told to Destroy itself before the reference is dropped.
        mMatrix.Destroy();
        mMatrix = null;

        mGridProperty = null;
        mGrid = null;
        mReelController = null;
    }

    // set a specific reel controller for this model
    public void SetReelController(ReelController aReelController)
    {
        // Must be set before Initialize, which draws the first cell values through
        // GetNewValueAtIndex and checks them against this controller's reel values.
        mReelController = aReelController;
    }

    // get the grid case at the specified column and line
    public GridCase GetGridCaseAt(int aColumn, int aLine)
    {
        // Both coordinates must be in 0-4; GetIndex only combines them, so other values land on a
        // different cell or outside the array.
        int aIndex = GetIndex(aColumn, aLine);
        return mGrid[aIndex];
    }

    // get the case property at the specified column and line
    public GridCaseProperty GetGridPropertyAt(int aColumn, int aLine)
    {
        int aIndex = GetIndex(aColumn, aLine);
        return mGridProperty[aIndex];
    }

    #region SLINGO METHODS

    // create a Slingo line check if it's complete
    private GameData.Slingo GetLineDaub(int aLine)
    {
        // For line aLine the cells sit at indexes aLine, aLine+5, ..., aLine+20, that is
        // GetIndex(i, aLine) for columns 0 to 4.
        GameData.Slingo lSlingo = new GameData.Slingo(EBlastTile.Horizontal);
        GridCase lCase;
        GridCaseProperty lProperty;
        for (int i = 0; i < 5; ++i)
        {
            lCase = mGrid[aLine + (i * 5)];
            lProperty = mGridProperty[aLine + (i * 5)];
            // One cell that is not daubed, or that is void even if marked daubed, rules out the
            // whole line; null means no slingo here.
            if (lCase.Status != EGridCaseStatus.Daubed || lProperty.IsVoidCell)
            {
                return null;
            }

            // Positions are stored in column order 0 to 4, which SetSlingoStepOrder relies on when
            // it walks outward from an index in this list.
            lSlingo.Value.Add(new GameData.Pos(i, aLine));
        }
        return lSlingo;
    }

    // create a Slingo column check if it's complete
    private GameData.Slingo GetColumnDaub(int aColumn)
    {
        // A column is five consecutive indexes starting at aColumn * 5; for column 3 that is
        // indexes 15 to 19.
        int lIndex = aColumn * 5;
        GameData.Slingo lSlingo = new GameData.Slingo(EBlastTile.Vertical);
        GridCase lCase;
        GridCaseProperty lProperty;
        for (int i = 0; i < 5; ++i)
        {
            lCase = mGrid[lIndex + i];
            lProperty = mGridProperty[lIndex + i];
            if (lCase.Status != EGridCaseStatus.Daubed || lProperty.IsVoidCell)
            {
                return null;
            }

            lSlingo.Value.Add(new GameData.Pos(aColumn, i));
        }
        return lSlingo;
    }

    /// <summary>
    /// Checks the diagonal from (0,0) to (4,4), the cells whose column equals their line, using the
    /// same daub and void rule as lines and columns.
    /// </summary>
    private GameData.Slingo GetLeftDiagonaleDaub()
    {
        GameData.Slingo lSlingo = new GameData.Slingo(EBlastTile.Left);
        GridCase lCase;
        GridCaseProperty lProperty;
        for (int i = 0; i < 5; ++i)
        {
            lCase = mGrid[GetIndex(i, i)];
            lProperty = mGridProperty[GetIndex(i, i)];
            if (lCase.Status != EGridCaseStatus.Daubed || lProperty.IsVoidCell)
            {
                return null;
            }

            lSlingo.Value.Add(new GameData.Pos(i, i));
        }
        return lSlingo;
    }

    /// <summary>
    /// Checks the other diagonal, where line is 4 minus column: (0,4), (1,3), (2,2), (3,1), (4,0).
    /// </summary>
    private GameData.Slingo GetRightDiagonaleDaub()
    {
        GameData.Slingo lSlingo = new GameData.Slingo(EBlastTile.Right);
        GridCase lCase;
        GridCaseProperty lProperty;
        for (int i = 0; i < 5; ++i)
        {
            lCase = mGrid[GetIndex(i, 5 - (i + 1))];
            lProperty = mGridProperty[GetIndex(i, 5 - (i + 1))];
            if (lCase.Status != EGridCaseStatus.Daubed || lProperty.IsVoidCell)
            {
                return null;
            }

            lSlingo.Value.Add(new GameData.Pos(i, 5 - (i + 1)));
        }
        return lSlingo;
    }

    #endregion

    #region SET/GET GRID METHODS

    /// <summary>
    /// Column-major layout: GetIndex(2, 3) is 13. The inverse used elsewhere is column = index / 5
    /// and line = index % 5.
    /// </summary>
    private int GetIndex(int aColumn, int aLine)
    {
        return (aColumn * 5) + aLine;
    }

    private int GetIndex(GameData.Pos aPosition)
    {
        return (aPosition.column * 5) + aPosition.line;
    }

    // set the case as daubed, change its status and check for slingo if player daubed it
    public void DaubCaseAt(int aColumn, int aLine, bool aIsPlayerAction)
    {
        int lIndex = GetIndex(aColumn, aLine);
        // Daubing a cell that is already daubed, or any void cell, does nothing and raises no
        // event.
        if (mGrid[lIndex].Status == EGridCaseStatus.Daubed)
        {
            return;
        }

        if (mGridProperty[lIndex].IsVoidCell)
        {
            return;
        }

        EGridCaseStatus lOldStatus = mGrid[lIndex].Status;
        // A clear cell becomes daubed, scores a daub plus a tier bonus for the cell's tier, and is
        // queued for the next ProcessSlingo. A blocked cell only loses its blocker and returns to
        // clear, so it needs a second daub to count.
        if (mGrid[lIndex].Status == EGridCaseStatus.Clear)
        {
            AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.Daub);
            AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.TierBonus, mGrid[lIndex].Tier);

            mGrid[lIndex].Status = EGridCaseStatus.Daubed;
            mDaubedPosition.Add(new GameData.Pos(aColumn, aLine));
        }
        else if (mGrid[lIndex].Status == EGridCaseStatus.Blocked)
        {
            AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.BlockerBreak);
            MAudioManager.Instance.PlaySound(ESoundId.VoidBlockerDestroyed);

            mGrid[lIndex].Status = EGridCaseStatus.Clear;
        }

        // The event carries both the previous and the new status so listeners can tell a daub from
        // a blocker break.
        if (OnCaseUpdate != null)
        {
            OnCaseUpdate(aColumn, aLine, lOldStatus, mGrid[lIndex].Status, aIsPlayerAction);
        }
    }

    // daub the pattern of blocker
    public void PatternDaubAt(int aColumn, int aLine)
    {
        // Only clears the pattern flag and leaves the cell status untouched; cells without a
        // pattern are ignored with no score or sound. CollapseGrid also calls this when a daubed
        // cell falls onto a pattern cell.
        int lIndex = GetIndex(aColumn, aLine);
        if (!mGridProperty[lIndex].IsPattern)
        {
            return;
        }

        AbstractSingleton<GameScoreController>.Instance.ProcessScoreAction(EScoreAction.BlockerBreak);
        MAudioManager.Instance.PlaySound(ESoundId.VoidBlockerDestroyed);

        mGridProperty[lIndex].IsPattern = false;
        if (OnCasePropertyUpdate != null)
        {
            OnCasePropertyUpdate(aColumn, aLine, mGridProperty[lIndex].Clone());
        }
    }

    // modify the glow at the specified position, set or remove it depending of the glow type and bool
    public void SetGlowAt(EGlowType aGlowType, List<GameData.Pos> aGlowList, bool aAddGlow)
    {
        int lIndex;
        for (int i = 0; i < aGlowList.Count; ++i)
        {
            lIndex = GetIndex(aGlowList[i]);

            // Void cells keep their glow unchanged, yet the event below still receives the whole
            // input list, void positions included.
            if (!mGridProperty[lIndex].IsVoidCell)
            {
                if (aAddGlow)
                {
                    mGrid[lIndex].AddGlow(aGlowType);
                }
                else
                {
                    mGrid[lIndex].RemoveGlow(aGlowType);
                }
            }
        }

        // The event fires even when the list is empty or every position was void.
        if (OnCaseGlowUpdate != null)
        {
            OnCaseGlowUpdate(aGlowList);
        }
    }

    // add a penalty at the specified position
    // the position will become blocked if it was at clear, and become unusable if it was blocked
    public void SetPenaltyOn(int aColumn, int aLine)
    {
        int lIndex = GetIndex(aColumn, aLine);
        // A penalty escalates in two steps: clear becomes blocked, and a second penalty on the
        // blocked cell makes it void, so it can no longer be daubed or count toward a slingo.
        // Daubed cells are unaffected.
        if (mGrid[lIndex].Status == EGridCaseStatus.Clear)
        {
            mGrid[lIndex].Status = EGridCaseStatus.Blocked;
            MAudioManager.Instance.PlaySound(ESoundId.VoidBlockerAdded);

            if (OnCaseUpdate != null)
            {
                OnCaseUpdate(aColumn, aLine, EGridCaseStatus.Clear, EGridCaseStatus.Blocked, false);
            }
        }
        else if (mGrid[lIndex].Status == EGridCaseStatus.Blocked)
        {
            // The status stays Blocked and only the property changes, so this is reported through
            // OnCasePropertyUpdate rather than OnCaseUpdate.
            mGridProperty[lIndex].IsVoidCell = true;
            MAudioManager.Instance.PlaySound(ESoundId.VoidCellLocked);

            if (OnCasePropertyUpdate != null)
            {
                OnCasePropertyUpdate(aColumn, aLine, mGridProperty[lIndex].Clone());
            }
        }
    }

    // set the blocker pattern on the grid
    public bool SetBlockerPattern(PatternBlocker aPatternConfiguration)
    {
        int lIndex;
        // Starts true and turns false as soon as one pattern cell is placed, so the result is true
        // only when every listed position was already daubed, and also for an empty position list.
        bool lBlocked = true;
        GameData.Pos lPosition;
        for (int i = 0; i < aPatternConfiguration.PatternPosition.Count; ++i)
        {
            lPosition = aPatternConfiguration.PatternPosition[i];
            lIndex = GetIndex(lPosition);

            // Cells that are already daubed are skipped and receive no pattern.
            if (mGrid[lIndex].Status == EGridCaseStatus.Daubed)
            {
                continue;
            }

            lBlocked = false;

            mGridProperty[lIndex].IsPattern = true;
            if (OnCasePropertyUpdate != null)
            {
                OnCasePropertyUpdate(lPosition.column, lPosition.line, mGridProperty[lIndex].Clone());
            }
        }
        return lBlocked;
    }

    // set the void cell placement on the grid
    public void SetVoidCell(VoidCellPlacement aVoidConfiguration)
    {
        // Only marks the property; unlike SetPenaltyOn, no sound plays and no event is raised
        // here.
        int lIndex = GetIndex(aVoidConfiguration.Position);
        mGridProperty[lIndex].IsVoidCell = true;
    }

    // reset all glow of the grid
    public void ResetGlow()
    {
        bool lNeedPopupUpdate;
        int aColumn, aLine;
        List<GameData.Pos> lNewGlow = new List<GameData.Pos>();
        for (int i = 0; i < 25; ++i)
        {
            // The case's ResetGlow reports whether anything changed, so only those cells go into
            // the event, and the event is skipped when none changed.
            lNeedPopupUpdate = mGrid[i].ResetGlow();
            if (lNeedPopupUpdate)
            {
                aColumn = i / 5;
                aLine = i % 5;
                lNewGlow.Add(new GameData.Pos(aColumn, aLine));
            }
        }

        if (OnCaseGlowUpdate != null && lNewGlow.Count > 0)
        {
            OnCaseGlowUpdate(lNewGlow);
        }
    }

    // prevent a blast to be added on the grid
    public void PreventNewBlastOn(EBlastTile aBlastType, int aIndex)
    {
        // For a Vertical block, SetBlastTile compares the index with the pivot's column; for
        // Horizontal it compares with the pivot's line; for the two diagonals the index is not
        // compared. Each block cancels one blast, and CollapseGrid clears all blocks.
        GameData.BlastTile lTile = new GameData.BlastTile();
        lTile.Value = aBlastType;
        lTile.Index = aIndex;
        mBlockedBlast.AddUnique<GameData.BlastTile>(lTile);
    }

    // force slingo detection check at the specified position
    public void ForceSlingoAt(GameData.Pos aSlingoStartPosition)
    {
        // Duplicates are ignored. A forced position that lies in no current slingo still uses up
        // one round of ProcessSlingo, and that round reports nothing.
        mForcedSlingoPosition.AddUnique<GameData.Pos>(aSlingoStartPosition);
    }

    // detect slingo 
    public void ProcessSlingo()
    {
        // check forced slingo
        List<GameData.Pos> lForcedSlingoPositions = new List<GameData.Pos>();
        // Both queues are copied and cleared before any work, so anything added to them during
        // this call waits for the next call instead of being mixed in.
        lForcedSlingoPositions.AddRange(mForcedSlingoPosition);
        mForcedSlingoPosition.Clear();

        // copy the daubed position to prevent modifications
        List<GameData.Pos> lDaubedPositions = new List<GameData.Pos>();
        // These are the cells daubed since the last ProcessSlingo or CollapseGrid;
        // FindBestIntersectionPosition prefers pivots among them.
        lDaubedPositions.AddRange(mDaubedPosition);
        mDaubedPosition.Clear();

        // get all slingo on the grid
        List<GameData.Slingo> lSlingoList = FindAllSlingo();
        GameData.Slingo lSlingo;
        GameData.Pos lPosition;
        int lIndex, lSlingoCount, lSlingoTotal;
        List<GameData.Pos>[] lSlingoAnimationOrder;
        bool lIsPlayerAction = false;
        // Each round picks one pivot cell and removes every slingo that contains it, so slingos
        // crossing at that cell are reported together. Rounds repeat until no slingo is left, and
        // slingos completed earlier are also found because the whole grid is scanned.
        while (lSlingoList.Count > 0)
        {
            lSlingoCount = 0;
            // Holds five step lists, one per distance from the pivot; every slingo of the round
            // shares them, so crossing lines animate outward together.
            lSlingoAnimationOrder = new List<GameData.Pos>[5] { null, null, null, null, null };

            if (lForcedSlingoPositions.Count > 0)
            {
                // Once a forced position has been used, this flag stays set for the remaining
                // rounds of this call.
                lIsPlayerAction = true;
                lPosition = lForcedSlingoPositions[0];
                lForcedSlingoPositions.RemoveAt(0);
            }
            else
            {
                // Picks the cell shared by the most remaining slingos, preferring recently daubed
                // cells.
                lPosition = FindBestIntersectionPosition(lSlingoList, lDaubedPositions);
            }

            // Walks backward so that RemoveAt does not shift the slingos still to be checked.
            for (int i = lSlingoList.Count - 1; i >= 0; --i)
            {
                lSlingo = lSlingoList[i];
                lIndex = lSlingo.Value.IndexOf(lPosition);
                if (lIndex != -1)
                {
                    lSlingoCount++;
                    // A cell shared by crossing slingos is queued for collapse only once.
                    mPendingCollapse.AddRangeUnique<GameData.Pos>(lSlingo.Value);
                    SetSlingoStepOrder(lSlingoAnimationOrder, lSlingo, lIndex);
                    // The pivot cell is where this slingo's blast tile will appear after the
                    // collapse.
                    SetBlastTile(lSlingo, lIndex);

                    lSlingoList.RemoveAt(i);
                }
            }

            // Progress rises by one for each slingo found, which raises the tier
            // GetActualCellsTier gives to cells created later.
            mTierProgress += lSlingoCount;
            if (lSlingoCount > 0 && OnSlingoDectected != null)
            {
                OnSlingoDectected(lSlingoCount, lSlingoAnimationOrder, lIsPlayerAction);
            }
        }
    }

    // detect blast slingo
    public void ProcessBlast()
    {
        // Positions already used as a blast source, so that a tile reached twice, for example by
        // two crossing blasts, fires only once.
        List<GameData.Pos> lBlastSlingoAlreadyProcessed = new List<GameData.Pos>();
        List<GameData.BlastSlingo> lSlingoBlast = new List<GameData.BlastSlingo>();
        // Sources start as every daubed, non-void cell carrying a blast tile, each with step index
        // 0.
        List<GameData.BlastTile> lBlastTileList = FindAllActiveBlast();
        int lCount, lSlingoBlastCount = 0;
        if (lBlastTileList.Count > 0)
        {
            lCount = lBlastTileList.Count;
            // lCount grows as chained tiles are appended below, so the loop also processes tiles
            // discovered during the loop, in the order they were found.
            for (int i = 0; i < lCount; ++i)
            {
                // get the tile
                GameData.BlastTile lBlastTile = lBlastTileList[i];

                // prevent double blast processing
                if (!lBlastSlingoAlreadyProcessed.Contains(lBlastTile.Position))
                {
                    lBlastSlingoAlreadyProcessed.AddUnique<GameData.Pos>(lBlastTile.Position);

                    // process blast
                    List<GameData.BlastTile> lNewBlastTile = ProcessBlastTile(lSlingoBlast, lBlastTile);

                    // override tile property
                    int lIndex = GetIndex(lBlastTile.Position);
                    // The source loses its blast property, so a later ProcessBlast will not find
                    // it again.
                    mGridProperty[lIndex].ResetBlast();

                    // add new blast to process
                    for (int j = 0; j < lNewBlastTile.Count; ++j)
                    {
                        // A chained tile already present in the list is not queued a second time.
                        if (!lBlastTileList.Contains(lNewBlastTile[j]))
                        {
                            lBlastTileList.Add(lNewBlastTile[j]);

                            lCount++;
                        }
                    }
                }
            }

            // compute the nb of slingo blast
            lSlingoBlastCount = 0;
            lCount = lSlingoBlast.Count;
            GameData.BlastSlingo lSlingo;
            List<GameData.BlastSlingo> lProcessedSlingoBlast = new List<GameData.BlastSlingo>();
            for (int i = 0; i < lCount; ++i)
            {
                // list result to avoid duplication
                lSlingo = lSlingoBlast[i];

                // Sorting first puts the positions in a fixed order before the Contains check
                // against the blasts already kept.
                lSlingo.Value.Sort(new Comparison<GameData.Pos>(SortPosition));
                if (lProcessedSlingoBlast.Contains(lSlingo))
                {
                    continue;
                }
                lProcessedSlingoBlast.AddUnique<GameData.BlastSlingo>(lSlingo);


                // Only blast lines that met no void, pattern or blocked cell clear their cells;
                // incomplete ones are still reported for animation but collapse nothing.
                if (lSlingo.IsComplete)
                {
                    lSlingoBlastCount++;
                    mPendingCollapse.AddRangeUnique<GameData.Pos>(lSlingo.Value);
                }
            }

            // sort the blast slingo
            lProcessedSlingoBlast.Sort(new Comparison<GameData.BlastSlingo>(SortBlastSlingo));

            // Complete blast lines count toward tier progress just like ordinary slingos.
            mTierProgress += lSlingoBlastCount;
            // The event is raised only when at least one active blast tile existed; with none,
            // this method has no effect.
            if (OnBlastDectected != null)
            {
                OnBlastDectected(lSlingoBlastCount, lProcessedSlingoBlast);
            }
        }
    }

    // do the collapse
    public bool CollapseGrid()
    {
        // Returns false and changes nothing when neither slingos nor blasts queued any cells.
        // Otherwise every queue is consumed, and blocked blasts are cleared too, so a block lasts
        // only until the next collapse.
        if (mPendingCollapse.Count > 0)
        {
            // refill all daub collapsed
            int lTotalPendingCollapse = mPendingCollapse.Count;
            List<List<GridCase>> lNewElementList = new List<List<GridCase>>();
            List<GameData.Pos> lBlockerResetPosition = new List<GameData.Pos>();
            // Daubs not yet turned into slingos are discarded here.
            mDaubedPosition.Clear();

            // make local copy of modifiable daubed position and reset it
            List<GameData.Pos> lPendingCollapse = new List<GameData.Pos>();
            lPendingCollapse.AddRange(mPendingCollapse);
            mPendingCollapse.Clear();

            // make local copy of modifiable new blast tile and reset it
            List<GameData.BlastTile> lSlingoBlast = new List<GameData.BlastTile>();
            lSlingoBlast.AddRange(mPendingBlast);
            mPendingBlast.Clear();
            mBlockedBlast.Clear();

            // Unused value from matrix are now free
            GameData.Pos lPosition;
            int lIndex;
            // Each removed value goes back to its column's pool in the matrix so it can be drawn
            // again, and -1 marks the cell as a hole for the compaction below.
            for (int i = 0; i < lTotalPendingCollapse; ++i)
            {
                lPosition = lPendingCollapse[i];
                lIndex = GetIndex(lPosition);
                mMatrix.ReturnValueToMatrix(lPosition.column, mGrid[lIndex].Value);
                mGrid[lIndex].Value = -1;
            }

            int lLine, lCurrentIndex, lColumnMaxIndex, lColumnMinIndex;
            for (int i = 0; i < 5; ++i)
            {
                lNewElementList.Add(new List<GridCase>());

                // start at the bottom of the grid
                lColumnMinIndex = GetIndex(i, 0);
                for (lCurrentIndex = lColumnMaxIndex = GetIndex(i, 4); lCurrentIndex >= lColumnMinIndex; --lCurrentIndex)
                {
                    // Holes are skipped, and so are cells where collapse is not possible; those
                    // stay fixed in place.
                    if (mGrid[lCurrentIndex].Value == -1 || !mGridProperty[lCurrentIndex].IsCollapsePossible)
                    {
                        continue;
                    }

                    // find first element to collapse
                    for (; !mGridProperty[lColumnMaxIndex].IsCollapsePossible && lColumnMaxIndex > lCurrentIndex; lColumnMaxIndex--)
                    {
                        // Fixed slots passed while looking for a write target are recorded so the
                        // view can reset them; AddUnique keeps each position only once.
                        lBlockerResetPosition.AddUnique<GameData.Pos>(new GameData.Pos(i, lColumnMaxIndex - lColumnMinIndex));
                    }

                    // move old daubed from top to bottom in grid
                    if (lCurrentIndex < lColumnMaxIndex)
                    {
                        // set the new grid case
                        mGrid[lColumnMaxIndex].CopyFrom(mGrid[lCurrentIndex]);

                        // reset remaining pattern and daub it if it was already daubed
                        if (mGrid[lColumnMaxIndex].Status == EGridCaseStatus.Daubed && mGridProperty[lColumnMaxIndex].IsPattern)
                        {
                            // A daubed cell landing on a pattern breaks the pattern at once, with
                            // the score, sound and event of PatternDaubAt.
                            PatternDaubAt(i, lColumnMaxIndex - lColumnMinIndex);
                        }
                    }

                    // Update indexes
                    lColumnMaxIndex--;
                }

                // fill the grid with new element in the second part
                for (; lColumnMaxIndex >= lColumnMinIndex; --lColumnMaxIndex)
                {
                    // Every write slot left after the last survivor is either fixed, and recorded,
                    // or refilled as a clear cell with a new value and the current tier.
                    if (!mGridProperty[lColumnMaxIndex].IsCollapsePossible)
                    {
                        lBlockerResetPosition.AddUnique<GameData.Pos>(new GameData.Pos(i, lColumnMaxIndex - lColumnMinIndex));
                        continue;
                    }

                    GridCase lGridCase = mGrid[lColumnMaxIndex];
                    // New values are drawn after the removed ones were returned, so a removed
                    // number can reappear, but never one equal to the column's current reel value.
                    lGridCase.Value = GetNewValueAtIndex(lColumnMaxIndex);
                    lGridCase.Status = EGridCaseStatus.Clear;
                    // Only the slingo vision glow is dropped from the reused case; other glow
                    // types are kept.
                    lGridCase.RemoveGlow(EGlowType.PowerUpSlingoVision);
                    lGridCase.Tier = GetActualCellsTier();

                    // generate case list result
                    lNewElementList[i].Add(lGridCase.Clone());
                }
            }

            if (OnGridCollapse != null)
            {
                // Listeners get the removed positions, the new cells per column and the fixed
                // positions to reset, before any blast tile is placed.
                OnGridCollapse(lPendingCollapse, lNewElementList, lBlockerResetPosition);
            }

            // add new slingo blast on the grid
            for (int i = 0; i < lSlingoBlast.Count; ++i)
            {
                ++MatchLauncher.StatsTracker.SpawnedBlastTiles;

                GameData.BlastTile lBlastTile = lSlingoBlast[i];
                // Blast tiles queued by SetBlastTile are placed by their stored grid index, so
                // each lands on its pivot's slot, which may now hold a moved or new case.
                mGridProperty[lBlastTile.Index].Set(lBlastTile.Value);
            }

            if (lSlingoBlast.Count > 0 && OnNewBlastTile != null)
            {
                // The false flag marks these tiles as coming from slingos during a collapse;
                // AddBlastTile passes true.
                OnNewBlastTile(lSlingoBlast, false);
            }

            return true;
        }

        return false;
    }

    // set or add blast tile on the grid
    public void AddBlastTile(List<GameData.BlastTile> aBlastTiles)
    {
        for (int i = 0; i < aBlastTiles.Count; ++i)
        {
            ++MatchLauncher.StatsTracker.SpawnedBlastTiles;
            // Unlike CollapseGrid, this places tiles by Position rather than Index, and the event
            // fires even for an empty list.
            int lIndex = GetIndex(aBlastTiles[i].Position);
            mGridProperty[lIndex].Set(aBlastTiles[i].Value);
        }

        if (OnNewBlastTile != null)
        {
            OnNewBlastTile(aBlastTiles, true);
        }
    }

    #endregion

    #region SLINGO BLAST METHODS

    // add blast tile at the specified position in the list
    private void SetBlastTile(GameData.Slingo aSlingo, int aStartIndex)
    {
        // aStartIndex is the pivot's index within the slingo, so the tile goes on the pivot cell.
        GameData.Pos lTilePosition = aSlingo.Value[aStartIndex];

        // check if a blast need to be blocked
        GameData.BlastTile lBlockedTile;
        for (int i = 0; i < mBlockedBlast.Count; i++)
        {
            lBlockedTile = mBlockedBlast[i];

            if (lBlockedTile.Value == aSlingo.Blast)
            {
                if (aSlingo.Blast == EBlastTile.Vertical && lBlockedTile.Index == lTilePosition.column)
                {
                    mBlockedBlast.RemoveAt(i);
                    return;
                }

                if (aSlingo.Blast == EBlastTile.Horizontal && lBlockedTile.Index == lTilePosition.line)
                {
                    mBlockedBlast.RemoveAt(i);
                    return;
                }

                // A diagonal block matches any slingo of the same diagonal kind, whatever its
                // index.
                if (aSlingo.Blast == EBlastTile.Left || aSlingo.Blast == EBlastTile.Right)
                {
                    mBlockedBlast.RemoveAt(i);
                    return;
                }
            }
        }

        // generate blast data
        GameData.BlastTile lBlastUpdate = new GameData.BlastTile();
        lBlastUpdate.Value = aSlingo.Blast;
        // Index holds the flat grid index here, and CollapseGrid uses it for placement.
        lBlastUpdate.Index = GetIndex(lTilePosition);
        lBlastUpdate.Position = lTilePosition;

        // The tile stays queued until CollapseGrid; an identical tile is not queued twice.
        mPendingBlast.AddUnique<GameData.BlastTile>(lBlastUpdate);
    }

    // process blast tile and make new slingo blast from it
    private List<GameData.BlastTile> ProcessBlastTile(List<GameData.BlastSlingo> aSlingoBlast, GameData.BlastTile aBlastTile)
    {
        // Chained tiles found along the way are returned so ProcessBlast can fire them next.
        List<GameData.BlastTile> lChainBlast = new List<GameData.BlastTile>();

        // EBlastTile is tested as bit flags, so one tile can fire several directions; each set
        // flag produces its own BlastSlingo whose parent tile carries only that direction.
        if ((aBlastTile.Value & EBlastTile.Horizontal) != 0)
        {
            // create a new slingoblast
            GameData.BlastSlingo lSlingoBlast = new GameData.BlastSlingo();
            lSlingoBlast.Blastdirection = EBlastTile.Horizontal;
            // StepIndex is the step at which this blast starts: the source tile's Index, which is
            // 0 for grid tiles and the discovering step for chained ones.
            lSlingoBlast.StepIndex = aBlastTile.Index;
            lSlingoBlast.ParentTile = aBlastTile.Clone();
            lSlingoBlast.ParentTile.Value = EBlastTile.Horizontal;

            // The blast spreads both ways at once, one cell per step, and each side stops when
            // AddBlastStep returns false. Despite the below and upper names, in this horizontal
            // case both sides move along columns on the source's line.
            bool lAddBelowLine = true, lAddUpperLine = true;
            for (int i = 0; i < 5; ++i)
            {
                // Step 0 visits the source cell on this side only; the i != 0 check keeps the
                // other side from adding it again.
                if (lAddBelowLine)
                {
                    // add blast under
                    lAddBelowLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column + i, aBlastTile.Position.line, lChainBlast);
                }

                // add blast above
                if (lAddUpperLine && i != 0)
                {
                    // add blast over
                    lAddUpperLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column - i, aBlastTile.Position.line, lChainBlast);
                }

                // stop when both directions are done
                if (!lAddBelowLine && !lAddUpperLine)
                {
                    break;
                }
            }

            // sort result slingo
            lSlingoBlast.Value.Sort(new Comparison<GameData.Pos>(SortPosition));
            // Each direction's result is appended to the shared list that ProcessBlast later
            // deduplicates and counts.
            aSlingoBlast.Add(lSlingoBlast);
        }

        if ((aBlastTile.Value & EBlastTile.Vertical) != 0)
        {
            // create a new slingoblast
            GameData.BlastSlingo lSlingoBlast = new GameData.BlastSlingo();
            lSlingoBlast.Blastdirection = EBlastTile.Vertical;
            lSlingoBlast.StepIndex = aBlastTile.Index;
            lSlingoBlast.ParentTile = aBlastTile.Clone();
            lSlingoBlast.ParentTile.Value = EBlastTile.Vertical;

            // Spreads the same way as the horizontal case, but along lines within the source's
            // column.
            bool lAddBelowLine = true, lAddUpperLine = true;
            for (int i = 0; i < 5; ++i)
            {
                if (lAddBelowLine)
                {
                    // add blast under
                    lAddBelowLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column, aBlastTile.Position.line + i, lChainBlast);
                }

                // add blast above
                if (lAddUpperLine && i != 0)
                {
                    // add blast over
                    lAddUpperLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column, aBlastTile.Position.line - i, lChainBlast);
                }

                // stop when both directions are done
                if (!lAddBelowLine && !lAddUpperLine)
                {
                    break;
                }
            }

            // sort result slingo
            lSlingoBlast.Value.Sort(new Comparison<GameData.Pos>(SortPosition));
            aSlingoBlast.Add(lSlingoBlast);
        }

        if ((aBlastTile.Value & EBlastTile.Left) != 0)
        {
            // create a new slingoblast
            GameData.BlastSlingo lSlingoBlast = new GameData.BlastSlingo();
            lSlingoBlast.Blastdirection = EBlastTile.Left;
            lSlingoBlast.StepIndex = aBlastTile.Index;
            lSlingoBlast.ParentTile = aBlastTile.Clone();
            lSlingoBlast.ParentTile.Value = EBlastTile.Left;

            // The Left blast follows the diagonal where column and line change together, (c+i,
            // l+i) and (c-i, l-i).
            bool lAddBelowLine = true, lAddUpperLine = true;
            for (int i = 0; i < 5; ++i)
            {
                if (lAddBelowLine)
                {
                    // add blast on upper left
                    lAddBelowLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column + i, aBlastTile.Position.line + i, lChainBlast);
                }

                if (lAddUpperLine && i != 0)
                {
                    // add blast on down left
                    lAddUpperLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column - i, aBlastTile.Position.line - i, lChainBlast);
                }

                // stop when both directions are done
                if (!lAddBelowLine && !lAddUpperLine)
                {
                    break;
                }
            }

            // sort result slingo
            lSlingoBlast.Value.Sort(new Comparison<GameData.Pos>(SortPosition));
            aSlingoBlast.Add(lSlingoBlast);
        }

        if ((aBlastTile.Value & EBlastTile.Right) != 0)
        {
            // create a new slingoblast
            GameData.BlastSlingo lSlingoBlast = new GameData.BlastSlingo();
            lSlingoBlast.Blastdirection = EBlastTile.Right;
            lSlingoBlast.StepIndex = aBlastTile.Index;
            lSlingoBlast.ParentTile = aBlastTile.Clone();
            lSlingoBlast.ParentTile.Value = EBlastTile.Right;

            // The Right blast follows the other diagonal, where line falls as column rises, (c+i,
            // l-i) and (c-i, l+i).
            bool lAddBelowLine = true, lAddUpperLine = true;
            for (int i = 0; i < 5; ++i)
            {
                if (lAddBelowLine)
                {
                    // add blast on upper right
                    lAddBelowLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column + i, aBlastTile.Position.line - i, lChainBlast);
                }

                if (lAddUpperLine && i != 0)
                {
                    // add blast on down right
                    lAddUpperLine = AddBlastStep(lSlingoBlast, aBlastTile.Index + i, aBlastTile.Position.column - i, aBlastTile.Position.line + i, lChainBlast);
                }

                // stop when both directions are done
                if (!lAddBelowLine && !lAddUpperLine)
                {
                    break;
                }
            }

            // sort result slingo
            lSlingoBlast.Value.Sort(new Comparison<GameData.Pos>(SortPosition));
            aSlingoBlast.Add(lSlingoBlast);
        }
        return lChainBlast;
    }

    // add a spreading blast step on the blast
    private bool AddBlastStep(GameData.BlastSlingo aSlingoBlast, int aStepIndex, int aColumn, int aLine, List<GameData.BlastTile> aChainBlast)
    {
        // Leaving the grid ends that side of the blast without changing the blast's completeness.
        if (aColumn < 0)
        {
            return false;
        }
        if (aColumn >= 5)
        {
            return false;
        }
        if (aLine < 0)
        {
            return false;
        }
        if (aLine >= 5)
        {
            return false;
        }

        int lIndex = GetIndex(aColumn, aLine);
        // A void cell is passed over without being added, but the blast continues past it and the
        // line can no longer be complete.
        if (mGridProperty[lIndex].IsVoidCell)
        {
            aSlingoBlast.IsComplete = false;
            return true;
        }

        GameData.BlastDaub lBlastStep = new GameData.BlastDaub();
        lBlastStep.Position = new GameData.Pos(aColumn, aLine);
        bool lCanAddNext = true;
        // A pattern absorbs the blast: the pattern is removed, the step records the updated
        // property, and this side stops.
        if (mGridProperty[lIndex].IsPattern)
        {
            // remove pattern property
            mGridProperty[lIndex].IsPattern = false;
            lBlastStep.Property = mGridProperty[lIndex].Clone();

            // slingo is incomplete
            aSlingoBlast.IsComplete = false;
            lCanAddNext = false;
        }
        else if (mGrid[lIndex].Status == EGridCaseStatus.Blocked)
        {
            // A blocker also stops this side: the cell returns to clear, and the step records a
            // blocker-break score to apply, with tier -1.
            lBlastStep.DoDaub = true;
            lBlastStep.DaubTier = -1;
            lBlastStep.DaubScoreAction = EScoreAction.BlockerBreak;
            lBlastStep.NewStatus = EGridCaseStatus.Clear;
            mGrid[lIndex].Status = EGridCaseStatus.Clear;

            // slingo is incomplete
            aSlingoBlast.IsComplete = false;
            lCanAddNext = false;
        }
        else if (mGrid[lIndex].Status == EGridCaseStatus.Clear)
        {
            // A clear cell is daubed by the blast; the score action and tier are only recorded in
            // the step for listeners, not scored here.
            lBlastStep.DoDaub = true;
            lBlastStep.DaubTier = mGrid[lIndex].Tier;
            lBlastStep.DaubScoreAction = EScoreAction.Daub;
            lBlastStep.NewStatus = EGridCaseStatus.Daubed;

            mGrid[lIndex].Status = EGridCaseStatus.Daubed;

            // A blast tile on a freshly daubed cell chains from this step index. Tiles on cells
            // that were already daubed are not chained from here, because ProcessBlast collects
            // those as sources at the start.
            if (mGridProperty[lIndex].IsBlastTile)
            {
                GameData.BlastTile lBlast = new GameData.BlastTile();
                lBlast.Index = aStepIndex;
                lBlast.Position = lBlastStep.Position;
                lBlast.Value = mGridProperty[lIndex].BlastValue;

                aChainBlast.AddUnique<GameData.BlastTile>(lBlast);
            }
        }
        else
        {
            // Cells that are already daubed join the line without a daub and do not stop the
            // blast.
            lBlastStep.DoDaub = false;
        }

        // BlastStep is indexed relative to the blast's start and padded with empty lists as
        // needed. Example: StepIndex 2 and aStepIndex 5 give step 3; with one list present, three
        // are added so that index 3 exists.
        int lStepIndex = aStepIndex - aSlingoBlast.StepIndex;
        int lListToAdd = lStepIndex - aSlingoBlast.BlastStep.Count + 1;
        for (int i = 0; i < lListToAdd; ++i)
        {
            aSlingoBlast.BlastStep.Add(new List<GameData.BlastDaub>());
        }

        aSlingoBlast.BlastStep[lStepIndex].Add(lBlastStep);
        // Value lists every reached cell except void ones; these are the cells a complete blast
        // sends to collapse.
        aSlingoBlast.Value.Add(lBlastStep.Position);
        return lCanAddNext;
    }

    #endregion

    #region SORTING METHODS

    // set the order of slingo on the grid
    private void SetSlingoStepOrder(List<GameData.Pos>[] aSlingoStep, GameData.Slingo aSlingo, int aStartIndex)
    {
        List<GameData.Pos> lStep;
        // Fills step i with the cells at distance i on each side of aStartIndex. Example: start 1
        // gives {1}, {0, 2}, {3}, {4}, then an empty step ends the loop.
        for (int i = 0; i < 5; ++i)
        {
            if (aSlingoStep[i] == null)
            {
                aSlingoStep[i] = new List<GameData.Pos>();
            }
            lStep = aSlingoStep[i];

            // -1 would mean no start cell, and a start would be drawn from
            // CentralizedRandom.Next(5) and kept; ProcessSlingo only passes indexes it found in
            // the slingo.
            if (aStartIndex == -1)
            {
                aStartIndex = CentralizedRandom.Next(5);
            }

            if (aStartIndex - i >= 0)
            {
                lStep.AddUnique<GameData.Pos>(aSlingo.Value[aStartIndex - i]);
            }

            if (aStartIndex + i < 5)
            {
                lStep.AddUnique<GameData.Pos>(aSlingo.Value[aStartIndex + i]);
            }

            // An empty step means both sides have passed the ends of the slingo, so later steps
            // would be empty as well.
            if (lStep.Count == 0)
            {
                break;
            }
        }
    }

    // get the best intersection position from a list of slingo
    private GameData.Pos FindBestIntersectionPosition(List<GameData.Slingo> aSlingoList, List<GameData.Pos> aDaubedPositionList)
    {
        int i, lIndex = 0, lBestScore = 0, lCurrentScore = 0;
        List<GameData.Pos> lPositionForEachSlingo = new List<GameData.Pos>();
        // Gathers every position of every slingo and sorts them so equal positions sit together;
        // the length of each run is the number of slingos passing through that cell.
        for (i = 0; i < aSlingoList.Count; ++i)
        {
            lPositionForEachSlingo.AddRange(aSlingoList[i].Value);
        }
        lPositionForEachSlingo.Sort(new Comparison<GameData.Pos>(SortPosition));

        GameData.Pos lPreviousPos = lPositionForEachSlingo[0];
        for (i = 0; i < lPositionForEachSlingo.Count; ++i)
        {
            // At each change of position the finished run is scored. Only a strictly longer run
            // wins, so ties go to the earlier cell in line-then-column order, and when daubed
            // positions exist only a daubed cell can win.
            if (!lPositionForEachSlingo[i].Equals(lPreviousPos))
            {
                if (lBestScore < lCurrentScore)
                {
                    if (aDaubedPositionList.Count == 0 || aDaubedPositionList.IndexOf(lPositionForEachSlingo[i - 1]) != -1)
                    {
                        lBestScore = lCurrentScore;
                        lIndex = i - 1;
                    }
                }
                lPreviousPos = lPositionForEachSlingo[i];
                lCurrentScore = 1;
            }
            else
            {
                lCurrentScore++;
            }
        }

        // The last run has no following change, so it is scored here in the same way.
        if (lBestScore < lCurrentScore)
        {
            if (aDaubedPositionList.Count == 0 || aDaubedPositionList.IndexOf(lPositionForEachSlingo[i - 1]) != -1)
            {
                lBestScore = lCurrentScore;
                lIndex = i - 1;
            }
        }

        return lPositionForEachSlingo[lIndex];
    }

    // sort position 
    private int SortPosition(GameData.Pos aFirst, GameData.Pos aSecond)
    {
        // Orders by line first and then by column, so (4,0) comes before (0,1).
        if (aFirst.line != aSecond.line)
        {
            return aFirst.line > aSecond.line ? 1 : -1;
        }
        if (aFirst.column != aSecond.column)
        {
            return aFirst.column > aSecond.column ? 1 : -1;
        }
        return 0;
    }

    // sort blast slingo 
    private int SortBlastSlingo(GameData.BlastSlingo aFirst, GameData.BlastSlingo aSecond)
    {
        // Blasts are ordered by the step they start at, and among equal starts the incomplete ones
        // come first.
        if (aFirst.StepIndex != aSecond.StepIndex)
        {
            return aFirst.StepIndex > aSecond.StepIndex ? 1 : -1;
        }
        if (aFirst.IsComplete != aSecond.IsComplete)
        {
            return aFirst.IsComplete ? 1 : -1;
        }
        return 0;
    }

    #endregion

    #region FIND ELEMENTS METHODS

    // find all active blast tiles
    private List<GameData.BlastTile> FindAllActiveBlast()
    {
        int lColumn, lLine;
        GridCase lGridCase;
        GridCaseProperty lGridCaseProperty;
        GameData.BlastTile lBlastTiles;
        List<GameData.BlastTile> lBlastList = new List<GameData.BlastTile>();
        for (int i = 0; i < 25; ++i)
        {
            lGridCase = mGrid[i];
            lGridCaseProperty = mGridProperty[i];
            // Only daubed, non-void cells with a blast tile are active; each becomes a source with
            // step index 0.
            if (lGridCase.Status != EGridCaseStatus.Daubed || !lGridCaseProperty.IsBlastTile || lGridCaseProperty.IsVoidCell)
            {
                continue;
            }

            lColumn = i / 5;
            lLine = i % 5;
            lBlastTiles = new GameData.BlastTile();
            lBlastTiles.Index = 0;
            lBlastTiles.Position = new GameData.Pos(lColumn, lLine);
            lBlastTiles.Value = lGridCaseProperty.BlastValue;

            lBlastList.AddUnique<GameData.BlastTile>(lBlastTiles);
        }
        return lBlastList;
    }

    // find all slingos on the grid
    private List<GameData.Slingo> FindAllSlingo()
    {
        GameData.Slingo lSlingo;
        List<GameData.Slingo> lSlingoList = new List<GameData.Slingo>();
        // Columns and lines are checked alternately, then both diagonals, giving at most 12
        // slingos.
        for (int i = 0; i < 5; ++i)
        {
            lSlingo = GetColumnDaub(i);
            if (lSlingo != null)
            {
                lSlingoList.Add(lSlingo);
            }

            lSlingo = GetLineDaub(i);
            if (lSlingo != null)
            {
                lSlingoList.Add(lSlingo);
            }
        }

        // check right and left diagonales
        lSlingo = GetLeftDiagonaleDaub();
        if (lSlingo != null)
        {
            lSlingoList.Add(lSlingo);
        }

        lSlingo = GetRightDiagonaleDaub();
        if (lSlingo != null)
        {
            lSlingoList.Add(lSlingo);
        }

        return lSlingoList;
    }

    // return the tier index reached for the current case
    private int GetActualCellsTier()
    {
        // Tier thresholds are cumulative: with slingoNeeded values 0, 3 and 5, tiers start at 0, 3
        // and 8 slingos, so a progress of 4 gives tier 1. Below the first threshold the result is
        // still 0.
        int lTier = 0;
        int lSlingoNeeded = 0;
        int lTotalSlingoNeeded = mTierConfig.tier.Count;
        for (int i = 0; i < lTotalSlingoNeeded; ++i)
        {
            // compute slingo needed
            lSlingoNeeded += mTierConfig.tier[i].slingoNeeded;

            // if player has reached the tier
            if (mTierProgress >= lSlingoNeeded)
            {
                // set the tier
                lTier = i;
            }
            else
            {
                // stop process if tier hasn't been reached
                break;
            }
        }
        return lTier;
    }

    // return new random value for the current grid case
    private int GetNewValueAtIndex(int aIndex)
    {
        // Values come from the matrix, per column; a value equal to that column's current reel
        // value is returned to the pool and another is drawn until they differ.
        int lColumn = aIndex / 5;
        int lValue = mMatrix.GetRandomUniqueGridValue(lColumn);
        // This loop ends only once the column's pool yields some value other than the reel's.
        while (mReelController.GetReelValueAt(lColumn) == lValue)
        {
            mMatrix.ReturnValueToMatrix(lColumn, lValue);
            lValue = mMatrix.GetRandomUniqueGridValue(lColumn);
        }
        return lValue;
    }

    #endregion

    #endregion
}
