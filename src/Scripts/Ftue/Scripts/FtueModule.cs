/*
 * Runs the first-time tutorial queue. ValidateTutorialStep skips steps already marked done,
 * creates the class named by the step's TutorialAttribute and queues it; the head of the queue is
 * shown in a tutorial popup. When the head raises OnTutorialCompleted, the step is marked done and
 * saved, BI events are logged, the step is disposed and the popup closed, and the next step starts
 * unless the finished one may not be queued. The first start preloads character, bubble and hand
 * prefabs before showing. LoadTutorialStatus must run before ValidateTutorialStep, because the
 * status dictionary stays null until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using ObreVik;

public class FtueModule : AbstractModule<FtueModule>
{
    /// <summary>
    /// When false, ValidateTutorialStep refuses every step; IsTutorialEnabled returns this flag.
    /// </summary>
    public bool m_TutorialNotCompleted = true;
    public bool m_TutorialEnabled = true;
    /// <summary>
    /// Added to both width and height of the screen hole; a 100 by 40 target gives a 155 by 95
    /// rect.
    /// </summary>
    protected int mTutorialHoldSizeOffset = 55;

    private AbstractCheat mSkipTutorialCheat;
    /// <summary>
    /// Step to completed flag; a step with no entry counts as not completed.
    /// </summary>
    private Dictionary<ETutorial, bool> mTutorialStepStatus;
    /// <summary>
    /// Queue of created steps; index 0 is the one shown, and later entries wait until it completes.
    /// </summary>
    private List<AbstractTutorial> mActiveTutorialList;
    private bool mIsTutorialBlocked = false;
    /// <summary>
    /// Set when a step is accepted and cleared by a tutorial's Cancel, CompleteAction or
    /// CancelAction, not by step completion here.
    /// </summary>
    private bool mTutorialInProgress;

    /// <summary>
    /// Set before preloading finishes, so only the first StartTutorial preloads; later starts show
    /// the popup directly.
    /// </summary>
    private bool mIsPreloadingDone;

    protected override void HandleModuleReady()
    {
        mActiveTutorialList = new List<AbstractTutorial>();
    }

    protected override void HandleTemplateFilesUpdated()
    {
        LoadTutorialStatus();
    }

    protected override void HandleUserSignedOut() { }

    /// <summary>
    /// Retrieves all saved data for tutorials,
    /// true = already completed
    /// false = not completed yet, will be fire when called
    /// </summary>
    public void LoadTutorialStatus()
    {
        mTutorialStepStatus = MonoSingleton<LocalSaveManager>.Instance.TutorialData.TutorialStepStatus;
    }

    public bool IsTutorialStepInProgress
    {
        get
        {
            return mActiveTutorialList.Count == 0 ? false : true;
        }
    }
    public bool IsTutorialInProgress
    {
        get
        {
            return mTutorialInProgress;
        }
        set
        {
            mTutorialInProgress = value;
        }
    }
    public bool BlockTutorial
    {
        get
        {
            return mIsTutorialBlocked;
        }
        set
        {
            mIsTutorialBlocked = value;
        }
    }
    
    public bool IsTutorialCompleted(ETutorial aTutorial)
    {
        bool wResult = false;
        mTutorialStepStatus.TryGetValue(aTutorial, out wResult);
        return wResult;
    }
    
    /// <summary>
    /// Checks the integer values 1 to 45 cast to ETutorial and stops at the first not marked
    /// completed; a value with no saved entry counts as not completed.
    /// </summary>
    public bool IsAllTutorialCompleted()
    {
        for (int i = 1; i < 46; i++)
        {
            if (BelmeZa.MonoSingleton<FtueModule>.Instance.IsTutorialCompleted((ETutorial)i) == false)
            {
                return false;
            }                
        }
        return true;
    }

    public bool IsTutorialEnabled { get { return m_TutorialNotCompleted; } }

    /// <summary>
    /// Unsubscribes and empties the queue without disposing the dropped steps or closing the popup.
    /// </summary>
    public void ClearTutorialQueue()
    {
        foreach (var tutorial in mActiveTutorialList)
        {
            tutorial.OnTutorialCompleted -= OnTutorialStepCompleted;
        }

        mActiveTutorialList.Clear();
    }

    public ETutorial GetCurrentActiveTutorial()
    {
        if(mActiveTutorialList.Count == 0)
        {
            return ETutorial.None;
        }

        return mActiveTutorialList[0].TutorialType;
    }

    /// <summary>
    /// A null camera leaves the rect at zero; otherwise the target's screen position and padded
    /// size are passed as the only constructor argument, so the step class needs a constructor
    /// taking a Rect.
    /// </summary>
    public AbstractTutorial InitTutorialFromScreen(ETutorial tutorialType, UnityEngine.Vector3 targetPosition, int width, int height, UnityEngine.Camera camera)
    {
        var rect = new Rect();
        if (camera != null)
        {
            var worldToScreenPosition = camera.WorldToScreenPoint(targetPosition);
            rect = new Rect(worldToScreenPosition.x, worldToScreenPosition.y, width + mTutorialHoldSizeOffset, height + mTutorialHoldSizeOffset);
        }

        return ValidateTutorialStep(tutorialType, new object[] { rect });
    }

    /// <summary>
    /// Returns null when tutorials are off or blocked, for None, or for a step already completed;
    /// an unseen step is recorded as not completed and then created. The args are passed to the
    /// step class constructor, so they must match one of its signatures.
    /// </summary>
    public AbstractTutorial ValidateTutorialStep(ETutorial tutorialStep, params object[] args)
    {
        //Checks if Tutorial and Tutorial Blocking is Enabled
        if (m_TutorialNotCompleted == false || mIsTutorialBlocked == true)
        {
            return null;
        }

        //if ETutorial enum = ETutorial.None then return null, means no message will be passed can be ignored
        if (tutorialStep == ETutorial.None)
        {
            return null;
        }

        //Recheck if the step is new or not, just in case wrong data was passed in this function.
        bool hasCompleted;
        if (!mTutorialStepStatus.TryGetValue(tutorialStep, out hasCompleted))
        {
            mTutorialStepStatus.Add(tutorialStep, false);
        }
        else
        {
            if (hasCompleted)
            {
                return null;
            }
        }

        IsTutorialInProgress = true;

        //Check if Step has a Class reference
        var attribute = tutorialStep.GetAttribute<TutorialAttribute>();
        if (attribute == null || attribute.TutorialLogicType == null)
        {
            throw new InvalidOperationException("No tutorial logic type for " + tutorialStep);
        }

        //Create tutorial step class and subscribe to it
        var isFirstStep = mActiveTutorialList.Count == 0;

        // Only the first queued step starts right away; a step added behind others waits until
        // those ahead of it complete.
        AbstractTutorial tutorialInstance = System.Activator.CreateInstance(attribute.TutorialLogicType, args) as AbstractTutorial;

        tutorialInstance.OnTutorialCompleted += OnTutorialStepCompleted;

        //Add it to data queue
        mActiveTutorialList.Add(tutorialInstance);

        //If this is the first step that is coming, init it immediately
        if (isFirstStep)
        {
            StartTutorial();
        }

        return tutorialInstance;
    }

    /// <summary>
    /// Resets the tutorial progress saved on this device only
    /// </summary>
    public void ResetTutorialsLocalOnly()
    {
        // Saving and then reloading makes the status dictionary match the cleared save data.
        MonoSingleton<LocalSaveManager>.Instance.TutorialData.Clear();
        MonoSingleton<LocalSaveManager>.Instance.TutorialData.Save();
        MonoSingleton<FtueModule>.Instance.LoadTutorialStatus();
    }

    /// <summary>
    /// Resets the tutorial progress locally and on the profile
    /// </summary>
    public void ResetTutorial()
    {
        ResetTutorialsLocalOnly();
        MonoSingleton<ProfileModule>.Instance.TutorialReset();
    }

    /// <summary>
    /// Always finishes the head of the queue, whether its OnTutorialCompleted or the skip cheat
    /// called it. CanBeQueued is read before Dispose. Example: with queue [A, B], if A can be
    /// queued B starts next; if not, B is unsubscribed and dropped without being marked done, so a
    /// later ValidateTutorialStep for B creates it again.
    /// </summary>
    private void OnTutorialStepCompleted()
    {
        var completedTutorialStep = mActiveTutorialList[0].TutorialType;

        mActiveTutorialList[0].OnTutorialCompleted -= OnTutorialStepCompleted;
        mTutorialStepStatus[completedTutorialStep] = true;
        MonoSingleton<LocalSaveManager>.Instance.TutorialData.UpdateTutorialStep(completedTutorialStep, true);
        MonoSingleton<LocalSaveManager>.Instance.TutorialData.Save();

        //Complete BI - TutorialEnd
        var name = completedTutorialStep.ToString() + "End";
        var extension = VELNOROHandler.GetSharedExtensionData();
        extension.Add("name", name);
        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.Tutorial, name, "-", "-", extension);

        var cancelTutorial = false;
        if(!mActiveTutorialList[0].CanBeQueued())
        {
            cancelTutorial = true;
        }

        mActiveTutorialList[0].Dispose();
        mActiveTutorialList.RemoveAt(0);

        StopTutorial();

        if(IsAllTutorialCompleted())
        {
            MonoSingleton<ProfileModule>.Instance.TutorialComplete();
        }

        if (mActiveTutorialList.Count > 0 && cancelTutorial == false)
        {
            StartTutorial();
        }
        else
        {
            ClearTutorialQueue();
        }
    }

    /// <summary>
    /// Registers a skip cheat for this step; StopTutorial removes it, so each start adds one and
    /// each completion takes it away.
    /// </summary>
    private void StartTutorial()
    {
        //Cheat: Skip the current Tutorial step
        mSkipTutorialCheat = CheatModule.Instance.AddCheat(ECheatSection.Game, CheatCallback.Create("Skip Tutorial", ()=> { OnTutorialStepCompleted(); }));

        //Start BI
        var name = mActiveTutorialList[0].TutorialType.ToString() + "Start";
        var extension = VELNOROHandler.GetSharedExtensionData();
        extension.Add("name", name);
        // The UI view index is the count of completed steps plus one, so with 3 completed the
        // event is "ftue - 4".
        var completedTutorialStep = mTutorialStepStatus.Select(m => m).Where(k => k.Value == true);
        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.Tutorial, name, "-", "-", extension);
        MonoSingleton<AdModule>.Instance.PellaNoBI.LogEvent(EGHBIEvent.UiView, "ftue - " + (completedTutorialStep.Count() + 1), "ftue", "-", extension);

        if (mIsPreloadingDone)
        {
            var data = new TutorialPopupData();
            // The popup gets the queue itself, so it sees steps added or removed later.
            data.ActiveTutorialList = mActiveTutorialList;
            PopupManager.Instance.ShowPopup(data);
        }
        else
        {
            mIsPreloadingDone = true;
            PreloadTutorial();
        }
    }

    /// <summary>
    /// Each ETutorialCharacter value must carry a TutorialCharacterAttribute for its prefab to be
    /// pooled. The pool loads one of each character plus two bubble and two hand prefabs, then
    /// OnPoolLoaded shows the popup.
    /// </summary>
    private void PreloadTutorial()
    {
        var enumValues = (ETutorialCharacter[])Enum.GetValues(typeof(ETutorialCharacter));
        {
            TutorialCharacterAttribute attribute;
            var count = enumValues.Length;
            for (int i = 0; i < count; i++)
            {
                var character = enumValues[i];
                attribute = character.GetAttribute<TutorialCharacterAttribute>();
                RData rData = SlingoPoolManager.Instance.GetRData(attribute.CharacterPath, attribute.CharacterName, typeof(GameObject));
                SlingoPoolManager.Instance.PopupPool.AddPool(rData, 1, EPoolType.DefaultPool.PoolOption);
            }
        }

        RData rDataBubble = SlingoPoolManager.Instance.GetRData("Prefabs/Common/Tutorial", "TutorialBubbleLeft", typeof(GameObject));
        SlingoPoolManager.Instance.PopupPool.AddPool(rDataBubble, 1, EPoolType.DefaultPool.PoolOption);
        rDataBubble = SlingoPoolManager.Instance.GetRData("Prefabs/Common/Tutorial", "TutorialBubbleRight", typeof(GameObject));
        SlingoPoolManager.Instance.PopupPool.AddPool(rDataBubble, 1, EPoolType.DefaultPool.PoolOption);

        RData rDataHand = SlingoPoolManager.Instance.GetRData("Prefabs/Common/Tutorial", "TutorialHandShow", typeof(GameObject));
        SlingoPoolManager.Instance.PopupPool.AddPool(rDataHand, 1, EPoolType.DefaultPool.PoolOption);
        rDataHand = SlingoPoolManager.Instance.GetRData("Prefabs/Common/Tutorial", "TutorialHandTouch", typeof(GameObject));
        SlingoPoolManager.Instance.PopupPool.AddPool(rDataHand, 1, EPoolType.DefaultPool.PoolOption);

        SlingoPoolManager.Instance.PopupPool.Load(OnPoolLoaded);
    }

    private void OnPoolLoaded(PoolGroup aPoolGroup)
    {
        TutorialPopupData data = new TutorialPopupData();
        data.ActiveTutorialList = mActiveTutorialList;
        PopupManager.Instance.ShowPopup(data);
    }

    /// <summary>
    /// Called after every completed step, so the popup closes even when another step follows;
    /// StartTutorial then opens it again.
    /// </summary>
    private void StopTutorial()
    {
        //Cheat: Remove Skip Tutorial
        MonoSingleton<CheatModule>.Instance.RemoveCheat(mSkipTutorialCheat);
        mSkipTutorialCheat = null;

        PopupManager.Instance.ClosePopupByType(EScreens.Popup.TutorialPopupScreen);
    }
}
