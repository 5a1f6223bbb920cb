// Stand-in for the plugin manager's own types that src/ names: PMXmlValue (one parsed parameter
// value, XmlLoadDelegate) and BubbleAd (the bubble ad component, BubbleAction).
using UnityEngine;

public class PMXmlValue
{
	public PMXmlValueType type;
	public string value;
}

public class BubbleAd : MonoBehaviour
{
}
