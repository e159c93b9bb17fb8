/*
 * Holds the data every kind of player shares: an id, a name kept in three forms, experience and
 * last authentication time. Level is not stored but worked out from experience through the
 * inventory module on each read, so changing Experience changes Level with it.
 */
using UnityEngine;
using System;

public abstract class AbstractPlayer
{
    //FIELDS
    protected long     mUniqueId;

    protected string   mFirstName;
    protected string   mLastName;
    protected string   mFullName;

    protected int      mExperience;

    protected DateTime mLastAuthentication;


    //PROPERTIES
    public long UniqueId
    {
        get { return mUniqueId; }
        set { mUniqueId = value; }
    }

    public string FullName
    {
        get { return mFullName; }
    }

    public int Experience
    {
        get { return mExperience;  }
        set { mExperience = value; }
    }

    public DateTime LastAuthentication
    {
        get { return mLastAuthentication;  }
        set { mLastAuthentication = value; }
    }

    public int Level
    {
        get { return BelmeZa.MonoSingleton<InventoryModule>.Instance.GetLevelFromExperience(mExperience); }
    }

    /// <summary>
    /// FullName has no setter, so this is the one place it changes, which keeps it in step with the
    /// first and last names.
    /// </summary>
    public void SetName(string aFirstName, string aLastName)
    {
        mFirstName     = aFirstName;
        mLastName      = aLastName;
        mFullName      = UsernameUtil.FormatUsername(aFirstName, aLastName);
    }
}
