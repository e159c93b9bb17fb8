/*
 * Sends structured log entries to a remote endpoint through RemoteLogger. InitializeWithServer
 * creates and starts the static instance; until then Instance is null and IsInitialized is false.
 */
using System;
using System.Collections.Generic;
using Thanos.Logging;

public class ElasticLogger
{
    public enum Severity
    {
        INFO,
        DEBUG,
        WARNING,
        ERROR,
        FATAL
    }

    private static ElasticLogger sLoggerInstance = null;

    private RemoteLogger logger;

    public static ElasticLogger Instance
    {
        get { return sLoggerInstance; }
    }

    public static bool IsInitialized
    {
        get { return sLoggerInstance != null; }
    }

    public ElasticLogger(string serverUrl)
    {
        var options = new RemoteLogger.InitOptions();
        options.EndPoint = serverUrl;
        options.IndexPrefix = "blast_mobile";
        this.logger = new RemoteLogger(options);
    }

    public static void InitializeWithServer(string serverUrl)
    {
        sLoggerInstance = new ElasticLogger(serverUrl);
        sLoggerInstance.Start();
    }

    public void Start()
    {
        // Start and Stop forward to RemoteLogger; InitializeWithServer already calls Start.
        this.logger.Start();
    }

    public void Stop()
    {
        this.logger.Stop();
    }

    public void Log(
        Severity severity, 
        string message,
        Dictionary<string, object> data = null)
    {
        // Each entry carries the severity name, the message and a UTC timestamp in
        // month/day/two-digit-year hour:minute:second.millisecond form.
        var all_data = new Dictionary<string, object>();
        all_data["severity"] = severity.ToString();
        all_data["message"] = message;
        all_data["datetime_utc"] = string.Format(
            "{0:MM/dd/yy HH:mm:ss.fff}", DateTime.UtcNow);

        if (data != null)
        {
            foreach (var kvp in data)
            {
                // Caller data is merged last, so a key such as message in data replaces the
                // built-in value.
                all_data[kvp.Key] = kvp.Value;
            }
        }

        this.logger.Log(all_data);
    }
}
