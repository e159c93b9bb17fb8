/*
 * Serializable data for sprite-frame animations. An animation holds a frame rate, a loop flag, a
 * play direction and an ordered list of frames. Each frame names a sprite, how many ticks it stays
 * on screen, and events keyed by a tick index within that frame. Each event pairs a target object
 * with a method name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class Options Animations
/// </summary>
[System.Serializable]
public class OptionAnimation
{
    public enum TypePlayAnimation
    {
        Normal,
        Pingpong,
        Reverse
    }
    #region Public Var
    public int m_FPS = 30;
    public bool m_Loop = false;
    public bool m_IsDefaultAnim = false;
    public TypePlayAnimation m_TypeAnime;
    public List<FrameInfo> m_SpriteNames;
    #endregion

    #region Methods
    public OptionAnimation()
    {
        m_FPS = 30;
        m_Loop = false;
        m_TypeAnime = TypePlayAnimation.Normal;
        m_SpriteNames = new List<FrameInfo>();
    }
    #endregion
}

[System.Serializable]
public class FrameInfo
{
    #region Public Var
    public string m_NameFrame = string.Empty; //Sprite name of frame 
    /// <summary>
    /// The number of update ticks at m_FPS for which this sprite stays shown.
    /// </summary>
    public int m_QtyFrame = 1;  //How many times this sprite will run
    public List<SpriteInfo> m_SpriteEvents;
    #endregion

    #region Methods
    public FrameInfo()
    {
        m_NameFrame = string.Empty;
        m_QtyFrame = 1;
        m_SpriteEvents = new List<SpriteInfo>();
    }
    #endregion
}

[System.Serializable]
public class SpriteInfo
{
    #region Public Var
    /// <summary>
    /// Tick offset within the owning frame, counted from 0.
    /// </summary>
    public int m_IndexFrame;
    public List<EventInfo> m_Events;
    #endregion

    #region Methods
    public SpriteInfo()
    {
        m_IndexFrame = 0;
        m_Events = new List<EventInfo>();
    }

    public SpriteInfo(SpriteInfo a_SpriteInfo)
    {
        this.m_IndexFrame = a_SpriteInfo.m_IndexFrame;
        // Shares the source's event list rather than copying it, so changes made through one
        // object show in the other.
        this.m_Events = a_SpriteInfo.m_Events;
    }

    public SpriteInfo(int a_Index, List<EventInfo> a_ListInfo)
    {
        this.m_IndexFrame = a_Index;
        this.m_Events = a_ListInfo;
    }
    #endregion
}

[System.Serializable]
public class EventInfo
{
    #region Public Var
    /// <summary>
    /// A Component or a GameObject that receives SendMessage with m_CallMethod.
    /// </summary>
    public Object m_ScriptEvent;
    public string m_CallMethod = string.Empty;
    #endregion

    #region Methods
    public EventInfo()
    {
        m_ScriptEvent = null;
        m_CallMethod = string.Empty;
    }

    public EventInfo(Object a_ScriptEvent, string a_CallMethod)
    {
        this.m_ScriptEvent = a_ScriptEvent;
        this.m_CallMethod = a_CallMethod;
    }

    public EventInfo(EventInfo a_EventInfo)
    {
        this.m_ScriptEvent = a_EventInfo.m_ScriptEvent;
        this.m_CallMethod = a_EventInfo.m_CallMethod;
    }
    #endregion
}
