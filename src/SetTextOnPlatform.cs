/*
 * Holds a list of platform and text pairs set in the Inspector; the Platform enum has one value.
 */
using System;
using UnityEngine;


public class SetTextOnPlatform : MonoBehaviour{

	public PlatformTxtInfo[] platformInfo;

	[Serializable]
	public class PlatformTxtInfo{
		public Platform platform;
		public string text;
	}

	public enum Platform{
		webplayer	
	}

	void Start () {
		foreach(PlatformTxtInfo info in platformInfo){
		}
	}
}
