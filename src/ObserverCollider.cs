using UnityEngine;

/// <summary>
/// A touchable button: raises TouchDown when its collider is pressed and TouchUp when released.
/// </summary>
public class ObserverCollider : MonoBehaviour
{
    public event ObserverColliderTouchEventHandler TouchDown;
    public event ObserverColliderTouchEventHandler TouchUp;

    ObserverTouch touch;

    ObserverTouch GetTouch()
    {
        if (touch == null)
            touch = new ObserverTouch(this);
        return touch;
    }

    void OnMouseDown()
    {
        if (TouchDown != null)
            TouchDown(GetTouch());
    }

    void OnMouseUp()
    {
        if (TouchUp != null)
            TouchUp(GetTouch());
    }
}
