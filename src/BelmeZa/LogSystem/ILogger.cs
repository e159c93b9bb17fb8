namespace BelmeZa
{
    /// <summary>
    /// A named logger of the framework, with an optional Unity context object.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Each level has two forms. The second also takes a Unity object.
        /// </summary>
        void Log(string aMessage);
        void Log(string aMessage, UnityEngine.Object aObject);
        void Info(string aMessage);
        void Info(string aMessage, UnityEngine.Object aObject);
        void Warn(string aMessage);
        void Warn(string aMessage, UnityEngine.Object aObject);
        void Error(string aMessage);
        void Error(string aMessage, UnityEngine.Object aObject);
        void Fatal(string aMessage);
        void Fatal(string aMessage, UnityEngine.Object aObject);
    }
}
