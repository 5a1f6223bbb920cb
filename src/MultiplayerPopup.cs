/// <summary>
/// Reminder popup inviting the player to try multiplayer for its reward; closed by its ok button.
/// It shows and hides its elements over the dimmer as the pause popup does.
/// </summary>
public class MultiplayerPopup : PausePopup
{
}
