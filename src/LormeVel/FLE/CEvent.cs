namespace LormeVel.FLE
{
    /// <summary>
    /// The event object a DataEventHandlerFunction receives.
    /// </summary>
    public class CEvent
    {
    }
}
