using UnityEngine;

/// <summary>
/// Logging front for the game; every call goes to the engine's Debug log.
/// </summary>
public static class DebugUtils
{
    public static void Log(string message, int channel = 0, DebugCategory category = DebugCategory.ALL)
    {
        Debug.Log(message);
    }

    public static void LogWarning(string message)
    {
        Debug.LogWarning(message);
    }

    public static void Warning(string message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}

/// <summary>
/// Log channels, passed in DebugUtils.Log's channel slot.
/// </summary>
public static class DebugChannels
{
    public const int GameManager = 1;
}

/// <summary>
/// Print styles, passed in DebugUtils.Log's channel slot.
/// </summary>
public static class PrintStyle
{
    public const int TAG = 2;
}
