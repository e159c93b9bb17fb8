using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class Animations Sprite UI 
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(UISprite))]
[AddComponentMenu("NGUI/UI/Sprite Animation Allalor")]
public class UISpriteAnimationAllalor : MonoBehaviour
{
    #region Public Var
    /// <summary>
    /// Played on Start. If it is empty or not in m_NameAnimations, the first animation plays
    /// instead.
    /// </summary>
    public string m_DefaultAnim = string.Empty;
    #endregion

    #region Private Var
    /// <summary>
    /// Parallel lists: the name at index i belongs to the animation at index i, so both must stay
    /// the same length.
    /// </summary>
    [SerializeField] private List<string> m_NameAnimations;
    [SerializeField] private List<OptionAnimation> m_Animations;
    [SerializeField] private OptionAnimation m_CurrentConfigAnim;

    private UISprite m_Sprite;      //Sprite to playing
    private float m_Delta = 0f;     //Delta count update
    private int m_Index = 0;           //Frame index atual
    /// <summary>
    /// Ticks spent on the current sprite, from 0 up to its m_QtyFrame.
    /// </summary>
    private int m_CurrentFrameIndex = 0;     //Repetition count of the current sprite
    private SpriteInfo m_CurrentSprite;      //Sprite Atual
    private bool m_Active = true;   //Pausar animacao
    /// <summary>
    /// True while ping-pong is moving forward.
    /// </summary>
    private bool m_PlayPing = true; // Direction Ping-Pong
    #endregion

    #region Props
    /// <summary>
    /// Frames Property
    /// </summary>
    public int frames
    {
        get { return m_CurrentConfigAnim.m_SpriteNames.Count; }
    }

    /// <summary>
    /// FPS Property
    /// </summary>
    public int framesPerSecond
    {
        get { return m_CurrentConfigAnim.m_FPS; }
        set { m_CurrentConfigAnim.m_FPS = value; }
    }

    /// <summary>
    /// Loop Property
    /// </summary>
    public bool loop
    {
        get { return m_CurrentConfigAnim.m_Loop; }
        set { m_CurrentConfigAnim.m_Loop = value; }
    }

    /// <summary>
    /// If is Playing Property
    /// </summary>
    public bool isPlaying
    {
        get { return m_Active; }
    }

    /// <summary>
    /// Names Animation Property
    /// </summary>
    public List<string> NamesAnumation
    {
        get { return m_NameAnimations; }
        set { m_NameAnimations = value; }
    }

    /// <summary>
    /// Options Animation Property
    /// </summary>
    public List<OptionAnimation> OptionsAnimation
    {
        get { return m_Animations; }
        set { m_Animations = value; }
    }

