// Stands in for Tapjoy's Unity component and its settings: the SDK keys are only kept.
using UnityEngine;

namespace TapjoyUnity.Internal
{
	public class TapjoyComponent : MonoBehaviour
	{
		public TapjoySettings settings = new TapjoySettings();
	}

	public class TapjoySettings
	{
		public PlatformSettings IosSettings = new PlatformSettings();
	}

	public class PlatformSettings
	{
		public string SdkKey;
	}
}
