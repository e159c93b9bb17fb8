using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// This is the main class for the Cheat System.
/// </summary>
public class CheatModule : AbstractModule<CheatModule>
{
	// ------------------------------------
	// Public Properties Module Events
	// ------------------------------------
	public RData				m_CheatScreenRData;

	// -------------------------------
	// Constructor
	// -------------------------------
	public CheatModule()
	{
	}
	
	protected override void HandleModuleReady()
	{
	}

	protected override void HandleTemplateFilesUpdated()
	{
	}
	
	protected override void HandleUserSignedOut()
	{
	}

	// --------------
	// Public Methods
	// --------------
	public void ToggleCheatConsole()
	{
	}
    
	public AbstractCheat AddCheat(ECheatSection aCheatSection, AbstractCheat aCheat)
	{
        return null;
	}

	public AbstractCheat RemoveCheat(AbstractCheat aCheat)
	{
        return null;
	}
}

/// <summary>
/// Represents a section in the Cheat Menu.
/// </summary>
public class CheatSection : IDestroyable
{
	// -------------------
	// Private Properties
	// -------------------
	private ECheatSection		mCheatSection;
	/// <summary>
	/// Null after Destroy.
	/// </summary>
	private List<AbstractCheat>	mAbstractCheatList;

	// -------------------
	// Constructor
	// -------------------	
	/// <summary>
	/// Initializes a new abstract cheat section.
	/// </summary>
	public CheatSection(ECheatSection aCheatSection)
	{
		mCheatSection = aCheatSection;
		mAbstractCheatList = new List<AbstractCheat>();
	}

    /// <summary>
    /// Destroys this instance.
    /// </summary>
	public void Destroy()
	{
		mAbstractCheatList.Clear();
		mAbstractCheatList = null;
	}
	
	/// <summary>
	/// Retrieves the cheat list.
	/// </summary>
	/// <value>
	/// List of cheats.
	/// </value>
	public List<AbstractCheat> CheatList
	{
		get { return mAbstractCheatList; }
	}

    /// <summary>
    /// Retrieves the cheat section.
    /// </summary>
    /// <value>
    /// The cheat section.
    /// </value>
	public ECheatSection Section
	{
		get { return mCheatSection; }
	}
	
	// --------------
	// Public Methods
	// --------------
	/// <summary>
	/// Adds the specified cheat.
	/// </summary>
	/// <param name="aCheat">The cheat.</param>
	public void AddCheat(AbstractCheat aCheat)
	{
		// Adding the same cheat twice is ignored. The section is stamped on the cheat only when it
		// is added, so a cheat added to two sections keeps the last one.
		if(!mAbstractCheatList.Contains(aCheat))
		{
			aCheat.CheatSection	= mCheatSection;
			mAbstractCheatList.Add(aCheat);
		}
	}
	
	/// <summary>
	/// Removes the specified cheat.
	/// </summary>
	/// <param name="aCheat">The cheat.</param>
	public void RemoveCheat(AbstractCheat aCheat)
	{
		if(mAbstractCheatList.Contains(aCheat))
		{
			mAbstractCheatList.Remove(aCheat);
		}
	}
}

/// <summary>
/// Abstract class for Cheat system. This class acts as an interface between the CheatModule
/// And its many types of cheat options.
/// </summary>
public abstract class AbstractCheat
{
	// -------------------
	// Private Properties
	// -------------------
	protected int			mUniqueId;
	protected string		mTitle;
	protected ECheatSection mCheatSection;
	/// <summary>
	/// Static counter shared by every cheat type: the first cheat built gets 1, the next 2, and so
	/// on.
	/// </summary>
	private static int		mUniqueIdProvider					= 1;

	// ---------------
	// Public Methods
	// ---------------
	/// <summary>
	/// Gets the type of the cheat.
	/// </summary>
	/// <value>
	/// The type of the cheat.
	/// </value>
	public abstract ECheatType CheatType {get;}
    
