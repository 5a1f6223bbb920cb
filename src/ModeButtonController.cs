using UnityEngine;

/// <summary>
/// The difficulty button in settings: switches GameData's easy mode and shows the current mode on
/// the button.
/// </summary>
public class ModeButtonController : MonoBehaviour
{
    public exSpriteFont modeTxt;

    void Start()
    {
        UpdateButton();
    }

    public void SwitchMode()
    {
        GameData.Instance.data.easyMode = !GameData.Instance.data.easyMode;
        GameData.Instance.Save();
        UpdateButton();
    }

    /// <summary>
    /// Multiplayer runs are played in normal mode.
    /// </summary>
    public void SetNormalMode()
    {
        GameData.Instance.data.easyMode = false;
        UpdateButton();
    }

    public void RefreshAfterLoadGame()
    {
        UpdateButton();
    }

    void UpdateButton()
    {
        if (GameData.Instance.data.easyMode)
            modeTxt.text = "difficulty\neasy";
        else
            modeTxt.text = "difficulty\nnormal";
    }
}
