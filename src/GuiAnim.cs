using AnimationContainersPMGUI;
using UnityEngine;

/// <summary>
/// Slides a GUI element between its shown local position and a hidden offset. Real time by default,
/// so it still animates while the game is paused (timeScale 0). Starts hidden.
/// </summary>
public class GuiAnim : MonoBehaviour
{
    public Vector3 hiddenOffset = new Vector3(0f, -30f, 0f);
    public float animTime = 0.3f;
    public TimeMode timeMode = TimeMode.RealTime;

    /// <summary>
    /// When set, Hide deactivates the object at the end and Show activates it again; when clear,
    /// the object's active state is left alone.
    /// </summary>
    public bool disableOnHide = true;

    private Transform _trans;
    public Transform trans
    {
        get
        {
            if (_trans == null)
                _trans = transform;
            return _trans;
        }
    }

    Vector3 shownPosition;
    Vector3 fromPosition;
    float startTime;
    bool shown = false;
    bool animating = false;
    bool initialized = false;

    /// <summary>
    /// The position the object has in the scene, when first used, is its shown position.
    /// </summary>
    void Init()
    {
        if (initialized)
            return;
        initialized = true;
        shownPosition = trans.localPosition;
    }

    void Awake()
    {
        Init();
    }

    void Start()
    {
        if (!shown)
            HideImmediately();
    }

    float Now()
    {
        return timeMode == TimeMode.RealTime ? Time.realtimeSinceStartup : Time.time;
    }

    Vector3 TargetPosition()
    {
        return shown ? shownPosition : shownPosition + hiddenOffset;
    }

    public void Show()
    {
        Init();
        shown = true;
        if (disableOnHide)
            gameObject.SetActive(true);
        StartAnim();
    }

    public void Hide()
    {
        Init();
        shown = false;
        StartAnim();
    }

    public void HideImmediately()
    {
        Init();
        shown = false;
        animating = false;
        trans.localPosition = TargetPosition();
        if (disableOnHide)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the shown position (and so the hidden one) by offset in local x and y.
    /// </summary>
    public void EditPosition(Vector2 offset)
    {
        Init();
        shownPosition += new Vector3(offset.x, offset.y, 0f);
        if (!animating)
            trans.localPosition = TargetPosition();
    }

    void StartAnim()
    {
        fromPosition = trans.localPosition;
        startTime = Now();
        animating = true;
    }

    void Update()
    {
        if (!animating)
            return;

        float t = (Now() - startTime) / animTime;
        if (t < 1f)
        {
            trans.localPosition = Vector3.Lerp(fromPosition, TargetPosition(), t);
            return;
        }

        animating = false;
        trans.localPosition = TargetPosition();
        if (!shown && disableOnHide)
            gameObject.SetActive(false);
    }
}
