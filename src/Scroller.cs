/*
 * Moves this object along one local axis as a drag-and-snap item strip, driven by mouse button 0
 * inside a screen band. Awake builds the slot table pozycje from the starting local position. Each
 * frame, Scroll converts pointer motion to world units, and Update adds it to the target
 * positionHelper and eases the transform toward that target. On release, EndScroll snaps the
 * target to the nearest slot, may step one item on a fast flick, and raises OnItemSelected. The
 * public Set and Scroll methods move the same target, so Awake must run before any of them.
 */
using System;
using UnityEngine;


public class Scroller : MonoBehaviour
{
    /// <summary>
    /// Target local position that the transform eases toward in Update; drags, snaps and the Set
    /// methods all write here rather than to the transform.
    /// </summary>
    private Vector3 positionHelper;
    Vector3 oldmousePosition = Vector3.zero;
    /// <summary>
    /// World-unit pointer motion along the scroll axis from the latest Scroll call; Update consumes
    /// it and resets it each frame.
    /// </summary>
    private float targetDelta;
    private Transform trans;
    /// <summary>
    /// Holds Time.time at touch, then is overwritten in EndScroll with the drag's duration in
    /// seconds.
    /// </summary>
    float timeElapsed;

    /// <summary>
    /// Holds the pointer's world axis coordinate at touch; EndScroll turns it into the signed drag
    /// distance.
    /// </summary>
    float distance;
    /// <summary>
    /// Visible item index when the drag began; a flick counts only if the visible index is still
    /// the same on release.
    /// </summary>
    int startScrollIndex;
    bool moved;
    float startScrolltime = 0, deltamousePosition;

    Vector2 startScrollPosition = Vector2.zero;
    Vector2 endScrollPosition = Vector2.zero;
    float endScrolltime = 0;

    /// <summary>
    /// Spacing between neighbouring slots in local units; with a start of 0 and the default -7,
    /// three items sit at 0, -7 and -14.
    /// </summary>
    public float itemsDeltaPosition = -7f;
    public float scrollSpeed = 0.02f;

    /// <summary>
    /// Raised by SelectItemIndex with the chosen index on release and by the Set methods; the null
    /// check means no subscriber is needed.
    /// </summary>
    public event ScrollerEventHandler OnItemSelected;

    public delegate void ScrollerEventHandler(int index);

    void SelectItemIndex(int index)
    {
        if (OnItemSelected != null) OnItemSelected(index);
    }

    public void ScrollLeft()
    {
        MoveLeft();
    }

    public void ScrollRight()
    {
        MoveRight();
    }

    public enum Type
    {
        horizontal,
        vertical
    }
    public Type scrollerType;

    public Camera scrollerCamera;

    public int itemsCount;
    public float zakladka;

    [HideInInspector]
    public bool initialized;


    /// <summary>
    /// Fractions of the screen across the scroll direction that bound the touch band: of the height
    /// for horizontal, of the width for vertical.
    /// </summary>
    public float scrollAreaStart;
    public float scrollAreaEnd = 1f;

    Vector2 scrollAreaScreenDimensions;
    Vector2 scrollAreaScreenStart;

    /// <summary>
    /// Easing rate for the lerp in Update; 8 marks a drag that has not yet snapped, and
    /// NajblizszaPozycja lowers it to 4 once it snaps.
    /// </summary>
    float Target, Pos, lerpFactor = 8f;
    bool fDis;

    /// <summary>
    /// Slot positions along the scroll axis, one per item, indexed like the items.
    /// </summary>
    float[] pozycje;
    float tmp1, tmp2;
    bool isTaped = false;

    public bool EDITOR_drawGismo = true;

