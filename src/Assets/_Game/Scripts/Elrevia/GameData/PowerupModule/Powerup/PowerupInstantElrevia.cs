using System.Collections.Generic;
using UnityEngine;
using static GameData;

/// <summary>
/// Instant Elrevia daubs all cases of a selected lines. That line will be glowing while selecting tiles to daub.
/// </summary>
public class PowerupInstantElrevia : AbstractPowerUp, IUpdatable
{
    private List<GameData.Pos>                  mGlowPosition;
    private int                                 mPendingColumn;
    private int                                 mPendingLine;
    private Rect                                mGridBounds;
    private bool                                mIsMousePressed;

    // Constructor.
    public PowerupInstantElrevia(GridController aGridController, ReelController aReelController)
        : base(EPowerUpType.InstaSlingo, aGridController, aReelController)
    {
        mGlowPosition = new List<GameData.Pos>();
    }

    public override void Destroy()
    {
        UpdateManager.Instance.Unregister(this);
        base.Destroy();
    }

    //////////////////////////////////////////////////////////////////////////
    public override int DurationRemaining
    {
        // -1 marks this as a one-shot powerup with no spin or time duration.
        get { return -1; }
    }

    protected override EPowerUpType PowerupType
    {
        get { return EPowerUpType.InstaSlingo; }
    }

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// In the instant elrevia case, we have to wait for user input.
    /// </summary>
    public override void Activate()
    {
        // Overrides the base activation. Nothing is consumed here; consumption waits until the
        // player clicks a glowing case in CaseDaubed.
        mIsActive = true;
        // The bounds are captured once, and Input.mousePosition is tested against them in screen
        // coordinates.
        mGridBounds = mGridController.GetGridBounds();
        AddInstantElreviaGlow();
        UpdateManager.Instance.Register(this);
    }

	/// <summary>
	/// Left empty so no pre-consume step runs before the player picks a line.
	/// </summary>
	protected override void OnPreConsume()
	{}

	public void OnUpdate()
    {
        // If we just touched the screen...
        if (Input.GetMouseButtonDown(0))
        {
            // A press outside the grid cancels immediately. A press inside arms the release check
            // below.
            mIsMousePressed = true;
            // ... but outside of the grid -> cancel powerup
            if (!mGridBounds.Contains(Input.mousePosition))
            {
                mIsActive = false;
                mIsMousePressed = false;
                RemoveCurrentGlow();
                UpdateManager.Instance.Unregister(this);
            }
        }
        // If we realesed the screen...
        else if (mIsMousePressed && Input.GetMouseButtonUp(0)) 
		{
            // A release outside the grid after a press inside also cancels.
            mIsMousePressed = false;
            // ... but outside of the grid -> cancel powerup
            if (!mGridBounds.Contains(Input.mousePosition))
            {
                mIsActive = false;
                RemoveCurrentGlow();
                UpdateManager.Instance.Unregister(this);
            }
        }
    }

	/// <summary>
	/// Called when the powerup has been consumed and is activated.
	/// </summary>
	protected override void OnPowerupActivationComplete()
	{
		// Cleared before the animation is dispatched, so the powerup is no longer active while the
		// daub animates.
		mIsActive = false;
		// Trigger an animation to display.
		InstantSlingoAnimation lInstantElreviaAnimation = new InstantSlingoAnimation(mPendingColumn, mPendingLine);
		lInstantElreviaAnimation.GridController = mGridController;
		DispatchNewAnimation(lInstantElreviaAnimation);
	}

