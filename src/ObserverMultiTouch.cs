/// <summary>
/// A touch of a multi-touch gesture (MultiTouchDelegate); the same data as a single touch.
/// </summary>
public class ObserverMultiTouch : ObserverTouch
{
    public ObserverMultiTouch(ObserverCollider touchCollider) : base(touchCollider)
    {
    }
}
