using UnityEngine;

public class DragDownObject : MonoBehaviour {

    public float SwipeThreshold;
    public float DownAngle;

    // generic message system
    public GameObject TriggerTarget;
    public string TriggerFunction;

    private Vector3 mStart;
    private Vector3 mRestPos;

    void Awake() {
        mRestPos = transform.localPosition;
    }

    // fire on mouse up over object
    public void Release() {

        Vector3 swipe = transform.position - mStart;
        float angle = Vector3.Angle(Vector3.down, swipe);

        // check allowed direction
        if(swipe.magnitude > SwipeThreshold && angle < DownAngle) {
            Trigger();
        }

        // reset rest pos
        transform.localPosition = mRestPos;
    }

    // fire on mouse down over object
    public void TouchDown() {
        mStart = transform.position;
    }

    // call target function
    void Trigger() {
        if(TriggerTarget != null && TriggerFunction != null && TriggerFunction.Length > 0) {
            TriggerTarget.SendMessage(TriggerFunction, SendMessageOptions.DontRequireReceiver);
        }
    }
}
