using UnityEngine;

/// <summary>
/// Pause popup with the resume and menu buttons, shown over the dimmer while the game is paused.
/// </summary>
public class PausePopup : MonoBehaviour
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
