/*
 * Static helpers for recursive layer assignment, a signed 2D angle, a wait that ignores time
 * scale, two aspect-ratio factors, device capability flags and logging wrappers. Only the first
 * aspect factor keeps state between calls, caching its result in a static field with -1 as the
 * not-yet-computed marker. The other members compute on each call or return constants.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = System.Object;

public class GalmeLorLibrary : MonoBehaviour
{
    private static float screenProportiesNormalizedFactor = -1;
    private static float screenProportiesNormalizedFactor2 = -1;

    void Awake()
    {
    }
    
    /// <summary>
    /// Recurses through every descendant, so the whole hierarchy under root ends up on the same
    /// layer.
    /// </summary>
    public static void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform child in root)
            MoveToLayer(child, layer);
    }
    
    public float GetVectorsAngle2D(Vector2 v0, Vector2 v1)
    {
        // Atan2 with x first measures each heading from the +y axis. The difference is negated and
        // wrapped into -180..180, so v0 = (0,1) and v1 = (1,0) give -90.
        float angle0 = Mathf.Atan2(v0.x, v0.y);
        float angle1 = Mathf.Atan2(v1.x, v1.y);

        float angle = (angle1 - angle0) * -Mathf.Rad2Deg;
        if (angle > 180f)
            return angle - 360f;
        else if (angle < -180f)
            return angle + 360f;

        return angle;
    }
    
    /// <summary>
    /// The wait uses Time.realtimeSinceStartup, so it still ends when Time.timeScale is 0, and the
    /// caller can yield the returned Coroutine.
    /// </summary>
    public static Coroutine WaitForRealSeconds(MonoBehaviour behaviour, float seconds)
    {
        return behaviour.StartCoroutine(WaitForRealSecondsIEnumerator(seconds));
    }

    private static IEnumerator WaitForRealSecondsIEnumerator(float seconds)
    {
        float endRealTime = Time.realtimeSinceStartup + seconds;
        while (endRealTime > Time.realtimeSinceStartup)
            yield return 1;
    }
    
    public static float ScreenProportiesNormalizedFactor
    {
        get 
        {
            // Computed once from the long side over the short side, so orientation does not
            // matter: 16:9 gives 1.778*2.25-3 = 1.0, and 4:3 gives 0.0. A later resolution change
            // does not update the cached value.
            if (screenProportiesNormalizedFactor == -1)
            { 
                int w = Screen.width;
                int h = Screen.height;
                if (w<h)
                {
                    w = Screen.height;
                    h = Screen.width;
                }
                float screenDiagonalPropConverter = (float)w/(float)h;
                screenProportiesNormalizedFactor = (screenDiagonalPropConverter*2.25f) - 3;
            }
            return screenProportiesNormalizedFactor;
        }
    }
    
    public static float ScreenProportiesNormalizedFactor2
    {
        get 
        {
            // Unlike the first factor, this one is recomputed on every read and uses width over
            // height without swapping, so a 9:16 portrait screen gives 0.5625*5.333-3 = 0.0.
            float screenDiagonalPropConverter = (float)Screen.width/(float)Screen.height;
            screenProportiesNormalizedFactor2 = (screenDiagonalPropConverter*5.3333333f) - 3;
            return screenProportiesNormalizedFactor2;
        }
    }
    
    /// <summary>
    /// Returns a constant true whatever the hardware. IsVeryFastDevice, Is512MBMemoryDevice and
    /// IsLowMemoryDevice are likewise constants.
    /// </summary>
    public static bool IsSlowDevice
    {
        get { return true; 
        }
    }
    
    public static bool IsVeryFastDevice {
        get { return false; 
        }
    }

    public static bool IsRetinaDevice {
        get
        {
            // Both sides must exceed 768x1024, so 1536x2048 counts in either orientation but
            // exactly 768x1024 does not.
            if (Mathf.Min(Screen.width, Screen.height)>768 &&
                Mathf.Max(Screen.width, Screen.height)>1024) 
                return true;
            return false;
        }
    }
    
    public static bool Is512MBMemoryDevice {
        get { return true; 
        }
    }
    
    public static bool IsLowMemoryDevice {
        get { return true; 
        }
    }
    public static void EditorLog(string logMsg)
    {
        // Logs at error level, and only when running in the editor.
        if (Application.isEditor)
            Debug.LogError(logMsg);
    }
    
    public static void Log(string logMsg, bool force = false)
    {
        // Log, LogW and LogE print only while Logger.DEBUG is set, unless force is true.
        if (Logger.DEBUG || force) Debug.Log(logMsg);
    }
    
    public static void LogW(string logMsg, bool force = false)
    {
        if (Logger.DEBUG || force) Debug.LogWarning(logMsg);
    }

    public static void LogE(string logMsg, bool force = false)
    {
        if (Logger.DEBUG || force) Debug.LogError(logMsg);
    }
}
