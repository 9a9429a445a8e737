/*
 * Thin wrappers that pass messages straight to Unity's Debug log, at info, formatted-info or
 * warning level.
 */
using UnityEngine;

/// <summary>
/// 日志输出
/// </summary>
public static class Logger
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogFormat(string format, params object[] args)
    {
        Debug.LogFormat(format, args);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }
}