    /// <summary>
    /// Executes the cheat. 
    /// </summary>
    public abstract void Execute();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aTitle">The cheat title.</param>
    public AbstractCheat(string aTitle)
	{
		mUniqueId								= mUniqueIdProvider++;
		mTitle									= aTitle;
	}

    /// <summary>
    /// Retrieves the cheat title.
    /// </summary>
    /// <value>
    /// The cheat title.
    /// </value>
    public string Title
	{
		get { return mTitle; }
	}

    /// <summary>
    /// Retrieves the unique identifier.
    /// </summary>
    /// <value>
    /// The unique id.
    /// </value>
    public int UniqueId
	{
		get { return mUniqueId; }
	}
	
    /// <summary>
    /// Gets or sets the cheat section.
    /// </summary>
    /// <value>
    /// The cheat section.
    /// </value>
    public ECheatSection CheatSection
	{
		get{ return mCheatSection; }
		set{ mCheatSection = value; }
	}
}

/// <summary>
/// A special callback cheat.
/// </summary>
public class CheatCallback : AbstractCheat
{
    public delegate void CallbackDelegate();

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="aTitle">The cheat title.</param>
    public CheatCallback(string aTitle) : base(aTitle)
	{
	}

    /// <summary>
    ///     Watch to OnCallback-Event
    /// </summary>
    public event CallbackDelegate OnCallback;

    /// <summary>
    /// Creates a cheat callback and registers the callback delegate.
    /// </summary>
    /// <param name="aTitle">The cheat title.</param>
    /// <param name="aCallback">The callback delegate.</param>
    public static CheatCallback Create(string aTitle, CheatCallback.CallbackDelegate aCallback)
	{
		CheatCallback lCheatCallback	= new CheatCallback(aTitle);
		lCheatCallback.OnCallback		+= aCallback;
		
		return lCheatCallback;
	}

	/// <summary>
	/// Retrieves the cheat type.
	/// </summary>
	/// <value>
	/// The type of the cheat.
	/// </value>
	public override ECheatType CheatType
	{
		get
		{
			return ECheatType.Callback;
		}
	}
    
    /// <summary>
    /// Executes the cheat callback.
    /// </summary>
    public override void Execute()
    {
        // Without a subscriber Execute does nothing.
        if(OnCallback != null)
        {
            OnCallback.Invoke();
        }
    }
}

/// <summary>
/// A special Choice menu cheat. Has a list is cheats as its dependecy.
/// </summary>
public class CheatChoiceMenu : AbstractCheat
{
	/// <summary>
	/// mIsActive is the menu's own open state. Entries report their changes back through
	/// OnSubMenuStatusChange.
	/// </summary>
	private bool					mIsActive;
	private List<CheatSubMenu>		mSubCheat;
	private bool					mSelectFirstOnActivation;

    /// <summary> Constructor
    /// </summary>
    public CheatChoiceMenu(string aTitle, List<CheatSubMenu> aSubCheat, bool aSelectFirstOnActivation) : base(aTitle)
	{
		mIsActive						= false;
		mSubCheat						= aSubCheat;
	    mSelectFirstOnActivation = aSelectFirstOnActivation;
	    for (int i = 0; i < mSubCheat.Count; i++)
	    {
	        // Assignment replaces any earlier handler, so an entry shared by two menus reports
	        // only to the last one built. A null list throws here.
	        mSubCheat[i].OnSubMenuStatusChange = OnSubMenuChange;
	    }
    }

    /// <summary>
    /// Creates the specified cheat.
    /// </summary>
    /// <param name="aTitle">The cheat title.</param>
    /// <param name="aSubCheat">The dependecy list of active cheats.</param>
    /// <returns></returns>
    public static CheatChoiceMenu Create(string aTitle, List<CheatSubMenu> aSubCheat, bool aSelectFirstOnActivation)
	{
		CheatChoiceMenu lCheatChoiceMenu = new CheatChoiceMenu(aTitle, aSubCheat, aSelectFirstOnActivation);
		return lCheatChoiceMenu;
	}

    /// <summary>
    /// Retrieves the cheat type.
    /// </summary>
    /// <value>
    /// The type of the cheat.
    /// </value>
    public override ECheatType CheatType
	{
		get { return ECheatType.ChoiceMenu; }
	}

    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool IsActive
	{
		get { return mIsActive; }
	}

