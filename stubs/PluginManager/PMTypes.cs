// Stand-in for the plugin manager's own types that src/ names: PMXmlValue (a parsed parameter value,
// named by XmlLoadDelegate only) and BubbleAd (the bubble ad component, BubbleAction).
using UnityEngine;

public class PMXmlValue
{
}

public class BubbleAd : MonoBehaviour
{
}
