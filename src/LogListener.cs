using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's log: Log, LogWarning and LogError write through Unity's Debug log. The component,
/// which AppBridge adds, listens to every message of that log while it is enabled and keeps the
/// warnings and errors, with their stack traces, in log.txt under Application.persistentDataPath.
/// </summary>
public class LogListener : MonoBehaviour
{
    private const string LogFileName = "log.txt";

    private string mLogPath;

    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    void Awake()
    {
        mLogPath = Path.Combine(Application.persistentDataPath, LogFileName);
    }

    void OnEnable()
    {
        Application.logMessageReceived += OnLogMessageReceived;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= OnLogMessageReceived;
    }

    private void OnLogMessageReceived(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Log)
        {
            return;
        }
        try
        {
            File.AppendAllText(mLogPath, string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}: {2}\n{3}\n", DateTime.Now, type, condition, stackTrace));
        }
        catch (IOException)
        {
            // The log file is a help for support only; a full or locked disk must not break the game.
        }
    }
}