    #region gismo
    /// <summary>
    /// Draws the touch band in the Scene view as green lines every 30 pixels from its start, then a
    /// blue line at its end; with height 1000 and a band of 0.2 to 0.8, green lines fall at 200,
    /// 230 and so on up to 770, and the blue one at 800.
    /// </summary>
    void OnDrawGizmos()
    {
        if (!EDITOR_drawGismo || scrollerCamera == null)
            return;
        // Screen points at z 1 map to world points one unit in front of the camera.
        Vector3 from = Vector3.zero, to = Vector3.zero;
        float fromPixels = 0f, fIncrementPixels = 0f, toPixels = 0f;
        switch (scrollerType)
        {
            case Type.horizontal:
                from = new Vector3(0f, 0f, 1f);
                to = new Vector3(Screen.width, 0f, 1f);
                fromPixels = scrollAreaStart * Screen.height;
                toPixels = scrollAreaEnd * Screen.height;
                fIncrementPixels = 30f;
                break;
            case Type.vertical:
                from = new Vector3(0f, 0f, 1f);
                to = new Vector3(0f, Screen.height, 1f);
                fromPixels = scrollAreaStart * Screen.width;
                toPixels = scrollAreaEnd * Screen.width;
                fIncrementPixels = 30f;
                break;
        }

        // Caps the loop at about 5000 lines, so a very wide band cannot keep drawing.
        int j = 5000;
        do
        {
            switch (scrollerType)
            {
                case Type.horizontal:
                    from.y = fromPixels;
                    to.y = fromPixels;
                    fromPixels += fIncrementPixels;
                    break;
                case Type.vertical:
                    from.x = fromPixels;
                    to.x = fromPixels;
                    fromPixels += fIncrementPixels;
                    break;
            }
            Debug.DrawLine(scrollerCamera.ScreenToWorldPoint(from), scrollerCamera.ScreenToWorldPoint(to), Color.green);
            if (j-- < 0)
            {
                Debug.LogError("GalmeLor: ed exp");
                break;
            }
        }
        while (fromPixels < toPixels);
        // The blue end line sits at toPixels, across the scroll direction as the green ones.
        if (scrollerType == Type.horizontal) { from.y = toPixels; to.y = toPixels; }
        else { from.x = toPixels; to.x = toPixels; }
        Debug.DrawLine(scrollerCamera.ScreenToWorldPoint(from), scrollerCamera.ScreenToWorldPoint(to), Color.blue);
    }
    #endregion
    /// <summary>
    /// Converts the band fractions to a pixel start and size using the screen size at call time;
    /// height 1000 with 0.2 to 0.8 gives start y 200 and height 600.
    /// </summary>
    void InitScrollArea()
    {
        switch (scrollerType)
        {
            case Type.horizontal:
                scrollAreaScreenStart = new Vector2(0f, scrollAreaStart * Screen.height);
                scrollAreaScreenDimensions = new Vector2(Screen.width, (scrollAreaEnd - scrollAreaStart) * Screen.height);
                break;
            case Type.vertical:
                scrollAreaScreenStart = new Vector2(scrollAreaStart * Screen.width, 0f);
                scrollAreaScreenDimensions = new Vector2((scrollAreaEnd - scrollAreaStart) * Screen.width, Screen.height);
                break;
        }
    }

    void Awake()
    {
        trans = transform;
        positionHelper = trans.localPosition;

        InitScrollArea();

        // Multiplies by 2.5 - 0.001 × height: at height 1000 the factor is 1.5, so 0.02 becomes
        // 0.03.
        scrollSpeed *= -0.001f * Screen.height + 2.5f;

        isTaped = false;
        tmp1 = zakladka;
        tmp2 = scrollSpeed / 2;
        fDis = false;

        float tmpPos = 0;
        switch (scrollerType)
        {
            case Type.horizontal:
                tmpPos = trans.localPosition.x;
                break;
            case Type.vertical:
                tmpPos = trans.localPosition.y;
                break;
        }

        // Each slot is the start position plus i spacings; itemsCount must be at least 1, since
        // pozycje[0] is read just below.
        pozycje = new float[itemsCount];
        for (int i = 0; i < itemsCount; i++)
        {
            pozycje[i] = tmpPos + i * itemsDeltaPosition;
        }

        // Full strip length; 3 items at -7 spacing give 21.
        fromFirstToLastItemDistance = Mathf.Abs(itemsCount * itemsDeltaPosition);
        // With negative spacing the first slot is the highest position and the last the lowest;
        // Update clamps horizontal drags between them.
        maxPosition = pozycje[0];
        minPosition = pozycje[pozycje.Length - 1];

        initialized = true;
    }
    int currentCarousselRotation = 0;
    float fromFirstToLastItemDistance = 0;
    float minPosition = 0, maxPosition = 0;
    float deltaMousePosition = 0;
    Vector3 oldMousePosition = Vector3.zero;

