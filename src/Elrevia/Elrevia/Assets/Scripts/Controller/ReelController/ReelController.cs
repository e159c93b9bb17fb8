/*
 * Coordinates the five-reel spin: it wires ReelModel events to ReelView and starts spins after
 * checking the grid for missed daubs. It counts reel completions until all five have settled
 * before raising OnSpinCompleted. It also answers grid daubs by reserving a reel whose value fits,
 * and sets up the special tile controller, whose daub and refresh events reserve a reel and then
 * either respin it or end its animation. Pausing and resuming go to both view and model.
 */
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class ReelController : BaseController
{
    public const int SET_LENGTH = 2;
    public const int NUMBER_LENGTH = 15;
    public const int SPECIAL_LENGTH = 8;

    public event System.Action OnInitializationComplete;
    public event System.Action OnSpinCompleted;

    // la grille, utile pour valider si la réponse et disponible
    public GridController m_GridController;

    public MatchController m_PlayTestController;

    /// <summary>
    /// True from OnSpin or DoFirstSpin until EndSpin has counted five completions; it blocks a
    /// second OnSpin meanwhile.
    /// </summary>
    private bool mIsSpinning;
    /// <summary>
    /// Number of reels that have reported completion in the current spin.
    /// </summary>
    private int mWaitAllEndSpin;
    /// <summary>
    /// Set when all reels spin and cleared together with mIsSpinning when the fifth reel completes.
    /// </summary>
    private bool mIsFullSpin;

    /// <summary>
    /// Reel type strings compared with the model's reel type values.
    /// </summary>
    public const string NUMBER_NAME = "Number";
    public const string SPECIAL_NAME = "Special";

    /// <summary>
    /// Undoes the subscriptions made in OnStart and InitializeModel and destroys the special tile
    /// controller singleton.
    /// </summary>
    protected override void Destroy()
    {
        AbstractSingleton<SpecialTileController>.Instance.OnDaubCompleted -= OnRefreshReelEvent;
        AbstractSingleton<SpecialTileController>.Instance.OnReelRefresh -= OnRefreshReelEvent;
        AbstractSingleton<SpecialTileController>.DestroyInstance();

        // Remove Events
        if (mModel != null)
        {
            TypedModel.OnReelSpin -= TypedView.OnReelSpin;
            TypedModel.OnReelUpdate -= OnReelUpdate;
            TypedModel.OnReelLock -= OnReelLock;
        }

        m_GridController = null;
        OnInitializationComplete = null;
    }

    protected override void OnStart()
    {
        mIsSpinning = false;
        // The special tile controller receives the model, grid and view before its events are
        // hooked.
        AbstractSingleton<SpecialTileController>.Instance.Initialize(TypedModel, m_GridController, TypedView);
        AbstractSingleton<SpecialTileController>.Instance.OnDaubCompleted += OnRefreshReelEvent;
        AbstractSingleton<SpecialTileController>.Instance.OnReelRefresh += OnRefreshReelEvent;
        if (OnInitializationComplete != null)
        {
            OnInitializationComplete();
        }
    }

    public bool IsFullSpin
    {
        get { return mIsFullSpin; }
    }

    public bool IsSpinning
    {
        get { return mIsSpinning; }
    }

    public bool IsReelSpinning(int index)
    {
        return TypedView.IsReelSpinning(index);
    }

    public void DisableSpinButton()
    {
        TypedView.DisableSpinButton();
    }

    //-------------------------------------------------------------------------------
    // Override
    protected override void CreateModel()
    {
        mModel = new ReelModel();
    }

    /// <summary>
    /// Model events are hooked after base initialization; spin events go directly to the view.
    /// </summary>
    protected override void InitializeModel()
    {
        base.InitializeModel();

        // Add events
        if (mModel != null)
        {
            TypedModel.OnReelSpin += TypedView.OnReelSpin;
            TypedModel.OnReelUpdate += OnReelUpdate;
            TypedModel.OnReelLock += OnReelLock;
        }
    }

    protected override void OnModelUpdated()
    {
        base.OnModelUpdated();
    }

    //-------------------------------------------------------------------------------
    // Public method
    public ReelView TypedView
    {
        get { return mView as ReelView; }
    }

    public ReelModel TypedModel
    {
        get { return mModel as ReelModel; }
    }

    public void PauseReel()
    {
        TypedView.PauseReelAnimation();
        TypedModel.SetPause(true);
    }

    public void ResumeReel()
    {
        TypedView.ResumeReelAnimation();
        TypedModel.SetPause(false);
    }

    //-------------------------------------------------------------------------------
    // Private method
    private void OnFirstSpin()
    {

        // stop listen
        mModel.OnModelUpdated -= OnFirstSpin;

        // turn on the time,
        AbstractSingleton<GameTimerController>.Instance.StartDurationMonitoring();
        AbstractSingleton<GameTimerController>.Instance.Resume(true);
    }

    protected void OnReelUpdate(int aIndex)
    {
        TypedView.OnReelUpdate(mModel, aIndex);
    }

    /// <summary>
    /// Called per reel once its animation has settled: special tile effects and power-ups react to
    /// that reel, then the reel counts toward the end of the spin.
    /// </summary>
    public void OnReelAnimationComplete(int aIndex)
    {
        // On applique les effets spéciaux lié à la case
        AbstractSingleton<SpecialTileController>.Instance.ProcessEffect(aIndex);

        AbstractSingleton<GamePowerUpController>.Instance.OnReelUpdated(aIndex);

        // End all 5 spin
        EndSpin();
    }

    private void EndSpin()
    {
        mWaitAllEndSpin += 1;
        // The spin is done only after five reports; after reels 0 to 3 the counter is 4 and
        // nothing happens, and the fifth report stops the loop sound, resets the counter and
        // raises OnSpinCompleted.
        if (mWaitAllEndSpin == 5)
        {
            mIsSpinning = false;
            mWaitAllEndSpin = 0;
            AudioManager.Instance.StopSound(ESoundId.SpinLoop.ToString());
            mIsFullSpin = false;
            if (OnSpinCompleted != null)
            {
                OnSpinCompleted();
            }
        }
    }

    protected void OnReelLock(int aIndex)
    {
        TypedView.OnReelUpdate(mModel, aIndex);
    }

    /// <summary>
    /// Reserves the reel so the next spin does not count it as a missed daub; with the reel respin
    /// modifier an index from 0 to 4 is respun, otherwise the view ends that reel's animation.
    /// </summary>
    private void OnRefreshReelEvent(int aReel)
    {
        TypedModel.SetReelReservationAt(aReel, true);

        if (MatchLauncher.GameplayModifier != null && MatchLauncher.GameplayModifier.MatchModifierType == EMatchModifierType.GameplayReelRespin)
        {
            if (aReel >= 0 && aReel < 5)
            {
                TypedModel.SpinReelAt(aReel);
            }
        }
        else
        {
            TypedView.EndReelAnimation(aReel);
        }
    }

    // 2 façon d'initié un spin.
    // 1 - l'utilisateur clic sur le bouton spin
    // 2 - l'utilisateur a une case spéciale 'spin'
    //

    public void OnSpin()
    {
        if (mIsSpinning)
        {
            return;
        }

        AbstractSingleton<GamePowerUpController>.Instance.OnSpinTriggered();

        m_GridController.OnPlayerSpin();

        mIsFullSpin = true;
        mWaitAllEndSpin = 0;

        //Process for missed daubs
        List<GameData.Pos> lPositions = new List<GameData.Pos>();
        // A number reel that was never reserved is a missed daub if the grid has a line for its
        // value; ValidateMissedDaubFor returns -1 when there is none.
        for (int i = 0; i < 5; i++)
        {
            //If a number has been rolled, but has not been reserved (by a spin for example)
            if ((TypedModel.GetReelTypeValueAt(i) == NUMBER_NAME) && !TypedModel.GetReelReservationAt(i))
            {
                int lLine = m_GridController.ValidateMissedDaubFor(i, GetReelValueAt(i));
                if (lLine != -1)
                {
                    lPositions.Add(new GameData.Pos(i, lLine));
                }
            }
        }

        // Any missed daub penalizes the boost meter and, under the blocker penalty modifier, marks
        // those grid positions; no miss at all counts as a perfect spin.
        if (lPositions.Count > 0)
        {
            AbstractSingleton<BoostMeterController>.Instance.OnMissedDaub();

            if (MatchLauncher.GameplayModifier != null && MatchLauncher.GameplayModifier.MatchModifierType == EMatchModifierType.GameplayBlockerPenalty)
            {
                m_GridController.SetPenaltyOn(lPositions);
            }
        }
        else
        {
            AbstractSingleton<BoostMeterController>.Instance.OnPerfectSpin();
        }

        MatchLauncher.StatsTracker.Spins++;
        mIsSpinning = true;
        TypedModel.SpinReel();
    }

    public void OnSpinButtonClicked(GameObject aGameObject)
    {
        if (m_PlayTestController.TypedModel.IsTimerOver)
        {
            return;
        }

        OnSpin();
    }

    /// <summary>
    /// Starts the opening spin without the missed daub check or the spin count; OnFirstSpin starts
    /// the game timer on the model's next update and unsubscribes itself.
    /// </summary>
    public void DoFirstSpin()
    {
        mModel.OnModelUpdated += OnFirstSpin;
        mIsFullSpin = true;
        mIsSpinning = true;
        TypedModel.SpinReel();
    }

    /*
	Indique la soltion à utilisé comme spin. 
	 */

    public int FindAvailableReelForCase(int aColumn, int aLine, int aCaseValue)
    {
        // Finds a reel that can serve a daub at aColumn and reserves it. The same column wins
        // first if it is a number equal to aCaseValue or a non-number with value 0 or 2, and
        // otherwise the first available special reel with value 1 does. Returns the reel index or
        // -1; for a daub of 12 in column 3 with reel 3 showing 12, it reserves and returns 3.
        string lReelType;
        int lReelValue = TypedModel.GetReelValueAt(aColumn);

        // validation si la position ou l'utilsateur à daub est un disponible maintenant.
        // comme c'est une réponse, pas besoin de vérifier la grille, c'est sensé existé.
        if (TypedModel.GetIsReelAvailable(aColumn))
        {
            lReelType = TypedModel.GetReelTypeValueAt(aColumn);
            if (lReelType == NUMBER_NAME)
            {
                if (lReelValue == aCaseValue)
                {
                    TypedModel.SetReelReservationAt(aColumn, true);
                    return aColumn;
                }
            }
            else
            {
                if ((lReelValue == 0) || (lReelValue == 2))
                {
                    TypedModel.SetReelReservationAt(aColumn, true);
                    return aColumn;
                }
            }
        }

        // via les reels special
        for (int i = 0; i < 5; ++i)
        {
            lReelType = TypedModel.GetReelTypeValueAt(i);
            if (lReelType == SPECIAL_NAME && TypedModel.GetIsReelAvailable(i))
            {
                lReelValue = TypedModel.GetReelValueAt(i);
                if (lReelValue == 1)
                {
                    TypedModel.SetReelReservationAt(i, true);
                    return i;
                }
            }
        }

        return -1;
    }

    public bool IsReelAvailable(int aIndex)
    {
        return TypedModel.GetIsReelAvailable(aIndex);
    }

    /// <summary>
    /// Undoes a reservation made by FindAvailableReelForCase or OnRefreshReelEvent.
    /// </summary>
    public void RemovePendingReelReservation(int aIndex)
    {
        TypedModel.SetReelReservationAt(aIndex, false);
    }

    public int GetReelValueAt(int aIndex)
    {
        // Returns -1 when no model exists yet.
        if (TypedModel == null)
        {
            return -1;
        }

        return TypedModel.GetReelValueAt(aIndex);
    }

    public bool IsReelNumberAt(int aIndex)
    {
        return TypedModel.GetReelTypeValueAt(aIndex) == NUMBER_NAME;
    }

    public bool IsReelSpecialAt(int aIndex)
    {
        return TypedModel.GetReelTypeValueAt(aIndex) == SPECIAL_NAME;
    }
}
