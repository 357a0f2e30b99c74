using UnityEngine;

/// <summary>
/// Class that handles multitouch gestures
/// </summary>
class MultitouchGestureService : IMultitouchGestureService
{
    /// <summary>
    /// Distance from mouse click origin in pixels for mouse movement to be registered as drag insted of click.
    /// </summary>
    const float c_clickThresholdDistance = 100f;

    /// <summary>
    /// Time between two double taps. Triggers doubleTap event instead of two taps
    /// </summary>
    const float c_doubleClickThresholdTime = 0.3f;

    /// <summary>
    /// Finger down
    /// </summary>
    private bool m_fingerDown;


    /// <summary>
    /// Dragging currently
    /// </summary>
    private bool m_isDragging;

    /// <summary>
    /// Origin (first position) of dragging current drag
    /// </summary>
    private Vector2 m_dragOrigin;

    /// <summary>
    /// Position of pointer in last update. Used to calculate the drag delta
    /// </summary>
    private Vector2 m_lastDragPosition;

    /// <summary>
    /// The last time a click was done
    /// </summary>
    private float m_lastClickTime;

    public event TapBeginHandler OnTapBegin;

    public event TapHandler OnTap;

    public event TapHandler OnDoubleTap;

    public event StartDragHandler OnStartDrag;

    public event DragHandler OnDrag;

    public event StopDragHandler OnStopDrag;

    /// <summary>
    /// Update the mutitouch gesture logic
    /// </summary>
    public void Update()
    {
        UpdateMouse();
    }

    /// <summary>
    /// Update function for touchscreens
    /// </summary>
    /// <returns>
    /// True if touch input was registered and events send
    /// </returns>
    private bool UpdateTouch()
    {
        if (UnityEngine.Input.touchCount > 0)
        {
            UnityEngine.Touch touch = UnityEngine.Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    m_fingerDown = true;
                    m_isDragging = false;
                    if (OnTapBegin != null)
                    {
                        OnTapBegin();
                    }
                    break;
                case TouchPhase.Ended:
                case TouchPhase.Canceled:
                    if (m_isDragging)
                    {
                        OnStopDrag(m_dragOrigin, touch.position, 0);
                    }
                    else if (touch.tapCount > 1)
                    {
                        OnDoubleTap(touch.position);
                    }
                    else
                    {
                        OnTap(touch.position);
                    }
                    break;
                case TouchPhase.Stationary:
                    // Do nothing
                    break;
                case TouchPhase.Moved:
                    if (!m_isDragging)
                    {
                        if (Vector2.Distance(m_dragOrigin, touch.position) > c_clickThresholdDistance)
                        {
                            m_isDragging = true;
                            m_dragOrigin = touch.position;
                            OnStartDrag(m_dragOrigin);
                        }
                    }
                    else
                    {
                        OnDrag(touch.position, touch.deltaPosition);
                    }
                    break;
            }
            return true;
        }
        else
        {
            if (m_fingerDown)
            {
                m_fingerDown = false;
                m_isDragging = false;
            }
            return false;
        }
    }

    /// <summary>
    /// Update functionality for mouse devices
    /// </summary>
    private void UpdateMouse()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_dragOrigin = Input.mousePosition;
            m_isDragging = false;
            if (OnTapBegin != null)
            {
                OnTapBegin();
            }
        }
        else if (Input.GetMouseButton(0))
        {
            if ((m_dragOrigin != (Vector2)Input.mousePosition) &&
                Vector2.Distance(Input.mousePosition, m_dragOrigin) > c_clickThresholdDistance)
            {
                if (!m_isDragging)
                {
                    if (OnStartDrag != null)
                    {
                        OnStartDrag(m_dragOrigin);
                    }
                    m_isDragging = true;
                }
                else if (OnDrag != null)
                {
                    OnDrag(Input.mousePosition, (Vector2)Input.mousePosition - m_lastDragPosition);
                }
                m_lastDragPosition = Input.mousePosition;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_isDragging)
            {
                if (OnStopDrag != null)
                {
                    OnStopDrag(m_dragOrigin, Input.mousePosition, 0);
                }
            }
            else if (Time.time - m_lastClickTime < c_doubleClickThresholdTime)
            {
                if (OnDoubleTap != null)
                {
                    OnDoubleTap(Input.mousePosition);
                }
            }
            else if (OnTap != null)
            {
                OnTap(Input.mousePosition);
            }
            m_isDragging = false;
            m_lastClickTime = Time.time;
        }
    }
}
