/*
 * Builds and updates the 5x5 grid of cells and overlays that shows a GridModel, both held in
 * arrays indexed [column, line]. OnModelInitialized must run before OnModelReady: it creates the
 * arrays and gets the pool, which OnModelReady then fills. Later model events (slingo, blast,
 * collapse, new blast tiles, completed patterns) each build an animation object and queue it on
 * m_GameView. Each animation gets the arrays, and some also get delegates such as GetNewCase,
 * ReleaseCase and OnCasePropertyUpdate, so the animation can change cells itself. Each cell
 * subscribes the controller's click handler when it is taken from the pool and unsubscribes when
 * released.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using ObreVik;
using static GameData;
using UnityEngine;

public class GridView : BaseGameView
{
    // ------------------------------------------------------------------------------------------
    //   PUBLIC MEMBERS
    // ------------------------------------------------------------------------------------------
    #region Public Members

    public RData m_GridCaseRData;
    public RData m_GridOverlayRData;
    public MatchView m_GameView;
    public BoxCollider m_GridBoxCollider;  //  useful for layout calculation
    public Camera m_FXCamera;
    public Camera m_MultispriteCamera;

    #endregion

    // ------------------------------------------------------------------------------------------
    //   PRIVATE MEMBERS
    // ------------------------------------------------------------------------------------------
    #region Private Members

    private PoolGroup mGameGridPool;

    /// <summary>
    /// Cells taken from the pool. A slot is null between a ReleaseCase call and the next GetNewCase
    /// call at that position, so readers check for null.
    /// </summary>
    private GridCell[,] mVisualGrid;
    /// <summary>
    /// One overlay per position, created in OnModelReady and kept until Destroy. Cells come and go
    /// during collapses, but overlays are not replaced.
    /// </summary>
    private GridOverlay[,] mOverlayGrid;
    private GridModel mModel;

    #endregion

    /// <summary>
    /// Raised after a collapse animation finishes, with the positions it reports.
    /// </summary>
    public event Action<List<GameData.Pos>> OnTileCollapsed;
    /// <summary>
    /// Raised with the collapsing positions before the collapse animation is queued.
    /// </summary>
    public event Action<List<GameData.Pos>> OnTileCollapsing;

    /// <summary>
    /// Every overlay is released, but a cell is released only when its slot is not null, since a
    /// collapse may have emptied it.
    /// </summary>
    protected override void Destroy()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                mGameGridPool.ReleaseInstance(mOverlayGrid[i, j].gameObject);
                if (mVisualGrid[i, j] != null)
                    mGameGridPool.ReleaseInstance(mVisualGrid[i, j].gameObject);
            }
        }
    }

    /// <summary>
    /// Null when the controller is not a GridController.
    /// </summary>
    private GridController TypedController
    {
        get { return mController as GridController; }
    }

    #region Implements BaseView

    protected override void Localize() { }

    public override void OnModelInitialized(BaseModel aModel)
    {
        mModel = aModel as GridModel;
        mVisualGrid = new GridCell[5, 5];
        mOverlayGrid = new GridOverlay[5, 5];
        mGameGridPool = SlingoPoolManager.Instance.GetPoolGroup("GameGrid");
    }

    /// <summary>
    /// For each position the overlay is stored before GetNewCase runs, because GetNewCase reads the
    /// overlay from mOverlayGrid to place and reset it.
    /// </summary>
    public override void OnModelReady(BaseModel aModel)
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                GridOverlay wOverlay = mGameGridPool.GetInstance(m_GridOverlayRData, transform).GetComponent<GridOverlay>();
                mOverlayGrid[i, j] = wOverlay;
                GetNewCase(i, j);

                GridCell wCase = mVisualGrid[i, j];
                GridCase wModelCase = mModel.GetGridCaseAt(i, j);
                GridCaseProperty wModelProperty = mModel.GetGridPropertyAt(i, j);

                wCase.SetCellTier(wModelCase.Tier);
                wCase.SetNumber(wModelCase.Value);
                wOverlay.Blast.ShowBlastTile(wModelProperty.BlastValue);

                // GetNewCase has already reset the cell, so only a non-default status needs
                // applying. Because the same status is passed as old and new, a Clear cell goes to
                // IdleCase and never plays the unblock effect.
                if (wModelCase.Status != default(EGridCaseStatus))
                {
                    OnCaseUpdate(i, j, wModelCase.Status, wModelCase.Status, false);
                }

                // Only void and pattern properties are applied here; the blast flags were already
                // shown above.
                if (wModelProperty.IsVoidCell || wModelProperty.IsPattern)
                {
                    OnCasePropertyUpdate(i, j, wModelProperty);
                }
            }
        }
    }

    public override void OnModelUpdated(BaseModel aModel) { }

    protected override void OnStart() { }

    #endregion

    /// <summary>
    /// Gets the bounding box of the play area on screen.
    /// </summary>
    /// <returns>The grid bounding box in screen coordinates.</returns>
    public Rect GetGridBounds()
    {
        // Takes the bounds' min x with max y, and max x with min y. If the camera maps higher
        // world y to higher screen y, the Rect's origin is at the lower edge. For example, world y
        // from -2 to 3 seen at screen y 100 and 600 gives y 100 and height 500.
        Vector3 wBottomLeft = m_FXCamera.WorldToScreenPoint(new Vector3(m_GridBoxCollider.bounds.min.x, m_GridBoxCollider.bounds.max.y, 0));
        Vector3 wTopRight = m_FXCamera.WorldToScreenPoint(new Vector3(m_GridBoxCollider.bounds.max.x, m_GridBoxCollider.bounds.min.y, 0));

        return new Rect(wBottomLeft.x,
                        wTopRight.y,
                        (wTopRight.x - wBottomLeft.x),
                        (wBottomLeft.y - wTopRight.y));
    }

    #region Public Methods

    public void ShowPauseOverlay()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                mOverlayGrid[i, j].ShowPauseOverlay();
            }
        }
    }

    public void HidePauseOverlay()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                mOverlayGrid[i, j].HidePauseOverlay();
            }
        }
    }

    public void OnSlingoDectected(int aSlingoCount, List<Pos>[] aSlingoAnimationStep, bool aIsForcedSlingo)
    {
        // The animation gets the live cell array so it can act on the cells at the listed
        // positions.
        var slingoAnimation = new ElreviaAnimation(aSlingoCount, aSlingoAnimationStep);
		slingoAnimation.VisualGrid = mVisualGrid;
        m_GameView.AddAnimation(slingoAnimation);
    }

    public void OnBlastDectected(int aBlastCount, List<BlastSlingo> aBlast)
    {
        // Gets the overlays and OnCasePropertyUpdate as well as the cells, so the blast can
        // refresh cell properties while it plays.
        var blastAnimation = new BlastAnimation(aBlastCount, aBlast);
        blastAnimation.VisualGrid = mVisualGrid;
        blastAnimation.GridController = TypedController;
        blastAnimation.OverlayGrid = mOverlayGrid;
        blastAnimation.UpdateOverlay = OnCasePropertyUpdate;
        blastAnimation.ViewCamera = m_MultispriteCamera;
        m_GameView.AddAnimation(blastAnimation);
    }

    /// <summary>
    /// Called when the grid collapses.
    /// Plays the collapse animation and updates the number of cases.
    /// </summary>
    /// <param name="aCollapsingPosition">Coordinates of the cases that collapse.</param>
    /// <param name="aNewCaseData">The new case data.</param>
    public void OnGridCollapse(List<GameData.Pos> aCollapsingPosition, List<List<GridCase>> aNewCaseData, List<GameData.Pos> aVoidPosition)
    {
        // The collapse animation swaps cells itself through ReleaseCase and GetNewCase. When it
        // finishes, OnGridCollapseCompleted refreshes the power-ups and raises OnTileCollapsed.
        var collapseAnimation = new CollapseAnimation(aCollapsingPosition, aNewCaseData, aVoidPosition);
        collapseAnimation.VisualGrid = mVisualGrid;
        collapseAnimation.GetNewCase = GetNewCase;
        collapseAnimation.ReleaseCase = ReleaseCase;
        collapseAnimation.OnCollapseComplete += OnGridCollapseCompleted;
        if (OnTileCollapsing != null)
            OnTileCollapsing(aCollapsingPosition);
        m_GameView.AddAnimation(collapseAnimation);
    }

    public void OnNewBlastTile(List<BlastTile> aNewBlastTiles, bool aPlayFromAnimation)
    {
        // Starts from the blast-tile power-up button's position as given by m_GameView.
        var animation = new BlastTileAppearAnimation(aNewBlastTiles, m_GameView.GetBlastTilePowerUpButtonPosition(), aPlayFromAnimation);
        animation.OverlayGrid = mOverlayGrid;
        animation.GridController = TypedController;
        m_GameView.AddAnimation(animation);
    }

    /// <summary>
    /// Called when a pattern is completed.
    /// </summary>
    /// <param name="aPatternPosition">The positions of the case making up the pattern.</param>
    public void OnPatternComplete(List<GameData.Pos> aPatternPosition)
    {
        var animation = new PatternCompleteAnimation(aPatternPosition);
        animation.OverlayGrid = mOverlayGrid;
        m_GameView.AddAnimation(animation);
    }

    /// <summary>
    /// Updates the status of a case in the grid.
    /// </summary>
    /// <param name="aColumn">Column index of the case.</param>
    /// <param name="aLine">Line index of the case.</param>
    /// <param name="aOldStatus">The status before the update.</param>
    /// <param name="aNewStatus">The new status.</param>
    public void OnCaseUpdate(int aColumn, int aLine, EGridCaseStatus aOldStatus, EGridCaseStatus aNewStatus, bool isPlayerAction)
    {
        // A Clear status after Blocked plays the unblock effect, and any other Clear just returns
        // the cell to idle. Any status not listed here resets the cell's display.
        switch (aNewStatus)
        {
            case EGridCaseStatus.Daubed:
                DaubCase(mVisualGrid[aColumn, aLine], mOverlayGrid[aColumn, aLine], isPlayerAction);
                break;
            case EGridCaseStatus.Blocked:
                LockCase(mVisualGrid[aColumn, aLine], mOverlayGrid[aColumn, aLine]);
                break;
            case EGridCaseStatus.Clear:
                if (aOldStatus == EGridCaseStatus.Blocked)
                {
                    UnlockCase(mVisualGrid[aColumn, aLine], mOverlayGrid[aColumn, aLine]);
                }
                else
                {
                    IdleCase(mVisualGrid[aColumn, aLine], mOverlayGrid[aColumn, aLine]);
                }
                break;
            default:
                ResetCase(mVisualGrid[aColumn, aLine], mOverlayGrid[aColumn, aLine]);
                break;
        }
    }

    public void OnCasePropertyUpdate(int aColumn, int aLine, GridCaseProperty aNewProperty)
    {
        GridCell wCase = mVisualGrid[aColumn, aLine];
        GridOverlay wOverlay = mOverlayGrid[aColumn, aLine];

        // Void Cell
        if (aNewProperty.IsVoidCell)
        {
            wCase.GotoVoid(true);
            wCase.Button.isEnabled = false;
            wCase.Glow.SetActive(false);
            wOverlay.gameObject.SetActive(false);
        }

        // Pattern
        wOverlay.Pattern.SetVisibility(aNewProperty.IsPattern);
    }

    public void OnCaseGlowChange(List<Pos> aGlowList)
    {
        // Goes up only for positions that still have a cell. For three positions where the second
        // has no cell, the two glows start at frames 0 and 1.
        int wFrameIndex = 0;
        EGlowType wCaseGlowType;
        GridCaseGlow wGlow;
        for (int i = 0; i < aGlowList.Count; i++)
        {
            // The glow type is read from the model, so the list gives positions only.
            wCaseGlowType = mModel.GetGridCaseAt(aGlowList[i].column, aGlowList[i].line).CurrentGlowType;
            GridCell wGridCell = mVisualGrid[aGlowList[i].column, aGlowList[i].line];

            if (wGridCell != null)
            {
                wGlow = wGridCell.Glow;
                wGlow.SetDisplay(wCaseGlowType, wFrameIndex);
                ++wFrameIndex;
            }
        }
    }


    #endregion  //  Public Methods

    #region Private Methods

    private void OnGridCollapseCompleted(bool aSuccess, List<GameData.Pos> aPositionList)
    {
        // refresh powerup button status in case of not enough case in the grid after collapse
        AbstractSingleton<GamePowerUpController>.Instance.OnCollapseCompleted();

        if (OnTileCollapsed != null)
            OnTileCollapsed(aPositionList);
    }

    /// <summary>
    /// Cells that are null have no handler to remove.
    /// </summary>
    protected override void UnregisterEvents()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                GridCell wCell = mVisualGrid[i, j];
                if (wCell != null)
                {
                    UIEventListener.Get(wCell.gameObject).onPress -= TypedController.OnGridCaseClicked;
                }
            }
        }
    }

    /// <summary>
    /// Gets a new case from the pool.
    /// </summary>
    /// <param name="aColumn">Column index.</param>
    /// <param name="aLine">Line index.</param>
    private void GetNewCase(int aColumn, int aLine)
    {
        // Overwrites the slot, so any previous cell there must be released through ReleaseCase
        // first.
        GridCell newCase = mGameGridPool.GetInstance(m_GridCaseRData, transform).GetComponent<GridCell>();
        mVisualGrid[aColumn, aLine] = newCase;
        GridOverlay newOverlay = mOverlayGrid[aColumn, aLine];

        newCase.transform.localScale = Vector3.one;
        newOverlay.transform.localScale = Vector3.one;
        newCase.transform.localPosition = new Vector3(202 * aColumn, -196 * aLine, 0);
        newOverlay.transform.localPosition = new Vector3(202 * aColumn, -196 * aLine, 0);

        newCase.SetPosition(aColumn, aLine);

        // Removed again in ReleaseCase and UnregisterEvents. Taking a cell without releasing it
        // would leave the controller subscribed to it.
        UIEventListener.Get(newCase.gameObject).onPress += TypedController.OnGridCaseClicked;

        ResetCase(newCase, newOverlay);
    }

    /// <summary>
    /// Unsubscribes before returning the object to the pool, so the pooled object carries no click
    /// handler when reused. The slot is then set to null.
    /// </summary>
    private void ReleaseCase(Pos aCasePos)
    {
        UIEventListener.Get(mVisualGrid[aCasePos.column, aCasePos.line].gameObject).onPress -= TypedController.OnGridCaseClicked;
        mGameGridPool.ReleaseInstance(mVisualGrid[aCasePos.column, aCasePos.line].gameObject);
        mVisualGrid[aCasePos.column, aCasePos.line] = null;
    }

    /// <summary>
    /// A daubed cell can no longer be pressed and has no glow. LockCase, UnlockCase and IdleCase
    /// below keep the button enabled and the glow on.
    /// </summary>
    private void DaubCase(GridCell aCase, GridOverlay aOverlay, bool isPlayerAction)
    {
        aCase.GotoDaub(true, isPlayerAction);
        aCase.Button.isEnabled = false;
        aCase.Glow.SetActive(false);
    }

    private void LockCase(GridCell aCase, GridOverlay aOverlay)
    {
        aCase.GotoBlock(true);
        aCase.Button.isEnabled = true;
        aCase.Glow.SetActive(true);
    }

    private void UnlockCase(GridCell aCase, GridOverlay aOverlay)
    {
        PlayBlockOutFx(aCase);
		aCase.GotoUnblock();
        aCase.Button.isEnabled = true;
        aCase.Glow.SetActive(true);
    }

    private void PlayBlockOutFx(GridCell aCase)
    {
        // Converts the cell's world position to a screen point through the first of the play test
        // controller's screen cameras, which the FX manager then receives.
        Vector3 aselCasePos = TypedController.m_PlayTestController.m_ScreenCameras[0].WorldToScreenPoint(aCase.transform.position);
        GameObject lPowerUpFXGO = GameFXManager.Instance.PlayGameFX(EUIFX.Snowflake, aselCasePos, 1f, null);
        lPowerUpFXGO.layer = 11;
       	lPowerUpFXGO.transform.localScale = Vector3.one;
       	lPowerUpFXGO.transform.eulerAngles = new Vector3(-90, 0, 0);
    }

    private void IdleCase(GridCell aCase, GridOverlay aOverlay)
    {
        aCase.GotoIdle();
        aCase.Button.isEnabled = true;
        aCase.Glow.SetActive(true);
    }

    /// <summary>
    /// Also reactivates the overlay, which a void cell hides, and clears the glow type through
    /// SetDisplay.
    /// </summary>
    private void ResetCase(GridCell aCase, GridOverlay aOverlay)
    {
        aCase.ResetDisplay();
        aOverlay.gameObject.SetActive(true);
        aCase.Glow.SetDisplay(EGlowType.None, 0);
    }

    #endregion

	/// <summary>
	/// Allow to retrieve the gridcase world position which is necessary for fx
	/// </summary>
	/// <returns>The position.</returns>
	/// <param name="aColumn">A column.</param>
	/// <param name="aLine">A line.</param>
	/// <param name="relativeCamera">related to this Camera you can specify a camera </param>
	public Vector3 GetCasePosition(int aColumn, int aLine, Camera relativeCamera = null)
	{
		// Needs a cell at that position; a slot emptied by ReleaseCase makes this throw a
		// NullReferenceException.
		Vector3 casePosition = mVisualGrid[aColumn, aLine].transform.position;
        if (relativeCamera != null)
        {
            // With a camera given, the world position is converted from the multisprite camera's
            // view to that camera's.
            casePosition = m_MultispriteCamera.TranslatePointToCamera(casePosition, relativeCamera);
        }
        return casePosition;
	}

}