    /// <summary>
    /// Retrieves the cheat list.
    /// </summary>
    /// <value>
    /// The list of cheats.
    /// </value>
    public List<CheatSubMenu> SubCheatList
	{
		get { return mSubCheat; }
	}

    /// <summary>
    /// Executes this instance.
    /// </summary>
    public override void Execute()
    {
        // The state flips before Execute(bool) runs, so entries that call back into
        // OnSubMenuChange see the menu already open or closed.
        bool isActive = !mIsActive;
        mIsActive = !mIsActive;
        Execute(isActive);
    }

    private void Execute(bool aIsActive)
    {
        // Closing executes every active entry, which switches it off and fires its callback.
        if (!aIsActive)
        {
            for (int i = 0; i < mSubCheat.Count; i++)
            {
                if (mSubCheat[i].IsActive)
                {
                    mSubCheat[i].Execute();
                }
            }
        }
        else if (mSelectFirstOnActivation && mSubCheat.Count > 0)
        {
            // Opening may switch on the first entry. Its OnSubMenuChange sees the menu already
            // open and does not toggle it again.
            mSubCheat[0].Execute();
        }
    }

    /// <summary>
    /// An entry calls this before storing its new state. Activation opens the menu if needed, then
    /// switches off every other active entry, giving one active entry at a time.
    /// </summary>
    private void OnSubMenuChange(bool aIsActive)
    {
        if (aIsActive)
        {
            if(!mIsActive)
            {
                Execute();
            }

            for(int i=0;i<mSubCheat.Count; i++)
            {
                if(mSubCheat[i].IsActive)
                {
                    mSubCheat[i].OnSubMenuDeactivation();
                }
            }
        }
        else if (mIsActive)
        {
            // Switching off one entry marks the menu closed without touching the other entries.
            mIsActive = false;
        }
    }
}

/// <summary>
/// Represents a Cheat Input
/// </summary>
public class CheatInput : AbstractCheat
{
    private string mDefaultValue;
    public delegate void CallbackDelegate(string aInputValue);

    
    /// <summary> Constructor
    /// </summary>
    public CheatInput(string aTitle, string aDefaultValue) : base(aTitle)
    {
        mDefaultValue = aDefaultValue;
    }

    /// <summary>
    /// Callback for the Input
    /// </summary>
    public event CallbackDelegate OnCallback;

    /// <summary> 
    /// Create Input
    /// </summary>
    /// <param name="aTitle"></param>
    /// <param name="aDefaultValue"></param>
    /// <param name="aCallback"></param>
    /// <returns></returns>
    public static CheatInput Create(string aTitle, CheatInput.CallbackDelegate aCallback, string aDefaultValue)
    {
        CheatInput lCheatInput = new CheatInput(aTitle, aDefaultValue);
        lCheatInput.OnCallback += aCallback;

        return lCheatInput;
    }

    /// <summary>
    /// Returns the Cheat Type.
    /// </summary>
    public override ECheatType CheatType
	{
		get { return ECheatType.Input; }
	}

    /// <summary>
    /// Returns the Default Value.
    /// </summary>
    public string DefaultValue
    {
        get { return mDefaultValue; }
    }

    /// <summary>
    /// Executes this instance.
    /// </summary>
    public override void Execute()
    {
    }

    /// <summary>
    /// Executes Callback
    /// </summary>
    /// <param name="aInputString"></param>
    public void Execute(string aInputString)
    {
        // Only this overload delivers input. The parameterless Execute does nothing.
        if(OnCallback != null)
        {
            OnCallback.Invoke(aInputString);
        }
    }
}

/// <summary>
/// An entry of a choice menu cheat.
/// </summary>
public class CheatSubMenu : AbstractCheat
{
    public delegate void CallbackDelegate(bool aIsActive);

    /// <summary>
    /// Set by CheatChoiceMenu, not added to. It is invoked with the new state before mIsActive
    /// changes.
    /// </summary>
    public System.Action<bool> OnSubMenuStatusChange;
    private bool mIsActive;
    