    void Update()
    {
        // A held button outside the band neither scrolls nor ends the drag; only releasing the
        // button calls EndScroll.
        if (Input.GetMouseButton(0))
        {
            switch (scrollerType)
            {
                case Type.horizontal:
                    // Bounds are exclusive: a band from 200 to 800 pixels accepts y strictly
                    // between those values.
                    if (Input.mousePosition.y > scrollAreaScreenStart.y && Input.mousePosition.y < (scrollAreaScreenStart.y + scrollAreaScreenDimensions.y))
                        Scroll();
                    break;
                case Type.vertical:
                    if (Input.mousePosition.x > scrollAreaScreenStart.x && Input.mousePosition.x < (scrollAreaScreenStart.x + scrollAreaScreenDimensions.x))
                        Scroll();
                    break;
            }
        }
        else
            EndScroll();

        // Drag motion moves the target only while a touch is active.
        if (isTaped)
            switch (scrollerType)
            {
                case Type.horizontal:
                    positionHelper.x = positionHelper.x + targetDelta;
                    positionHelper.x = Mathf.Clamp(positionHelper.x, minPosition, maxPosition);
                    break;
                case Type.vertical:
                    positionHelper.y = positionHelper.y + targetDelta;
                    break;
            }
        // Each frame's drag is applied once; a held finger outside the area adds nothing.
        targetDelta = 0;

        // Each frame closes a fraction Time.deltaTime × lerpFactor of the gap, about 0.13 at 60
        // fps with factor 8, and stops once within 0.01 units.
        if (Vector3.Distance(trans.localPosition, positionHelper) > 0.01f)
        {
            trans.localPosition = Vector3.Lerp(trans.localPosition, positionHelper, Time.deltaTime * lerpFactor);
        }
    }

    /// <summary>
    /// Begins a drag once per touch: resets the easing to 8 so the next release snaps, and records
    /// the start index, time and world position that the flick test in EndScroll uses.
    /// </summary>
    void StartScroll()
    {
        if (isTaped)
            return;

        isTaped = true;
        targetDelta = 0;
        lerpFactor = 8f;
        // Seeding the old position with the current one makes the first Scroll delta zero, so the
        // item does not jump on touch.
        oldmousePosition = Input.mousePosition;

        startScrollIndex = GetSelectedIndex();

        timeElapsed = Time.time;
        // Flick distance is measured on the scroll axis in world units.
        Vector3 world = scrollerCamera.ScreenToWorldPoint(Input.mousePosition);
        distance = scrollerType == Type.horizontal ? world.x : world.y;
        moved = false;

        startScrollPosition = oldmousePosition;
        startScrolltime = Time.time;
    }

