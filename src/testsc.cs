using UnityEngine;

public class testsc : MonoBehaviour {

	public TapjoyUnity.Internal.TapjoyComponent tj;
	// Use this for initialization
	void Start () {
		// Overwrites the iOS SDK key at start; tj must be assigned in the inspector.
		tj.settings.IosSettings.SdkKey = "123";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
