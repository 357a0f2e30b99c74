using UnityEngine;

public class GuiFollowObject : MonoBehaviour {

    // set GUI and World camera and  the target object
    public Camera GUICamera;
    public Camera WorldCamera;
    public GameObject WorldObject;
    public float zCorrection;

	// Update is called once per frame
	void Update () {

        // break on missing references
        if(WorldObject == null || WorldCamera == null) {
            return;
        }

        // align to worldobject
        Vector2 screenPos = WorldCamera.WorldToScreenPoint(WorldObject.transform.position);
        transform.position = GUICamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 1f+zCorrection));
	}
}
