/*
 * Holds, per platform, a local translation vector as serializable Inspector data; Start walks the
 * list, and the Platform enum has one value.
 */
using System;
using UnityEngine;


public class SetTranslateOnPlatform : MonoBehaviour{

    public PlatformTxtInfo[] platformInfo;

    [Serializable]
    public class PlatformTxtInfo
    {
        public Platform platform;
        public Vector3 localTranslateVector;
    }

    public enum Platform
    {
        webplayer
    }

    void Start()
    {
        foreach (PlatformTxtInfo info in platformInfo)
        {
        }
    }
}
