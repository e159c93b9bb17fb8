/*
 * Implements the logger interface by forwarding to Unity's console, with the single-argument
 * overloads passing a null context object. Log and Info both go to Debug.Log and Warn goes to
 * Debug.LogWarning. Error and Fatal both go to Debug.LogError, so the console does not tell those
 * two levels apart.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public class LoggerUnity : ILogger
    {
        public LoggerUnity() { }

        public void Log(string aMessage)
        {
            Log(aMessage, null);
        }

        public void Log(string aMessage, UnityEngine.Object aObject)
        {
            Debug.Log(aMessage, aObject);
        }

        public void Info(string aMessage)
        {
            Info(aMessage, null);
        }

        public void Info(string aMessage, UnityEngine.Object aObject)
        {
            UnityEngine.Debug.Log(aMessage, aObject);
        }

        public void Warn(string aMessage)
        {
            Warn(aMessage, null);
        }

        public void Warn(string aMessage, UnityEngine.Object aObject)
        {
            UnityEngine.Debug.LogWarning(aMessage, aObject);
        }

        public void Error(string aMessage)
        {
            Error(aMessage, null);
        }

        public void Error(string aMessage, UnityEngine.Object aObject)
        {
            UnityEngine.Debug.LogError(aMessage, aObject);
        }

        public void Fatal(string aMessage)
        {
            Fatal(aMessage, null);
        }

        public void Fatal(string aMessage, UnityEngine.Object aObject)
        {
            UnityEngine.Debug.LogError(aMessage, aObject);
        }
    }
}
