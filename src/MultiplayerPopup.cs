using UnityEngine;

/// <summary>
/// Reminder popup inviting the player to try multiplayer for its reward; closed by its ok button.
/// </summary>
public class MultiplayerPopup : MonoBehaviour
{
    public GuiAnim[] elements;

    public void Show()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].Show();
        }
        DimmerAnim.Instance.Show();
    }

    public void Hide()
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].Hide();
        }
        DimmerAnim.Instance.Hide();
    }
}
