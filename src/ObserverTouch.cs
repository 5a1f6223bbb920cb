/// <summary>
/// One touch on a button, as passed to the TouchDown and TouchUp handlers.
/// </summary>
public class ObserverTouch
{
    public ObserverCollider TouchCollider { get; private set; }

    public ObserverTouch(ObserverCollider touchCollider)
    {
        TouchCollider = touchCollider;
    }
}
