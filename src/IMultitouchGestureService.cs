/// <summary>
/// A gesture source exposing tap, double-tap and drag events, plus an Update method for its callers
/// to drive.
/// </summary>
public interface IMultitouchGestureService {
	event TapBeginHandler 	OnTapBegin;
    event TapHandler 	OnTap;
    event TapHandler 	OnDoubleTap;

    event StartDragHandler 	OnStartDrag;
    event DragHandler 		OnDrag;
    event StopDragHandler 	OnStopDrag;

    void Update();
}
