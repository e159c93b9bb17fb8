/*
 * Implements the logger interface on top of an internal log wrapper that is looked up lazily, on
 * the first message. Each level forwards to the wrapper method of the same name, except Log, which
 * maps to Debug. The single-argument overloads pass a null context object.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public class LoggerIgloo : ILogger
    {
        protected InternalLogWrapper m_Log;
        private string m_LoggerName;
        private Type m_LoggerType;


        public LoggerIgloo(string aLoggerName)
        {
            m_LoggerName = aLoggerName;
            m_LoggerType = null;
        }

        public LoggerIgloo(Type aType)
        {
            // Left null so that the name is generated from the type on first use.
            m_LoggerName = null;   // By default, will be build from aType
            m_LoggerType = aType;
        }

        /// <summary>
        /// Logger Wrapper
        /// </summary>
        /// <value>Return the Logger</value>
        private InternalLogWrapper LogWrapper
        {
            get
            {
                // The wrapper is cached after the first lookup. A non-empty explicit name wins;
                // otherwise the name comes from GenerateLoggerName with the type and an empty
                // string. An empty name given to the string constructor therefore reaches
                // GenerateLoggerName with a null type.
                if (m_Log != null) { return m_Log; }
                return m_Log = Debug.GetInternalLogger(string.IsNullOrEmpty(m_LoggerName) ? Debug.GenerateLoggerName(m_LoggerType, string.Empty) : m_LoggerName);
            }
        }

        public void Log(string aMessage)
        {
            Log(aMessage, null);
        }

        public void Log(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Debug(aMessage, aObject);
        }

        public void Info(string aMessage)
        {
            Info(aMessage, null);
        }

        public void Info(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Info(aMessage, aObject);
        }

        public void Warn(string aMessage)
        {
            Warn(aMessage, null);
        }

        public void Warn(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Warn(aMessage, aObject);
        }

        public void Error(string aMessage)
        {
            Error(aMessage, null);
        }

        public void Error(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Error(aMessage, aObject);
        }

        public void Fatal(string aMessage)
        {
            Fatal(aMessage, null);
        }

        public void Fatal(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Fatal(aMessage, aObject);
        }
    }
}
