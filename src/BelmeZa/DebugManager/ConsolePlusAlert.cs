/*
 * Shows error and fatal log entries one by one as a timed popup. Each such event is rendered to
 * text and queued. Update moves to the next queued entry once the current one has been shown for
 * ten seconds, and OnGUI draws that entry with a counter, a countdown and buttons. Clicking the
 * countdown pins the popup and reveals a button that opens the full console, while Close ends the
 * current entry so the next one, if any, follows. Nothing is drawn while the full console screen
 * exists.
 */
using ObreVik.Reflection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Event = BelmeZa.ConsolePlusEvent;

namespace BelmeZa
{
    public class ConsolePlusAlert : MonoSingleton<ConsolePlusAlert>
    {
        /// <summary>
        /// Write-only and static, so the colour applies to every popup and survives destroying the
        /// instance.
        /// </summary>
        public static Color ColorAlertText
        {
            set { mColorText = value; }
        }

        /// <summary>
        /// Replays the listener's history through the same handler, so errors logged before the
        /// popup existed are queued too.
        /// </summary>
        protected override void Init()
        {
            Log4NetListener.SubscribeToLoggingEvents(OnNewLoggingEvent);

            var evtHistory = Log4NetListener.GetHistory();
            foreach (var evt in evtHistory)
            {
                OnNewLoggingEvent(null, evt);
            }

            var stream = typeof(ConsolePlusAlert).GetAssembly().GetManifestResourceStream("BelmeZa.Console.Resources.error.png");
            var tex = new Texture2D(24, 24);

            using (var reader = new BinaryReader(stream))
            {
                tex.LoadImage(reader.ReadBytes((int)stream.Length));
            }

            mErrorIcon = tex;

            GameObject.DontDestroyOnLoad(gameObject);
        }

        protected override void OnDestroy()
        {
            Log4NetListener.UnsubscribeFromLoggingEvents(OnNewLoggingEvent);
            mLogs.Clear();
            mLogs = null;
            base.OnDestroy();
        }

        private Texture2D mErrorIcon = null;

        bool mKeepDisplay = false;
        const float TIME_DISPLAY = 10.0f;
        float mTimeRef = 0.0f;
        /// <summary>
        /// Fixed from the screen size at creation. Buttons are 10% of the screen height, for
        /// example 108 pixels on a 1080-pixel screen.
        /// </summary>
        readonly float mSizeButton = Screen.height * 0.1f;
        readonly float mSizePanelLogHeight = Screen.height * 0.3f;
        readonly float mSizePanelLogWidth = Screen.width;
        /// <summary>
        /// Starts at -1 with the timer already at TIME_DISPLAY, so the first Update after an entry
        /// arrives moves to entry 0 and starts its countdown.
        /// </summary>
        int mCurrentLogDisplay = -1;
        float mCurrentTime = TIME_DISPLAY;
        List<string> mLogs = new List<string>(256);
        Vector2 mScrollPos = Vector2.one;

        void Update()
        {
            // Advances only when the current entry has expired and is not pinned, and only if a
            // later entry exists. Otherwise the popup stays hidden until one arrives.
            if (mCurrentTime >= TIME_DISPLAY && !mKeepDisplay)
            {
                if (mCurrentLogDisplay < mLogs.Count - 1)
                {
                    mCurrentTime = 0.0f;
                    mTimeRef = Time.realtimeSinceStartup;
                    mCurrentLogDisplay++;
                }
            }
        }

        void OnGUI()
        {
            if (mCurrentTime < TIME_DISPLAY || mKeepDisplay)
            {
                if (!MonoSingleton<ConsolePlusScreen>.IsInstantiated)
                {
                    // The elapsed time is only updated here, so the countdown is frozen while the
                    // full console screen exists.
                    mCurrentTime = Time.realtimeSinceStartup - mTimeRef;

                    GUILayout.BeginHorizontal(GUI.skin.box, GUILayout.Height(mSizePanelLogHeight), GUILayout.Width(mSizePanelLogWidth));
                    var style = new GUIStyle
                    {
                        fontStyle = FontStyle.Bold,
                        fontSize = 18,
                        normal = { textColor = mColorText }
                    };

                    GUILayout.BeginVertical();
                    // The counter is one-based, for example 3 / 5 for the third of five entries.
                    GUILayout.Label(new GUIContent(mCurrentLogDisplay + 1 + " / " + mLogs.Count), style);
                    GUILayout.FlexibleSpace();

                    if (GUILayout.Button("Close", GUILayout.Width(mSizeButton), GUILayout.Height(mSizeButton)))
                    {
                        // Forcing the time to the limit hides the popup and lets the next Update
                        // move on to any later entry.
                        mCurrentTime = TIME_DISPLAY;
                        mKeepDisplay = false;
                    }

                    if (!mKeepDisplay)
                    {
                        // Shows the remaining seconds, for example 10 - 3.26 prints 6.7. Clicking
                        // it pins the popup.
                        if (GUILayout.Button((TIME_DISPLAY - mCurrentTime).ToString("0.0"), GUILayout.Width(mSizeButton), GUILayout.Height(mSizeButton)))
                        {
                            mKeepDisplay = true;
                        }
                    }

                    if (mKeepDisplay)
                    {
                        if (GUILayout.Button("Console", GUILayout.Width(mSizeButton), GUILayout.Height(mSizeButton)))
                        {
                            ConsolePlusScreen.ActivateDebuggerDevice(true, true);
                        }
                    }

                    GUILayout.EndVertical();

                    // Message lines use a smaller font than the counter.
                    style.fontSize = 15;
                    mScrollPos = GUILayout.BeginScrollView(mScrollPos);

                    foreach (string str in LogMessageUtils.Crop(mLogs[mCurrentLogDisplay]))
                    {
                        GUILayout.Label(str, style);
                    }

                    GUILayout.EndScrollView();

                    GUILayout.EndHorizontal();
                }
            }
        }

        /// <summary>
        /// Creates the popup only when none exists, and only outside the editor unless
        /// aEvenIfInEditor is set. Deactivating destroys the instance's game object at once.
        /// </summary>
        public static void ActivateAlertError(bool aActivate, bool aEvenIfInEditor = false)
        {
            if (!MonoSingleton<ConsolePlusAlert>.IsInstantiated && aActivate)
            {
                if (aEvenIfInEditor || !Application.isEditor)
                {
                    var obj = new GameObject("_AlertPopup");
                    obj.AddComponent<ConsolePlusAlert>();
                }
            }
            if (!aActivate && MonoSingleton<ConsolePlusAlert>.IsInstantiated)
            {
                DestroyImmediate(MonoSingleton<ConsolePlusAlert>.Instance.gameObject);
            }
        }

        static Color mColorText = Color.red;

        /// <summary>
        /// Keeps only Error and Fatal levels, appending stack frames when location information is
        /// present. The sender is not used, which lets the history replay pass null.
        /// </summary>
        public void OnNewLoggingEvent(object aSender, Event aLogEvt)
        {
            switch (aLogEvt.LevelIndex)
            {
                case LevelIndices.Error:
                case LevelIndices.Fatal:
                    {
                        var sb = new StringBuilder();
                        ConsolePlusRendering.RenderLaidOutMessage(sb, aLogEvt);
                        if (aLogEvt.LocationInformation != null)
                        {
                            ConsolePlusRendering.RenderStackFrames(sb, aLogEvt, true, true);
                        }
                        mLogs.Add(sb.ToString());
                        break;
                    }
            }
        }
    }
}
