/*
 * Holds one log record as a serializable bag of get/set properties: log4net-style data (logger,
 * rendered message, thread, timestamps, location, exception, user, domain, identity) plus Unity
 * additions (laid-out message, context object, level index). LevelDisplayName is the only derived
 * value; it maps the level index to a fixed name.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Model of a ConsolePlus log event.
    /// </summary>
    [Serializable]
    public class ConsolePlusEvent
    {
        #region Public

        /// <summary>
        /// Initializes an instance of ConsolePlusEvent.
        /// </summary>
        public ConsolePlusEvent()
        {
        }
        #endregion Public

        #region Fields

        private string mLaidOutMessage;
        private UnityEngine.Object mUnityContext;
        /// <summary>
        /// Cast to int, this level indexes mLevelNames here and the level-ordered arrays in
        /// ConsolePlusScreen, so only values 0 to 4 can be used with them.
        /// </summary>
        private LevelIndices mLevelIndex;

        private string mLoggerName;
        private string mRenderedMessage;
        private string mThreadName;

        private DateTime mTimeStamp;
        private long mTimeStamp_ms;
        private LocationInfo mLocationInformation;
        private Exception mExceptionObject;

        private string mUserName;
        private string mDomain;
        private string mIdentity;

        #endregion Fields

        #region Properties

        // *********************************
        // *********** log4net ************* 
        // *********************************
        public string LoggerName
        {
            get { return mLoggerName; }
            set { mLoggerName = value; }
        }

        public string RenderedMessage
        {
            get { return mRenderedMessage; }
            set { mRenderedMessage = value; }
        }

        public string ThreadName
        {
            get { return mThreadName; }
            set { mThreadName = value; }
        }

        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }

        public long TimeStamp_ms
        {
            get { return mTimeStamp_ms; }
            set { mTimeStamp_ms = value; }
        }

        public LocationInfo LocationInformation
        {
            get { return mLocationInformation; }
            set { mLocationInformation = value; }
        }

        public System.Exception ExceptionObject
        {
            get { return mExceptionObject; }
            set { mExceptionObject = value; }
        }

        public string UserName
        {
            get { return mUserName; }
            set { mUserName = value; }
        }

        public string Domain
        {
            get { return mDomain; }
            set { mDomain = value; }
        }

        public string Identity
        {
            get { return mIdentity; }
            set { mIdentity = value; }
        }

        // ***********************************
        // *********** Unity Ext.  *********** 
        // ***********************************
        public string LaidOutMessage
        {
            get { return mLaidOutMessage; }
            set { mLaidOutMessage = value; }
        }

        public UnityEngine.Object UnityContext
        {
            get { return mUnityContext; }
            set { mUnityContext = value; }
        }

        public LevelIndices LevelIndex
        {
            get { return mLevelIndex; }
            set { mLevelIndex = value; }
        }

        /// <summary>
        /// Casts the level to int and indexes mLevelNames, so 0 gives DEBUG and 3 gives ERROR,
        /// while a value outside 0 to 4 throws IndexOutOfRangeException. An event whose level was
        /// never set holds the enum's zero value and reads as DEBUG.
        /// </summary>
        public string LevelDisplayName
        {
            get { return mLevelNames[(int) mLevelIndex]; }
        }

        /// <summary>
        /// Order runs DEBUG to FATAL and must stay in step with the level pictos, filter captions
        /// and filter flags in ConsolePlusScreen, which are indexed by the same cast level.
        /// </summary>
        static readonly string[] mLevelNames = new[] {"DEBUG", "INFO", "WARN", "ERROR", "FATAL"};

        #endregion Properties
    }
}
