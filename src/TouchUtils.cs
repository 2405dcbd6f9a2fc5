using UnityEngine;

/// <summary>
/// Follows one finger (Unity reports a touch as mouse button 0) for the cannon's aim. Call
/// OnTouchEvent once a frame. A touch that begins over a UI control is ignored until it lifts.
/// </summary>
public class TouchUtils
{
    private bool fingerDown;
    private bool fingerMoved;
    private bool fingerUp;
    private Vector2 startFingerPos;
    private Vector2 nowFingerPos;

    public void OnTouchEvent()
    {
        fingerUp = false;
        if (Input.GetMouseButtonDown(0))
        {
            // A touch on a button belongs to the UI, not to the aim.
            fingerDown = !TouchHelper.IsPointerOverUIObject();
            fingerMoved = false;
            startFingerPos = GetPointerWorldPos();
            nowFingerPos = startFingerPos;
        }
        else if (fingerDown && Input.GetMouseButton(0))
        {
            nowFingerPos = GetPointerWorldPos();
            // Once moved, the finger counts as moving until it lifts, so the cannon shoots only on
            // the lift frame.
            fingerMoved = fingerMoved || nowFingerPos != startFingerPos;
        }

        if (fingerDown && (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0)))
        {
            nowFingerPos = GetPointerWorldPos();
            fingerDown = false;
            fingerMoved = false;
            fingerUp = true;
        }
    }

    public Vector2 GetStartFingerPos()
    {
        return startFingerPos;
    }

    public Vector2 GetNowFingerPos()
    {
        return nowFingerPos;
    }

    public bool IsFingerMoving()
    {
        return fingerDown && fingerMoved;
    }

    /// <summary>
    /// True only on the frame a followed finger lifts.
    /// </summary>
    public bool IsFingerUp()
    {
        return fingerUp;
    }

    private Vector2 GetPointerWorldPos()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