    /// <summary>
    /// Sprite Property
    /// </summary>
    public UISprite Sprite
    {
        get
        {
            // Fetched on demand so the property works before Start has run.
            if (m_Sprite == null) m_Sprite = GetComponent<UISprite>();
            return m_Sprite;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Inicial Unity function
    /// </summary>
    private void Start()
    {
        m_Sprite = GetComponent<UISprite>();
        InitSpriteAnimation();
    }

    /// <summary>
    /// Update Unity function
    /// </summary>
    private void Update()
    {
        UpdateAnimation();
    }

    /// <summary>
    /// Init base to use
    /// </summary>
    private void InitBase()
    {
        // Reverse starts on the last sprite, and the other modes start on the first.
        switch (m_CurrentConfigAnim.m_TypeAnime)
        {
            case OptionAnimation.TypePlayAnimation.Reverse:
                m_Index = m_CurrentConfigAnim.m_SpriteNames.Count - 1;
                m_PlayPing = false;
                break;
            case OptionAnimation.TypePlayAnimation.Normal:
            case OptionAnimation.TypePlayAnimation.Pingpong:
                m_Index = 0;
                m_PlayPing = true;
                break;
        }

        // An empty sprite list would make the index above out of range.
        if (m_Sprite != null && m_CurrentConfigAnim.m_SpriteNames.Count > 0)
        {
            m_Sprite.spriteName = m_CurrentConfigAnim.m_SpriteNames[m_Index].m_NameFrame;
        }

    }

    /// <summary>
    /// Reset all
    /// </summary>
    public void Reset()
    {
        // Replaces every animation with a single empty one.
        m_Active = true;
        m_NameAnimations = new List<string>();
        m_Animations = new List<OptionAnimation>();
        m_NameAnimations.Add("New Animation - " + 0);
        m_Animations.Add(new OptionAnimation());

        m_CurrentConfigAnim = m_Animations[0];
        InitBase();
    }

    /// <summary>
    /// Play in selected animation
    /// </summary>
    /// <param name="a_NameAnim">Name with animation</param>
    public void PlayAnimation(string a_NameAnim)
    {
        if (m_Animations != null)
        {
            if (!string.IsNullOrEmpty(a_NameAnim) && m_NameAnimations.Contains(a_NameAnim))
            {
                // With duplicate names, the first match wins.
                m_CurrentConfigAnim = m_Animations[m_NameAnimations.FindIndex(x => x == a_NameAnim)];
                m_Active = true;
                InitBase();
            }
            else
            {
                Debug.LogError("No Animation on this object ", this);
            }
        }
        else
        {
            Debug.LogError("No Animation on this object ", this);
        }
    }

    /// <summary>
    /// Play in selected animation
    /// </summary>
    /// <param name="a_IndexAnim">Index with animation</param>
    public void PlayAnimation(int a_IndexAnim)
    {
        if (m_Animations.Count > a_IndexAnim)
        {
            // The bound is checked against m_Animations but the name is read from
            // m_NameAnimations, so this relies on the lists being the same length.
            PlayAnimation(m_NameAnimations[a_IndexAnim]);
        }
    }

    /// <summary>
    /// Set event on animation using name
    /// </summary>
    /// <param name="a_NameAnim">Name of a animation</param>
    /// <param name="a_GlobalFrame">Index of total frame on virual timeline</param>
    /// <param name="a_ObjectCallScript">Object that has a method to call</param>
    /// <param name="a_CallMethode">Method to call</param>
    /// <returns>True if success - false if fail</returns>
    public bool SetEventOnAnimation(string a_NameAnim, int a_GlobalFrame, Object a_ObjectCallScript, string a_CallMethode)
    {
        // An unknown name gives -1, and m_Animations[-1] in the index overload throws
        // ArgumentOutOfRangeException.
        int tmpIndexAnim = m_NameAnimations.FindIndex(x => x == a_NameAnim);

        return SetEventOnAnimation(tmpIndexAnim, a_GlobalFrame, a_ObjectCallScript, a_CallMethode);
    }

    /// <summary>
    /// Set event on animation using Index
    /// </summary>
    /// <param name="a_IndexAnim">Index of list with animations Animation</param>
    /// <param name="a_GlobalFrame">Index of total frame on virual timeline</param>
    /// <param name="a_ObjectCallScript">Object that has a method to call</param>
    /// <param name="a_CallMethode">Method to call</param>
    /// <returns>True if success - false if fail</returns>
    public bool SetEventOnAnimation(int a_IndexAnim, int a_GlobalFrame, Object a_ObjectCallScript, string a_CallMethode)
    {
        // The global frame counts ticks across the whole animation, where each sprite occupies
        // m_QtyFrame ticks. For example, with quantities 2, 3 and 1, global frame 4 falls on
        // sprite 1 at local tick 2.
        int tmpIndexFrames = 0;
        int tmp_GlobalFrame = 0;

        // A global frame past the total leaves tmpIndexFrames at Count, and the lookup below then
        // throws.
        for (int i = 0; i < m_Animations[a_IndexAnim].m_SpriteNames.Count; i++)
        {
            if (tmp_GlobalFrame + m_Animations[a_IndexAnim].m_SpriteNames[i].m_QtyFrame > a_GlobalFrame)
            {
                break;
            }
            else
            {
                tmp_GlobalFrame += m_Animations[a_IndexAnim].m_SpriteNames[i].m_QtyFrame;
                tmpIndexFrames++;
            }
        }

        int tmpTheFrame = a_GlobalFrame - tmp_GlobalFrame;

        // An existing SpriteInfo at this tick is reused, so events for the same tick accumulate in
        // one list.
        int tmpIndexSpriteInfo = m_Animations[a_IndexAnim].m_SpriteNames[tmpIndexFrames].m_SpriteEvents.FindIndex(x => x.m_IndexFrame == tmpTheFrame);

        EventInfo tmpEventInfo = new EventInfo(a_ObjectCallScript, a_CallMethode);

        if (tmpIndexSpriteInfo >= 0)
        {
            m_Animations[a_IndexAnim].m_SpriteNames[tmpIndexFrames].m_SpriteEvents[tmpIndexSpriteInfo].m_Events.Add(tmpEventInfo);

            return true;
        }
        else
        {
            if (m_Animations[a_IndexAnim].m_SpriteNames[tmpIndexFrames].m_QtyFrame >= tmpTheFrame)
            {
                List<EventInfo> tmpListInfo = new List<EventInfo>();
                tmpListInfo.Add(tmpEventInfo);
                m_Animations[a_IndexAnim].m_SpriteNames[tmpIndexFrames].m_SpriteEvents.Add(new SpriteInfo(tmpTheFrame, tmpListInfo));

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Start Animation
    /// </summary>
    private void InitSpriteAnimation()
    {
        if (m_Animations != null)
        {
            if (!string.IsNullOrEmpty(m_DefaultAnim) && m_NameAnimations.Contains(m_DefaultAnim))
            {
                PlayAnimation(m_DefaultAnim);
            }
            else if (m_Animations.Count > 0 && m_Animations[0] != null)
            {
                PlayAnimation(0);
            }
            else
            {
                Debug.LogError("No Animation on this object ", this);
            }
        }
    }

    /// <summary>
    /// Updates Animation
    /// </summary>
    private void UpdateAnimation()
    {
        // A single sprite or an FPS of 0 never advances. The Application.isPlaying check keeps it
        // still in edit mode despite ExecuteInEditMode.
        if (m_Active && m_CurrentConfigAnim.m_SpriteNames.Count > 1 && Application.isPlaying && m_CurrentConfigAnim.m_FPS > 0)
        {
            m_Delta += Time.deltaTime;

            float rate = 1f / m_CurrentConfigAnim.m_FPS;

            // At most one tick per Update, and the leftover time carries over. For example, at 30
            // FPS a 0.05 s frame leaves about 0.0167 s.
            if (rate < m_Delta)
            {
                m_Delta = (rate > 0f) ? m_Delta - rate : 0f;

                // Ticks 0 to m_QtyFrame - 1 fire events, and tick m_QtyFrame switches sprites, so
                // each sprite stays visible for m_QtyFrame + 1 ticks.
                if (m_CurrentFrameIndex < m_CurrentConfigAnim.m_SpriteNames[m_Index].m_QtyFrame)
                {
                    //Call methods on sprite
                    CallEvent();
                    //Next Frame
                    m_CurrentFrameIndex++;
                }
                else
                {
                    //Update animation
                    switch (m_CurrentConfigAnim.m_TypeAnime)
                    {
                        case OptionAnimation.TypePlayAnimation.Reverse:
                            ReversePlayAnimIndex();
                            break;
                        case OptionAnimation.TypePlayAnimation.Normal:
                            NormalPlayAnimIndex();
                            break;
                        case OptionAnimation.TypePlayAnimation.Pingpong:
                            PingPongPlayAnimIndex();
                            break;
                    }

                    m_CurrentFrameIndex = 0;
                    // When a non-looping animation ends, the index has already wrapped but the
                    // sprite is left unchanged, so the last shown frame stays on screen.
                    if (m_Active) m_Sprite.spriteName = m_CurrentConfigAnim.m_SpriteNames[m_Index].m_NameFrame;
                }
            }
        }
    }

    /// <summary>
    /// Methods to call in animation frame
    /// </summary>
    private void CallEvent()
    {
        // Events are matched by the tick inside the current sprite, not by the global frame.
        m_CurrentSprite = m_CurrentConfigAnim.m_SpriteNames[m_Index].m_SpriteEvents.Find(e => e.m_IndexFrame == m_CurrentFrameIndex);

        if (m_CurrentSprite != null && m_CurrentSprite.m_Events != null && m_CurrentSprite.m_Events.Count > 0)
        {
            //Click Methods
            foreach (var item in m_CurrentSprite.m_Events)
            {
                if (!string.IsNullOrEmpty(item.m_CallMethod) && item.m_ScriptEvent != null)
                {
                    // Anything other than a Component is cast to GameObject, so other Object types
                    // throw InvalidCastException here.
                    if (item.m_ScriptEvent is Component) ((Component)item.m_ScriptEvent).SendMessage(item.m_CallMethod);
                    else ((GameObject)item.m_ScriptEvent).SendMessage(item.m_CallMethod);
                }
            }
        }
    }

    /// <summary>
    /// Reverse index Sprites to play
    /// </summary>
    private void ReversePlayAnimIndex()
    {
        if ((m_Index -= 1) < 0)
        {
            m_Index = m_CurrentConfigAnim.m_SpriteNames.Count - 1;
            // After one full pass, a non-looping animation stops here.
            m_Active = loop;
        }
    }

    /// <summary>
    /// Normal play index Sprites to play
    /// </summary>
    private void NormalPlayAnimIndex()
    {
        if ((m_Index += 1) >= m_CurrentConfigAnim.m_SpriteNames.Count)
        {
            m_Index = 0;
            m_Active = loop;
        }
    }

    /// <summary>
    /// Ping - Pong index sprites to play
    /// </summary>
    private void PingPongPlayAnimIndex()
    {
        if (m_PlayPing)
        {
            if ((m_Index += 1) >= m_CurrentConfigAnim.m_SpriteNames.Count)
            {
                // Steps back without repeating the end sprite. With 4 sprites this plays
                // 0,1,2,3,2,1,0,1. This relies on the Count > 1 guard in UpdateAnimation.
                m_Index = m_CurrentConfigAnim.m_SpriteNames.Count - 2;
                m_PlayPing = false;
            }
        }
        else
        {
            if ((m_Index -= 1) < 0)
            {
                m_Index = 1;
                m_PlayPing = true;
                // One ping-pong cycle ends on returning to the start.
                m_Active = loop;
            }
        }
    }
    #endregion
}
