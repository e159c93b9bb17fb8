/*
 * Serializable record of one stack frame, with class, method, file and line all stored as strings.
 */
using System;

namespace BelmeZa
{
    [Serializable]
    public class StackFrameItem
    {
        private const string NA = "?";
        private string mClassName;
        private string mMethodName;
        private string mFileName;
        private string mLineNumber;

        /// <summary>
        /// Fields start as "?" so an unset frame shows a placeholder instead of null; the setters
        /// accept any value, null included.
        /// </summary>
        public StackFrameItem()
        {
            mClassName = NA;
            mMethodName = NA;
            mFileName = NA;
            mLineNumber = NA;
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
    }
}
