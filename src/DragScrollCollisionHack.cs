using UnityEngine;

public class DragScrollCollisionHack : MonoBehaviour {

	void Awake() {
        Run();
    }

    public void Run() {
        // TERRIBLE HACK:
        // Temporarily disable the collider to prevent a growing vertical pile
        // of children colliders to miss any clicks.
        collider.enabled = false;
        Invoke("EnableCollider", 0.5f);
    }

    void OnEnable() {
        Run();
    }

    // callback to enable collider
    void EnableCollider() {
        collider.enabled = true;
    }
}
