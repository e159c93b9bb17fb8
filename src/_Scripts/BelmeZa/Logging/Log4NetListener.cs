/*
 * LocationInfo holds a caller's class, method, file, line and a frame array, with "?" as the
 * placeholder text. Log4NetListener is a static hub shared by the whole process. Each published
 * logging event goes into a history capped at 1024 entries, dropping the oldest, and is then
 * passed to subscribers. Logger creation events are only forwarded and never stored. Logger names
 * are pulled through the OnGetLoggerNames delegate.
 */
using System;
using System.Collections.Generic;

namespace BelmeZa
{
    [Serializable]
    public class LocationInfo
    {
        private const string NA = "?";
        private string mClassName;
        private string mMethodName;
        private string mFileName;
        private string mLineNumber;
        private StackFrameItem[] mStackFrames;

        /// <summary>
        /// Every text field starts as "?" and the frame array is empty rather than null.
        /// </summary>
        public LocationInfo()
        {
            mClassName = NA;
            mMethodName = NA;
            mFileName = NA;
            mLineNumber = NA;
            mStackFrames = new StackFrameItem[]{};
        }

        /// <summary>
        /// The array holds aCallStackSize null slots; StackFrames returns this same array, so
        /// callers fill the slots through it.
        /// </summary>
        public LocationInfo( int aCallStackSize )
        {
            mClassName = NA;
            mMethodName = NA;
            mFileName = NA;
            mLineNumber = NA;
            mStackFrames = new StackFrameItem[aCallStackSize];
        }

        public string ClassName
        {
            get { return mClassName; }
            set { mClassName = value; }
        }

        public string MethodName
        {
            get { return mMethodName; }
            set { mMethodName = value; }
        }

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        public string LineNumber
        {
            get { return mLineNumber; }
            set { mLineNumber = value; }
        }

        public StackFrameItem[] StackFrames
        {
            get { return mStackFrames; }
        }
    }
    
    public static class Log4NetListener
    {
        private const int MAX_HISTORY_SIZE = 1024;
        private static readonly Queue<ConsolePlusEvent> mHistory = new Queue<ConsolePlusEvent>( MAX_HISTORY_SIZE );

        private static event Action<Object, ConsolePlusEvent> LoggingEventNotififations;
        private static event Action<Object, String> LoggerCreationEventNotififations;
        public static Func<Object, IList<String>> OnGetLoggerNames;

        public static void PublishLoggingEvent( Object aSender, ConsolePlusEvent aLoggingEvent )
        {
            // Dequeuing before enqueuing keeps Count at most 1024: at 1024 the oldest entry goes
            // and Count stays 1024. History is kept even with no subscribers.
            if ( mHistory.Count >= MAX_HISTORY_SIZE )
                mHistory.Dequeue();

            mHistory.Enqueue( aLoggingEvent );

            // An event with no subscribers is null, and invoking it would throw
            // NullReferenceException.
            if ( LoggingEventNotififations != null )
                LoggingEventNotififations( aSender, aLoggingEvent );
        }

        public static void SubscribeToLoggingEvents( Action<Object, ConsolePlusEvent> aCallback )
        {
            LoggingEventNotififations += aCallback;
        }

        public static void UnsubscribeFromLoggingEvents( Action<Object, ConsolePlusEvent> aCallback )
        {
            LoggingEventNotififations -= aCallback;
        }

        public static ICollection<ConsolePlusEvent> GetHistory()
        {
            // ToArray gives a snapshot, so later publishes or clears do not change what the caller
            // holds.
            return mHistory.ToArray();
        }

        public static void ClearHistory()
        {
            mHistory.Clear();
        }

        public static void PublishLoggerCreationEvent( Object aSender, String aLoggerName )
        {
            // Unlike logging events, creation events leave no history; late subscribers miss
            // earlier ones.
            if ( LoggerCreationEventNotififations != null )
                LoggerCreationEventNotififations( aSender, aLoggerName );
        }

        public static void SubscribeToLoggerHierarchyChanges( Action<Object, String> aCallback )
        {
            LoggerCreationEventNotififations += aCallback;
        }

        public static void UnsubscribeFromLoggerHierarchyChanges( Action<Object, String> aCallback )
        {
            LoggerCreationEventNotififations -= aCallback;
        }

        public static IList<String> GetCurrentLoggerNames()
        {
            IList<String> lLoggerNames = null;

            // Stays null when no provider is assigned; the provider always receives null as its
            // argument.
            if ( OnGetLoggerNames != null )
                lLoggerNames = OnGetLoggerNames.Invoke( null );

            return lLoggerNames;
        }
    }
}