	/// <summary>
	/// Process the daud if it's on an available line.
	/// </summary>
	/// <param name="aColumn">column.</param>
	/// <param name="aLine">line.</param>
	public override void CaseDaubed(int aColumn, int aLine)
    {
        // Not on glow... add it.
        if (!mGlowPosition.Contains(new GameData.Pos(aColumn, aLine)))
        {
            // Daub the case.
            mGridController.ProcessGridClick(aColumn, aLine);

            // Add new glow.
            AddInstantElreviaGlow(aColumn, aLine);
        }
        // On Glow... remove it!
        else
        {
            // Clicking a glowing case commits: glows and input handling stop, and its column and
            // line become the animation target.
            RemoveCurrentGlow();
            mIsMousePressed = false;
            UpdateManager.Instance.Unregister(this);
            mPendingColumn = aColumn;
            mPendingLine = aLine;
            OnPowerupActivationComplete();

			// Consume it locally and in the inventory.
			mRemainingQuantity--;
			// Consumed exactly once per commit, in the local count, the challenge stats and the
			// inventory.
			LocalChallengeData lChallenge = LocalSaveManager.Instance.ChallengeData;
			lChallenge.ConsumedPowerUps.InstantSlingo++;
			lChallenge.Save();
			InventoryModule.Instance.ConsumePowerUpInInventory(PowerupType, 1);
        }
    }

    /// <summary>
    /// Refreshes the current glow on a collapse.
    /// </summary>
    public override void Collapse()
    {
        // Glows are rebuilt because a collapse can change which cases are clear.
        RemoveCurrentGlow();
        AddInstantElreviaGlow();
    }

    /// <summary>
    /// Adds the glow on all available cases of the valid lines.
    /// </summary>
    private void AddInstantElreviaGlow()
    {
        GridCase lCase = null;
        GridCaseProperty lCaseProp = null;
        List<GameData.Pos> lCases = new List<GameData.Pos>();

        // Lines are rows. Only clear, non-pattern cases glow, and any void cell disqualifies the
        // row.
        for (int line = 0; line < 5; ++line)
        {
            for (int column = 0; column < 5; ++column)
            {
                lCase = mGridController.GetCase(column, line);
                lCaseProp = mGridController.GetCaseProperty(column, line);
                // A line holding a void cell is not valid...
                if (lCaseProp.IsVoidCell)
                {
                    // A void cell empties lCases and skips the rest of that row.
                    lCases.Clear();
                    break;
                }
                else if (lCase.Status == EGridCaseStatus.Clear && (!lCaseProp.IsPattern))
                {
                    lCases.Add(new GameData.Pos(column, line));
                }
            }
            mGlowPosition.AddRange(lCases);
        }

        if (mGlowPosition.Count > 0)
        {
            mGridController.SetCaseGlow(EGlowType.PowerUpInstantSlingo, mGlowPosition, true);
        }
    }

    /// <summary>
    /// Single-case variant used after a daub. It adds the case only if its row holds no void cell.
    /// </summary>
    private void AddInstantElreviaGlow(int aColumn, int aLine)
    {
        GridCase lCase = mGridController.GetCase(aColumn, aLine);
        GridCaseProperty lCaseProp = mGridController.GetCaseProperty(aColumn, aLine);

        for (int column = 0; column < 5; ++column)
        {
            if (mGridController.GetCaseProperty(column, aLine).IsVoidCell)
            {
                return;
            }
        }

        List<GameData.Pos> lCases = new List<GameData.Pos>();
        if (lCase.Status == EGridCaseStatus.Clear && (!lCaseProp.IsVoidCell) && (!lCaseProp.IsPattern))
        {
            lCases.Add(new GameData.Pos(aColumn, aLine));
            mGlowPosition.Add(lCases[0]);
        }

        if (lCases.Count > 0)
        {
            mGridController.SetCaseGlow(EGlowType.PowerUpInstantSlingo, lCases, true);
        }
    }

    private void RemoveCurrentGlow()
    {
        if (mGlowPosition.Count > 0)
        {
            mGridController.SetCaseGlow(EGlowType.PowerUpInstantSlingo, mGlowPosition, false);
            // Emptying the list makes every later Contains check in CaseDaubed miss.
            mGlowPosition.Clear();
        }
    }
}