    /// <summary>
    /// Ends a drag: snaps the target to a slot, applies a one-item flick if the visible index has
    /// not changed, then reports the selection.
    /// </summary>
    void EndScroll()
    {
        if (!isTaped)
            return;
        deltaMousePosition = 0;
        oldMousePosition = Input.mousePosition;

        isTaped = false;

        switch (scrollerType)
        {
            case Type.horizontal:
                positionHelper.x = NajblizszaPozycja(positionHelper.x);
                break;
            case Type.vertical:
                positionHelper.y = NajblizszaPozycja(positionHelper.y);
                break;
        }

        bool stepped = false;
        // Uses the transform's visible index, which lags the target, so a short quick swipe that
        // has not yet carried the view past a slot can still step.
        if (startScrollIndex == GetSelectedIndex())
        {
            timeElapsed = Time.time - timeElapsed;
            Vector3 world = scrollerCamera.ScreenToWorldPoint(Input.mousePosition);
            distance = (scrollerType == Type.horizontal ? world.x : world.y) - distance;
            // Speed in world units per second; 3 units in 0.2 s gives 15, which is above the
            // threshold of 10.
            float speed = distance / timeElapsed;

            // A positive flick goes to the previous index, which with negative spacing is the slot
            // at the higher position; the guard stops at index 0.
            if (speed > 10f)
            {
                stepped = startScrollIndex > 0;
                if (stepped)
                    SetSliderPos(startScrollIndex - 1);
            }
            else if (speed < -10f)
            {
                // A negative flick steps forward unless the drag began on the last item.
                stepped = startScrollIndex < itemsCount - 1;
                if (stepped)
                    SetSliderPos(startScrollIndex + 1);
            }
        }

        int targetIndex = GetTargetIndex();
        // A flick's step has been reported by SetSliderPos; any other release is reported here
        // (indices from GetTargetIndex are always below itemsCount).
        if (!stepped && targetIndex < itemsCount)
        {
            SelectItemIndex(targetIndex);
        }

        endScrollPosition = oldmousePosition;
        endScrolltime = Time.time;
    }

    /// <summary>
    /// Converts this frame's pointer motion into world units along the scroll axis by mapping the
    /// old and new screen positions through the camera; starts the drag first if needed.
    /// </summary>
    void Scroll()
    {
        if (!isTaped)
            StartScroll();

        switch (scrollerType)
        {
            case Type.horizontal:
                deltamousePosition = Input.mousePosition.x - oldmousePosition.x;
                targetDelta = scrollerCamera.ScreenToWorldPoint(Input.mousePosition).x - scrollerCamera.ScreenToWorldPoint(oldmousePosition).x;
                break;
            case Type.vertical:
                deltamousePosition = Input.mousePosition.y - oldmousePosition.y;
                targetDelta = scrollerCamera.ScreenToWorldPoint(Input.mousePosition).y - scrollerCamera.ScreenToWorldPoint(oldmousePosition).y;
                break;
        }

        // moved latches once a single frame's motion exceeds 0.1 world units and is cleared by
        // StartScroll.
        if (!moved && Mathf.Abs(targetDelta) > 0.1f)
            moved = true;

        // Storing the position makes the next delta incremental rather than measured from the
        // touch point.
        oldmousePosition = Input.mousePosition;
    }

    /// <summary>
    /// Returns the slot nearest to a.
    /// </summary>
    float NajblizszaPozycja(float a)
    {
        // Snaps only while lerpFactor is 8, that is once per drag; later calls return a unchanged.
        // The search keeps the first slot with the smallest gap, so a = -10 with slots 0, -7 and
        // -14 gives -7.
        if (lerpFactor == 8f)
        {
            lerpFactor = 4f;
        }
        else
        {
            return a;
        }

        int nearestIndex = 0;
        float nearestDistance = float.MaxValue;

        for (int i = 0; i < itemsCount; i++)
        {
            if (nearestDistance > Mathf.Abs(a - pozycje[i]))
            {
                nearestDistance = Mathf.Abs(a - pozycje[i]);
                nearestIndex = i;
            }
        }
        return pozycje[nearestIndex];
    }

    void MoveLeft()
    {
        // Steps one index toward the first item, clamped, so at index 0 it stays there but still
        // raises OnItemSelected.
        if (itemsCount > 0)
            SetSliderPos(Mathf.Clamp(GetTargetIndex() - 1, 0, itemsCount - 1));
    }

    void MoveRight()
    {
        if (itemsCount > 0)
            SetSliderPos(Mathf.Clamp(GetTargetIndex() + 1, 0, itemsCount - 1));
    }

