/*
 * Three static wrappers, one per Unity log level, each checking the same flag before forwarding.
 */
using UnityEngine;

/// <summary>
/// 可开关的日志：EnableLog 打开时才写到 Debug
/// </summary>
public class Debuger
{
    /// <summary>
    /// Off by default and global, so even LogError prints nothing until code sets it true.
    /// </summary>
    public static bool EnableLog = false;

    public static void Log(object message)
    {
        if (EnableLog)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message)
    {
        if (EnableLog)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message)
    {
        if (EnableLog)
        {
            Debug.LogError(message);
        }
    }
}
