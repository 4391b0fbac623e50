using UnityEngine;

/// <summary>
/// Log lines of the ad layer, written through Debug.
/// </summary>
public static class LogTool
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogDebug(object message)
    {
        Debug.Log("[Debug] " + message);
    }

    public static void Error(object message)
    {
        Debug.LogError(message);
    }
}
