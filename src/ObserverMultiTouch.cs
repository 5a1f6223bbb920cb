/// <summary>
/// A touch of a multi-touch gesture: only MultiTouchDelegate's parameter type; nothing raises one.
/// </summary>
public class ObserverMultiTouch
{
}