    /// <summary> Constructor
    /// </summary>
    public CheatSubMenu(string aTitle, bool aIsActiveByDefault)
        : base(aTitle)
    {
        mIsActive = aIsActiveByDefault;
    }

    /// <summary>
    ///     Watch to OnCallback-Event
    /// </summary>
    public event CheatSubMenu.CallbackDelegate OnCallback;

    /// <summary>
    /// Creates the specified cheat.
    /// </summary>
    /// <param name="aTitle">The cheat title.</param>
    /// <param name="aCallback">The callback delegate.</param>
    /// <returns></returns>
    public static CheatSubMenu Create(string aTitle, CheatSubMenu.CallbackDelegate aCallback, bool aIsActiveByDefault)
    {
        CheatSubMenu lCheatSubMenu = new CheatSubMenu(aTitle, aIsActiveByDefault);
        lCheatSubMenu.OnCallback += aCallback;

        return lCheatSubMenu;
    }

    /// <summary>
    /// Retrieves the cheat type.
    /// </summary>
    /// <value>
    /// The type of the cheat.
    /// </value>
    public override ECheatType CheatType
    {
        // Reports the same type as CheatToggle, so code that switches on CheatType treats both
        // alike.
        get { return ECheatType.Toggle; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool IsActive
    {
        get { return mIsActive; }
    }

    /// <summary>
    /// Executes this instance.
    /// </summary>
    public override void Execute()
    {
        bool isActive = !mIsActive;
        // The parent is notified before mIsActive is stored, so its loop does not switch this
        // entry off again.
        if (OnSubMenuStatusChange != null)
        {
           OnSubMenuStatusChange(isActive);
        }
        
        mIsActive = isActive;

        if (OnCallback != null)
        {
            OnCallback(isActive);
        }
    }

    public void OnSubMenuDeactivation()
    {
        // This skips OnSubMenuStatusChange, so deactivation by the parent does not re-enter the
        // parent.
        mIsActive = false;

        if (OnCallback != null)
        {
            OnCallback(false);
        }
    }
}

/// <summary>
/// A special toggle cheat.
/// </summary>
public class CheatToggle : AbstractCheat
{
    public delegate void CallbackDelegate(bool aIsActive);

    private bool mIsActive;
    
    /// <summary> Constructor
    /// </summary>
    public CheatToggle(string aTitle, bool aIsActiveByDefault)
        : base(aTitle)
    {
        mIsActive = aIsActiveByDefault;
    }

    /// <summary>
    ///     Watch to OnCallback-Event
    /// </summary>
    public event CheatToggle.CallbackDelegate OnCallback;

    /// <summary>
    /// Creates the specified cheat.
    /// </summary>
    /// <param name="aTitle">The cheat title.</param>
    /// <param name="aCallback">The callback delegate.</param>
    /// <returns></returns>
    public static CheatToggle Create(string aTitle, CheatToggle.CallbackDelegate aCallback, bool aIsActiveByDefault)
    {
        CheatToggle lCheatToggle = new CheatToggle(aTitle, aIsActiveByDefault);
        lCheatToggle.OnCallback += aCallback;

        return lCheatToggle;
    }

    /// <summary>
    /// Retrieves the cheat type.
    /// </summary>
    /// <value>
    /// The type of the cheat.
    /// </value>
    public override ECheatType CheatType
    {
        get { return ECheatType.Toggle; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is active.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
    /// </value>
    public bool IsActive
    {
        get { return mIsActive; }
    }

    /// <summary>
    /// Executes this instance.
    /// </summary>
    public override void Execute()
    {
        // The state flips first. The callback then receives the new value.
        bool isActive = !mIsActive;
        mIsActive = !mIsActive;
        Execute(isActive);
    }

    /// <summary>
    /// Calling this directly fires the callback without changing IsActive.
    /// </summary>
    public void Execute(bool aIsActive)
    {
        if (OnCallback != null)
        {
            OnCallback(aIsActive);
        }
    }
}
