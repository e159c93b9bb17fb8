/*
 * Draws an on-screen log console with Unity's immediate-mode GUI, fed by Log4NetListener. Init
 * subscribes to new events and loads the listener's history into a raw queue. Each event is kept
 * raw, checked against a per-level filter into a filtered queue, and rendered through
 * ConsolePlusRendering into text rows held in m_Logs. OnGUI draws a toolbar and those rows. In the
 * options window, display toggles re-render the filtered events, while level filters rebuild both
 * derived queues from the raw one. Static settings such as visibility, level filters and text
 * color outlive any single instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// ConsolePlus Screen utility.
    /// </summary>
    public class ConsolePlusScreen : MonoSingleton<ConsolePlusScreen>
    {
        /// <summary>
        /// Reference DPI: options-window buttons are DPI_REF pixels square, and the tab constants
        /// below are pixel sizes divided by it, so multiplying them by Screen.dpi scales them with
        /// screen density.
        /// </summary>
        private const float DPI_REF = 96.0f;

        /// <summary>
        /// Cap that OnNewLoggingEvent applies to the raw and filtered event queues and to the
        /// rendered row queue; the queue constructors use it only as an initial size.
        /// </summary>
        private const int LOG_CAPACITY = 1024;
        private const float TABS_BUTTON_HEIGHT = 0.26041666f; //25f / DPI_REF : el/dpi = el/96
        private const float TABS_BUTTON_WIDTH = 0.36458334f; //35f / DPI_REF
        private const float BUTTON_WIDTH = 96.0f;
        /// <summary>
        /// Matches the seven entries of m_LogTextColors and m_ColorStrings, so the color grid,
        /// which uses it as its column count, lays all choices out in one row.
        /// </summary>
        private const int NB_COLORS = 7;
        /// <summary>
        /// Added to the tab grid's width to cover the gap between its two buttons.
        /// </summary>
        private const int BUTTON_MARGIN = 4;
        private const float NB_COLORS_F = 7f;
        private const float BUTTON_MARGIN_F = 4.0f;

        #region Init
        /// <summary>
        /// Subscribes to new events, then replaces the raw queue with the listener's history and
        /// derives filtered events and rows from it through ReFilterLogs; DontDestroyOnLoad keeps
        /// the console and its logs across scene loads.
        /// </summary>
        protected override void Init()
        {
            Log4NetListener.SubscribeToLoggingEvents(OnNewLoggingEvent);

            this.m_RawLogs.Clear();

            // History is enqueued as it comes, without the LOG_CAPACITY trimming that
            // OnNewLoggingEvent applies to later events.
            foreach (var logEvent in Log4NetListener.GetHistory())
            {
                this.m_RawLogs.Enqueue(logEvent);
            }

            this.ReFilterLogs();

            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Unsubscribes so the listener no longer calls into this component, empties all three
        /// queues and drops the row background textures before the base OnDestroy runs.
        /// </summary>
        protected override void OnDestroy()
        {
            Log4NetListener.UnsubscribeFromLoggingEvents(OnNewLoggingEvent);

            this.m_Logs.Clear();
            this.m_FilteredLogs.Clear();
            this.m_RawLogs.Clear();

            if (m_LabelBackgrounds != null)
            {
                for (int i = 0; i < m_LabelBackgrounds.Length; ++i)
                {
                    m_LabelBackgrounds[i] = null;
                }
            }
            m_LabelBackgrounds = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Copies styles from GUI.skin, so it has to run inside OnGUI; OnGUI calls it on every
        /// pass, and m_GuiIsInitialized lets only the first call build anything.
        /// </summary>
        private void InitGuiStyles()
        {
            if (this.m_GuiIsInitialized)
            {
                return;
            }

            // Two 1×1 textures, black and white at alpha 0.05, alternated as row backgrounds in
            // OnGUI; Apply is needed for the SetPixel change to take effect when drawing.
            this.m_LabelBackgrounds = new Texture2D[2];
            this.m_LabelBackgrounds[0] = new Texture2D(1, 1);
            this.m_LabelBackgrounds[1] = new Texture2D(1, 1);
            this.m_LabelBackgrounds[0].SetPixel(0, 0, new Color(0f, 0f, 0f, .05f));
            this.m_LabelBackgrounds[0].Apply();
            this.m_LabelBackgrounds[1].SetPixel(0, 0, new Color(1f, 1f, 1f, .05f));
            this.m_LabelBackgrounds[1].Apply();

            this.m_ToolbarButtonStyle = new GUIStyle(GUI.skin.button);
            this.m_ToolbarButtonStyle.fontSize = 16;
            this.m_ToolbarButtonStyle.fontStyle = FontStyle.Bold;
            this.m_ToolbarButtonStyle.wordWrap = false;

            this.m_LogEntryLabelStyle = new GUIStyle(GUI.skin.label);
            this.m_LogEntryLabelStyle.fontStyle = FontStyle.Bold;
            this.m_LogEntryLabelStyle.fontSize = 14;
            this.m_LogEntryLabelStyle.wordWrap = false;
            // Starts from the static color selection, green at index 2 unless LogTextColor or the
            // color grid has changed it.
            this.m_LogEntryLabelStyle.normal.textColor = LogTextColor;
            this.m_LogEntryLabelStyle.padding.top = 4;
            this.m_LogEntryLabelStyle.padding.bottom = 4;
            // Rich text lets the color tags of the level pictos render inside each row.
            this.m_LogEntryLabelStyle.richText = true;

            this.m_OptionButtonStyle = new GUIStyle(GUI.skin.button);
            this.m_OptionButtonStyle.fontSize = 16;
            this.m_OptionButtonStyle.richText = true;
            this.m_OptionButtonStyle.wordWrap = true;

            // Copy of the option button style with a larger font, used for the A+ and A- buttons.
            this.m_OptionButtonStyleBigText = new GUIStyle(this.m_OptionButtonStyle);
            this.m_OptionButtonStyleBigText.fontSize = 32;

            this.m_OptionsHeaderStyle = new GUIStyle(GUI.skin.label);
            this.m_OptionsHeaderStyle.fontSize = 18;

            this.m_OptionsWindowStyle = new GUIStyle(GUI.skin.window);
            this.m_OptionsWindowStyle.fontStyle = FontStyle.Bold;

            this.m_GuiIsInitialized = true;
        }
        #endregion Init

        #region Main methods
        /// <summary>
        /// Index 0 is the Custom slot that the LogTextColor setter overwrites; the other entries
        /// are fixed choices matching m_ColorStrings entry for entry.
        /// </summary>
        private static readonly Color[] m_LogTextColors = new[]
        {
            Color.gray,
            Color.red,
            Color.green,
            Color.blue,
            Color.yellow,
            Color.black,
            Color.white
        };

        /// <summary>
        /// Declared after m_LogTextColors because static initializers run in text order and these
        /// labels read that array; each label shows its color's name in that color.
        /// </summary>
        private static readonly string[] m_ColorStrings = new[]
        {
            "<color=" + m_LogTextColors[0].ToColorTag() + ">Custom</color>",
            "<color=" + m_LogTextColors[1].ToColorTag() + ">Red</color>",
            "<color=" + m_LogTextColors[2].ToColorTag() + ">Green</color>",
            "<color=" + m_LogTextColors[3].ToColorTag() + ">Blue</color>",
            "<color=" + m_LogTextColors[4].ToColorTag() + ">Yellow</color>",
            "<color=" + m_LogTextColors[5].ToColorTag() + ">Black</color>",
            "<color=" + m_LogTextColors[6].ToColorTag() + ">White</color>",
        };

        /// <summary>
        /// Indexed by the cast level value in the same DEBUG-to-FATAL order as the level names in
        /// ConsolePlusEvent; RenderPicto puts one at the start of each entry.
        /// </summary>
        private static readonly string[] m_PictoByLevelMap = new[]
        {
            "<color=blue>(!}</color>",
            "<color=green>(i)</color>",
            "<color=orange>/!\\</color>",
            "<color=red>[x]</color>",
            "<color=purple>[X]</color>",
        };

        /// <summary>
        /// Captions for the level filter toggles: the level name, a line break, then its picto in
        /// bold; built from the picto array declared just above it.
        /// </summary>
        private static readonly string[] m_LevelLabels = new[]
        {
            "DEBUG\n<b>" + m_PictoByLevelMap[0] + "</b>",
            "INFO\n<b>" + m_PictoByLevelMap[1] + "</b>",
            "WARN\n<b>" + m_PictoByLevelMap[2] + "</b>",
            "ERROR\n<b>" + m_PictoByLevelMap[3] + "</b>",
            "FATAL\n<b>" + m_PictoByLevelMap[4] + "</b>",
        };

        /// <summary>
        /// Static, so console visibility, the focus choice, the level filters and the color index
        /// survive destroying and recreating the console.
        /// </summary>
        private static bool m_ShowConsole = false;
        private static bool m_FocusNewLine = true;

        /// <summary>
        /// One flag per level index; FilterLog looks up the event's level here, so an event passes
        /// only while its level's flag is true.
        /// </summary>
        private static readonly bool[] m_LogLevelFilter = new[]
        {
            true, // Debug
            true, // Info
            true, // Warn
            true, // Error
            true // Fatal
        };

        /// <summary>
        /// Default 2 selects green; index 0 is the Custom slot.
        /// </summary>
        private static int m_CurrentLogTextColorIndex = 2;
        private Texture2D[] m_LabelBackgrounds;
        private bool m_GuiIsInitialized = false;

        private Vector2 m_ConsoleOptionsScrollPos = Vector2.one;
        private Vector2 m_ConsoleScrollPos = Vector2.one;
        /// <summary>
        /// Counts events accepted since the last clear; OnGUI scales it into a scroll offset.
        /// </summary>
        private int m_ScrollPosition = 0;
        
        private GUIStyle m_LogEntryLabelStyle;
        private GUIStyle m_OptionButtonStyle;
        private GUIStyle m_OptionButtonStyleBigText;
        private GUIStyle m_OptionsHeaderStyle;
        private GUIStyle m_OptionsWindowStyle;
        private GUIStyle m_ToolbarButtonStyle;

        private bool m_ShowCallStack;
        /// <summary>
        /// Both thresholds default to the LevelIndices zero value, so unless set, every level from
        /// index 0 upward gets location info, and call stacks too when they are enabled.
        /// </summary>
        private LevelIndices m_ShowCallStackThreshold;

        private bool m_ShowClassAndMethodNames;
        private bool m_ShowFileNameAndLineNumber;

        private LevelIndices m_ShowLocInfoThreshold;

        private bool m_ShowOptionsWindow;
        
        /// <summary>
        /// 0 selects the Console tab and 1 the Profiler tab; set by the tab grid in OnGUI.
        /// </summary>
        private int m_Tab;
        
        /// <summary>
        /// Window inset 5% from the top-left and covering 90% of the screen size read once when the
        /// component is created.
        /// </summary>
        private Rect m_OptionsWindowRect = new Rect(Screen.width * .05f, Screen.height * .05f, Screen.width*.9f, Screen.height*.9f);
        
        private Vector2 m_ProfilerScrollPos = Vector2.one;
        
        /// <summary>
        /// Scroll areas of both tabs use 90% of the width and 85% of the height, also read once at
        /// creation.
        /// </summary>
        private Rect m_ClientAreaRect = new Rect(0, 0, Screen.width*.9f, Screen.height*.85f);

        /// <summary>
        /// Three stages: m_RawLogs holds every received event, m_FilteredLogs those passing the
        /// level filter, and m_Logs the text rows rendered from the filtered events, where one
        /// event can yield several rows.
        /// </summary>
        private readonly Queue<ConsolePlusEvent> m_FilteredLogs = new Queue<ConsolePlusEvent>(LOG_CAPACITY);
        private readonly Queue<string> m_Logs = new Queue<string>(LOG_CAPACITY);
        private readonly Queue<ConsolePlusEvent> m_RawLogs = new Queue<ConsolePlusEvent>(LOG_CAPACITY);

        /// <summary>
        /// Set when an accepted event arrives and cleared by OnGUI after it jumps to the end, so
        /// the jump happens once per batch of new entries and the user can scroll freely in
        /// between.
        /// </summary>
        private static bool m_NewLine = false;

        #region Getters / Setters
        /// <summary>
        /// Throws IndexOutOfRangeException for a level value outside 0 to 4.
        /// </summary>
        private static bool FilterLog(ConsolePlusEvent aLogEvt)
        {
            return m_LogLevelFilter[(int) aLogEvt.LevelIndex];
        }

        public static bool ShowConsole
        {
            get { return m_ShowConsole; }
            set { m_ShowConsole = value; }
        }

        public static bool FocusLastEntry
        {
            get { return m_FocusNewLine; }
            set { m_FocusNewLine = value; }
        }

        /// <summary>
        /// The getter returns the selected color; the setter always selects Custom slot 0 and
        /// writes the new color there, so the fixed colors at indices 1 to 6 are never replaced.
        /// </summary>
        public static Color LogTextColor
        {
            get { return m_LogTextColors[m_CurrentLogTextColorIndex]; }
            set
            {
                m_CurrentLogTextColorIndex = 0;
                m_LogTextColors[m_CurrentLogTextColorIndex] = value;
            }
        }

        public bool ShowCallStack
        {
            get { return m_ShowCallStack; }
            set { m_ShowCallStack = value; }
        }

        public LevelIndices ShowCallStackThreshold
        {
            get { return m_ShowCallStackThreshold; }
            set { m_ShowCallStackThreshold = value; }
        }

        public bool ShowClassAndMethodNames
        {
            get { return m_ShowClassAndMethodNames; }
            set { m_ShowClassAndMethodNames = value; }
        }

        public bool ShowFileNameAndLineNumber
        {
            get { return m_ShowFileNameAndLineNumber; }
            set { m_ShowFileNameAndLineNumber = value; }
        }

        public LevelIndices ShowLocInfoThreshold
        {
            get { return m_ShowLocInfoThreshold; }
            set { m_ShowLocInfoThreshold = value; }
        }
        #endregion Getters / Setters

        #region Logs methods
        /// <summary>
        /// Activates the CP screen.
        /// </summary>
        /// <param name="aEvenIfInEditor"></param>
        /// <param name="aActivate"></param>
        public static void ActivateDebuggerDevice(bool aActivate, bool aEvenIfInEditor = false)
        {
            // Creates a host GameObject with this component only when none is instantiated,
            // activation is requested, and the player is not the editor unless aEvenIfInEditor is
            // set; for example ActivateDebuggerDevice(true) in the editor does nothing.
            if (!ConsolePlusScreen.IsInstantiated)
            {
                if (aActivate)
                {
                    if ((aEvenIfInEditor || !Application.isEditor))
                    {
                        new GameObject("_DebugScreen").AddComponent<ConsolePlusScreen>();
                    }
                }
            }
            // Deactivation destroys the whole host GameObject at once, which triggers OnDestroy
            // and its unsubscribe.
            if (!aActivate && ConsolePlusScreen.IsInstantiated)
            {
                DestroyImmediate(ConsolePlusScreen.Instance.gameObject);
            }
        }

        /// <summary>
        /// Receives log messages from <see cref="Log4NetListener"/>.
        /// </summary>
        /// <param name="aSender"></param>
        /// <param name="aLogEvt"></param>
        public void OnNewLoggingEvent(object aSender, ConsolePlusEvent aLogEvt)
        {
            // Drops the oldest raw event before adding, so at 1024 events a new one keeps the
            // count at 1024; raw events are kept whatever the filter, so ReFilterLogs can show
            // them again later.
            if (this.m_RawLogs.Count >= LOG_CAPACITY)
            {
                this.m_RawLogs.Dequeue();
            }

            this.m_RawLogs.Enqueue(aLogEvt);

            // Accepted events follow the same drop-oldest rule in the filtered queue.
            if (FilterLog(aLogEvt))
            {
                if (this.m_FilteredLogs.Count >= LOG_CAPACITY)
                {
                    this.m_FilteredLogs.Dequeue();
                }

                this.m_FilteredLogs.Enqueue(aLogEvt);

                // Rows are appended first and trimmed afterwards because one event may add
                // several: with 1020 rows and a 10-row event the queue reaches 1030 and the 6
                // oldest rows go, which can cut the start of an older entry.
                foreach (var log in RenderLogEntry(aLogEvt))
                {
                    this.m_Logs.Enqueue(log);
                }

                while (this.m_Logs.Count > LOG_CAPACITY)
                {
                    this.m_Logs.Dequeue();
                }

                // Flags OnGUI to jump to the end and raises the counter it turns into the scroll
                // offset.
                m_NewLine = true;
                this.m_ScrollPosition++;
            }
        }

        /// <summary>
        /// Rebuilds both derived queues from the raw events using the current level filter and
        /// display options; called from Init and whenever a level filter toggle changes.
        /// </summary>
        private void ReFilterLogs()
        {
            this.m_FilteredLogs.Clear();
            this.m_Logs.Clear();
            
            foreach (var rawLog in this.m_RawLogs)
            {
                if (FilterLog(rawLog))
                {
                    this.m_FilteredLogs.Enqueue(rawLog);
                    foreach (var log in RenderLogEntry(rawLog))
                    {
                        this.m_Logs.Enqueue(log);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the filtered events and only rebuilds their rows, for display options that change
        /// an entry's text but not which events pass the level filter.
        /// </summary>
        private void ReRenderLogs()
        {
            this.m_Logs.Clear();
            
            foreach (var filteredLog in this.m_FilteredLogs)
            {
                foreach (var log in RenderLogEntry(filteredLog))
                {
                    this.m_Logs.Enqueue(log);
                }
            }
        }

        /// <summary>
        /// Builds one entry as picto, time, thread in brackets, level and logger name, optional
        /// location, then the message on a new line and optional stack frames. For example, an INFO
        /// event at 1234 ms on thread Main from logger Net starts with the green (i) picto followed
        /// by "1234ms [Main] INFO Net ".
        /// </summary>
        private List<string> RenderLogEntry(ConsolePlusEvent aLogEvt)
        {
            var stringBuilder = new StringBuilder();

            RenderPicto(stringBuilder, aLogEvt);
            ConsolePlusRendering.RenderTimeStamp_ms(stringBuilder, aLogEvt);
            ConsolePlusRendering.RenderThreadName(stringBuilder, aLogEvt);
            ConsolePlusRendering.RenderLevel(stringBuilder, aLogEvt);
            ConsolePlusRendering.RenderLoggerName(stringBuilder, aLogEvt);
            // Location info is added only for levels at or above m_ShowLocInfoThreshold, compared
            // by their underlying enum values.
            if (aLogEvt.LevelIndex >= m_ShowLocInfoThreshold)
            {
                ConsolePlusRendering.RenderLocationInfo(stringBuilder, aLogEvt, m_ShowClassAndMethodNames, m_ShowFileNameAndLineNumber);
            }
            ConsolePlusRendering.RenderMessage(stringBuilder, aLogEvt);
            if (m_ShowCallStack)
            {
                // With both name and file display off, each frame would render as an empty tabbed
                // line, so stack frames are skipped entirely.
                if (m_ShowClassAndMethodNames || m_ShowFileNameAndLineNumber)
                {
                    if (aLogEvt.LevelIndex >= m_ShowCallStackThreshold)
                    {
                        ConsolePlusRendering.RenderStackFrames(stringBuilder, aLogEvt, m_ShowClassAndMethodNames, m_ShowFileNameAndLineNumber);
                    }
                }
            }

            List<string> lines = new List<string>();
            // Each string returned by LogMessageUtils.Crop becomes its own label row in OnGUI.
            lines.AddRange(LogMessageUtils.Crop(stringBuilder.ToString()));

            return lines;
        }

        /// <summary>
        /// Same level-indexed lookup as FilterLog, so an out-of-range level throws here as well.
        /// </summary>
        private static void RenderPicto(StringBuilder aOutput, ConsolePlusEvent aLogEvt)
        {
            aOutput.Append(m_PictoByLevelMap[(int) aLogEvt.LevelIndex]).Append(" ");
        }

        /// <summary>
        /// Empties all three queues, so cleared events cannot come back through ReFilterLogs, and
        /// resets the scroll counter.
        /// </summary>
        private void ClearLog()
        {
            this.m_Logs.Clear();
            this.m_FilteredLogs.Clear();
            this.m_RawLogs.Clear();
            this.m_ScrollPosition = 0;
        }
        #endregion Logs methods

        #region GUI methods
        /// <summary>
        /// Displays the CP GUI.
        /// </summary>
        public void OnGUI()
        {
            // OnGUI can run several times per frame, so style setup is guarded to happen only
            // once.
            this.InitGuiStyles();

            using (AllalorGUILayout.Vertical())
            {
                using (AllalorGUILayout.Horizontal())
                {
                    // Toolbar buttons scale with Screen.dpi: Show/Hide is TABS_BUTTON_WIDTH × dpi
                    // wide and TABS_BUTTON_HEIGHT × dpi high, which is 35 × 25 px at 96 dpi and 70
                    // × 50 px at 192 dpi.
                    GUILayout.Space(150);
                    using (AllalorGUILayout.BackgroundColor(Color.blue))
                    {
                        if (GUILayout.Button(m_ShowConsole ? "Hide" : "Show", m_ToolbarButtonStyle,
                                             GUILayout.Width(TABS_BUTTON_WIDTH * Screen.dpi),
                                             GUILayout.Height(TABS_BUTTON_HEIGHT*Screen.dpi)))
                        {
                            m_ShowConsole = !m_ShowConsole;
                        }
                    }

                    // The tab grid, the Options button and the close button appear only while the
                    // console is shown.
                    if (m_ShowConsole)
                    {
                        GUILayout.Space(16);
                        // The two-tab grid is two tab widths plus BUTTON_MARGIN wide, 74 px at 96
                        // dpi; m_Tab picks both the body below and the options window.
                        m_Tab = GUILayout.SelectionGrid(m_Tab, new string[]{"Console", "Profiler"}, 2,
                                                        m_ToolbarButtonStyle,
                                                        GUILayout.Width(2*(TABS_BUTTON_WIDTH * Screen.dpi)+BUTTON_MARGIN),
                                                        GUILayout.Height(TABS_BUTTON_HEIGHT*Screen.dpi));

                        GUILayout.FlexibleSpace();

                        using (AllalorGUILayout.BackgroundColor(Color.blue))
                        {
                            if (GUILayout.Button("Options", m_ToolbarButtonStyle,
                                                 GUILayout.Width(TABS_BUTTON_WIDTH * Screen.dpi),
                                                 GUILayout.Height(TABS_BUTTON_HEIGHT*Screen.dpi)))
                            {
                                m_ShowOptionsWindow = !m_ShowOptionsWindow;
                            }
                        }

                        using (AllalorGUILayout.BackgroundColor(Color.red))
                        {
                            // Destroys the host immediately and returns, so this pass draws
                            // nothing more for a destroyed component.
                            if (GUILayout.Button("X", m_ToolbarButtonStyle, GUILayout.Width(TABS_BUTTON_HEIGHT * Screen.dpi),
                                                 GUILayout.Height(TABS_BUTTON_HEIGHT*Screen.dpi)))
                            {
                                DestroyImmediate(gameObject);
                                return;
                            }
                        }
                    }
                }

                if (m_ShowConsole)
                {
                    var darkBox = GUI.skin.box;
                    switch (m_Tab)
                    {
                        case 0:
                            // Sets the scroll offset to m_ScrollPosition × 5000 px, e.g. 15000
                            // after three entries, moving the view toward the end; this happens
                            // once per new-entry flag and only while Focus on Last Entry is on.
                            if (m_FocusNewLine && m_NewLine)
                            {
                                m_ConsoleScrollPos = new Vector2(0, m_ScrollPosition * 5000);
                                m_NewLine = false;
                            }
                            using (AllalorGUILayout.ScrollView(ref m_ConsoleScrollPos, darkBox,
                                                             GUILayout.Width(m_ClientAreaRect.width),
                                                             GUILayout.Height(m_ClientAreaRect.height)))
                            {
                                // Starts at -1 so the pre-increment gives row 0 the dark
                                // background, row 1 the light one, and so on alternately.
                                var i = -1;
                                foreach (var log in m_Logs)
                                {
                                    m_LogEntryLabelStyle.normal.background = m_LabelBackgrounds[++i % 2];
                                    GUILayout.Label(log, m_LogEntryLabelStyle);
                                }
                            }

                            break;
                        case 1:
                            using (AllalorGUILayout.ScrollView(ref m_ProfilerScrollPos, darkBox,
                                                             GUILayout.Width(m_ClientAreaRect.width),
                                                             GUILayout.Height(m_ClientAreaRect.height)))
                            {
                            }

                            break;
                    }
                }
            }
            if (m_ShowOptionsWindow)
            {
                // Only the Console tab has an options window; on the Profiler tab the flag stays
                // set but nothing is drawn.
                switch (m_Tab)
                {
                    case 0:
                        // Assigning the returned rect back keeps the window where the user dragged
                        // it.
                        this.m_OptionsWindowRect = GUI.ModalWindow(0, this.m_OptionsWindowRect, DoConsoleOptionsWindow,
                                                                   "Console Options",
                                                                   this.m_OptionsWindowStyle);
                        break;
                    case 1:
                        break;
                }
            }
        }

        private void DoConsoleOptionsWindow(int aWindowId)
        {
            // The top 20 px strip of the window acts as its drag handle.
            GUI.DragWindow(new Rect(0, 0, this.m_OptionsWindowRect.width, 20));

            using (AllalorGUILayout.Horizontal())
            {
                using (AllalorGUILayout.BackgroundColor(Color.blue))
                {
                    // Writes straight into the static focus flag that OnGUI checks before jumping
                    // to the end.
                    m_FocusNewLine = GUILayout.Toggle(m_FocusNewLine, "Focus on Last Entry", m_ToolbarButtonStyle,
                                                      GUILayout.Height(TABS_BUTTON_HEIGHT*Screen.dpi));
                    if (GUILayout.Button("Clear Console", m_ToolbarButtonStyle,
                                         GUILayout.Height(TABS_BUTTON_HEIGHT*Screen.dpi)))
                    {
                        ClearLog();
                    }
                }

                GUILayout.FlexibleSpace();

                using (AllalorGUILayout.BackgroundColor(Color.red))
                {
                    if (GUILayout.Button("X", m_ToolbarButtonStyle, GUILayout.Width(TABS_BUTTON_HEIGHT * Screen.dpi),
                                         GUILayout.Height(TABS_BUTTON_HEIGHT*Screen.dpi)))
                    {
                        this.m_ShowOptionsWindow = false;
                    }
                }
            }

            using (AllalorGUILayout.Vertical())
            {
                using (AllalorGUILayout.ScrollView(ref this.m_ConsoleOptionsScrollPos))
                {
                    using (AllalorGUILayout.Vertical())
                    {
                        GUILayout.Label("Display Options", this.m_OptionsHeaderStyle);
                        using (AllalorGUILayout.Horizontal())
                        {
                            // A toggle returns its new state, so a mismatch with the stored flag
                            // means a click; the flag is then flipped and the rows re-rendered so
                            // existing entries take the new layout.
                            if (this.m_ShowClassAndMethodNames != GUILayout.Toggle(this.m_ShowClassAndMethodNames,
                                                                                   "Show Class & Method",
                                                                                   this.m_OptionButtonStyle,
                                                                                   GUILayout.Width(
                                                                                       DPI_REF),
                                                                                   GUILayout.Height(
                                                                                       DPI_REF)))
                            {
                                this.m_ShowClassAndMethodNames = !this.m_ShowClassAndMethodNames;

                                this.ReRenderLogs();
                            }
                            if (this.m_ShowFileNameAndLineNumber != GUILayout.Toggle(this.m_ShowFileNameAndLineNumber,
                                                                                     "Show File & Line",
                                                                                     this.m_OptionButtonStyle,
                                                                                     GUILayout.Width(
                                                                                         DPI_REF),
                                                                                     GUILayout.Height(
                                                                                         DPI_REF)))
                            {
                                this.m_ShowFileNameAndLineNumber = !this.m_ShowFileNameAndLineNumber;

                                this.ReRenderLogs();
                            }
                            if (this.m_ShowCallStack != GUILayout.Toggle(this.m_ShowCallStack, "Show Call Stack",
                                                                         this.m_OptionButtonStyle,
                                                                         GUILayout.Width(DPI_REF),
                                                                         GUILayout.Height(DPI_REF)))
                            {
                                this.m_ShowCallStack = !this.m_ShowCallStack;

                                this.ReRenderLogs();
                            }
                            // Font size and word wrap change the shared row style, so they apply
                            // on the next draw without re-rendering any rows.
                            if (GUILayout.Button("A+", this.m_OptionButtonStyleBigText,
                                                 GUILayout.Width(DPI_REF),
                                                 GUILayout.Height(DPI_REF)))
                            {
                                this.m_LogEntryLabelStyle.fontSize++;
                            }
                            if (GUILayout.Button("A-", this.m_OptionButtonStyleBigText,
                                                 GUILayout.Width(DPI_REF),
                                                 GUILayout.Height(DPI_REF)))
                            {
                                this.m_LogEntryLabelStyle.fontSize--;
                            }
                            this.m_LogEntryLabelStyle.wordWrap = GUILayout.Toggle(this.m_LogEntryLabelStyle.wordWrap,
                                                                                  "Word Wrap",
                                                                                  this.m_OptionButtonStyle,
                                                                                  GUILayout.Width(
                                                                                      DPI_REF),
                                                                                  GUILayout.Height(
                                                                                      DPI_REF));
                        }

                        GUILayout.Label("Text Color", this.m_OptionsHeaderStyle);
                        using (AllalorGUILayout.Horizontal())
                        {
                            // Grid of the seven colors in one row, 7 × 96 + 6 × 4 = 696 px wide;
                            // the chosen color is copied into the row style on every pass while
                            // this window is open.
                            m_CurrentLogTextColorIndex = GUILayout.SelectionGrid(m_CurrentLogTextColorIndex, m_ColorStrings,
                                                                                 NB_COLORS, this.m_OptionButtonStyle,
                                                                                 GUILayout.Width(NB_COLORS_F * DPI_REF + (NB_COLORS_F - 1f) * BUTTON_MARGIN_F),
                                                                                 GUILayout.Height(DPI_REF));
                            this.m_LogEntryLabelStyle.normal.textColor = m_LogTextColors[m_CurrentLogTextColorIndex];
                        }

                        GUILayout.Label("Log Level Filters", this.m_OptionsHeaderStyle);
                        using (AllalorGUILayout.Horizontal())
                        {
                            // Collects changes across all five level toggles, so several changes
                            // in one pass trigger a single ReFilterLogs.
                            var aFilterChanged = false;
                            var buttonStyle = GUI.skin.button;
                            buttonStyle.richText = true;
                            for (var aIndex = 0; aIndex < m_LevelLabels.Length; ++aIndex)
                            {
                                if (m_LogLevelFilter[aIndex] != GUILayout.Toggle(m_LogLevelFilter[aIndex],
                                                                                 m_LevelLabels[aIndex],
                                                                                 this.m_OptionButtonStyle,
                                                                                 GUILayout.Width(
                                                                                     DPI_REF),
                                                                                 GUILayout.Height(
                                                                                     DPI_REF)))
                                {
                                    m_LogLevelFilter[aIndex] = !m_LogLevelFilter[aIndex];
                                    aFilterChanged = true;
                                }
                            }

                            if (aFilterChanged)
                            {
                                this.ReFilterLogs();
                            }
                        }
                    }
                }
            }
        }
        #endregion GUI methods

        #endregion Main methods
    }
}
