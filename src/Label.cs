using UnityEngine;

/// <summary>
/// A text field (score, coins, stats); the text is shown through the exSpriteFont on the same
/// object.
/// </summary>
public class Label : MonoBehaviour
{
    string labelText = string.Empty;
    exSpriteFont font;

    public string text
    {
        get
        {
            return labelText;
        }
        set
        {
            labelText = value;
            if (font == null)
                font = GetComponent<exSpriteFont>();
            if (font != null)
                font.text = value;
        }
    }
}
