using UnityEngine;

/// <summary>
/// Debug switch of the game's logging; Log prints only while DEBUG is on.
/// </summary>
public static class Logger
{
    public static bool DEBUG = false;

    public static void Log(string logMsg)
    {
        if (DEBUG) Debug.Log(logMsg);
    }
}