    /// <summary>
    /// Sets only the target, so the transform eases there in Update; i must be a valid index,
    /// because pozycje is read without clamping. The event gets the index recomputed from the new
    /// target.
    /// </summary>
    public void SetSliderPos(int i)
    {
        switch (scrollerType)
        {
            case Type.horizontal:
                positionHelper.x = pozycje[i] + currentCarousselRotation * fromFirstToLastItemDistance;
                break;
            case Type.vertical:
                positionHelper.y = pozycje[i] + currentCarousselRotation * fromFirstToLastItemDistance;
                break;
        }
		
        SelectItemIndex(GetTargetIndex());
    }

    /// <summary>
    /// Clamps i and moves both the target and the transform, so no easing follows; 99 with 3 items
    /// selects index 2.
    /// </summary>
    public void SetSliderPosImmediately(int i)
    {
        i = Mathf.Clamp(i, 0, pozycje.Length - 1);

        switch (scrollerType)
        {
            case Type.horizontal:
                positionHelper.x = pozycje[i];
                break;
            case Type.vertical:
                positionHelper.y = pozycje[i];
                break;
        }

        int targetItem = GetTargetIndex();

        trans.localPosition = positionHelper;

        SelectItemIndex(targetItem);
    }
	
    /// <summary>
    /// Nearest slot to the target position rather than the visible one; a target above the first
    /// slot returns 0 without searching.
    /// </summary>
    public int GetTargetIndex()
    {
        int nearestIndex = 0;
        float nearestDistance = float.MaxValue;

        float localPos = 0;
        switch (scrollerType)
        {
            case Type.horizontal:
                localPos = positionHelper.x + currentCarousselRotation * fromFirstToLastItemDistance;
                break;
            case Type.vertical:
                localPos = positionHelper.y + currentCarousselRotation * fromFirstToLastItemDistance;
                break;
        }
        if (localPos > pozycje[0])
        {
            return 0;
        }

        for (int i = 0; i < itemsCount; i++)
        {
            if (nearestDistance > Mathf.Abs(localPos - pozycje[i]))
            {
                nearestDistance = Mathf.Abs(localPos - pozycje[i]);
                nearestIndex = i;
            }
        }
        return nearestIndex;
    }

    /// <summary>
    /// Same search as GetTargetIndex, offset by currentCarousselRotation whole strips of itemsCount
    /// items.
    /// </summary>
    public int GetSceneTargetIndex()
    {
        int nearestIndex = 0;
        float nearestDistance = float.MaxValue;

        float localPos = 0;
        switch (scrollerType)
        {
            case Type.horizontal:
                localPos = positionHelper.x + currentCarousselRotation * fromFirstToLastItemDistance;
                break;
            case Type.vertical:
                localPos = positionHelper.y + currentCarousselRotation * fromFirstToLastItemDistance;
                break;
        }
        if (localPos > pozycje[0])
        {
            return 0;
        }

        for (int i = 0; i < itemsCount; i++)
        {
            if (nearestDistance > Mathf.Abs(localPos - pozycje[i]))
            {
                nearestDistance = Mathf.Abs(localPos - pozycje[i]);
                nearestIndex = i;
            }
        }
        return nearestIndex + currentCarousselRotation * itemsCount;
    }

    /// <summary>
    /// Nearest slot to where the transform is now, which trails the target while easing.
    /// </summary>
    public int GetSelectedIndex()
    {
        int nearestIndex = 0;
        float nearestDistance = float.MaxValue;

        float localPos = 0;
        switch (scrollerType)
        {
            case Type.horizontal:
                localPos = trans.localPosition.x;
                break;
            case Type.vertical:
                localPos = trans.localPosition.y;
                break;
        }
        if (localPos > pozycje[0])
        {
            return 0;
        }

        for (int i = 0; i < itemsCount; i++)
        {
            if (nearestDistance > Mathf.Abs(localPos - pozycje[i]))
            {
                nearestDistance = Mathf.Abs(localPos - pozycje[i]);
                nearestIndex = i;
            }
        }
        return nearestIndex;
    }
}
