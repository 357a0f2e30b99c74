/*
 * Each time the object is enabled, its UITweener restarts from the beginning; disabling rewinds
 * it.
 */
using UnityEngine;

public class FactsPanel : MonoBehaviour {

    void OnEnable() {
        UITweener tweener = GetComponent<UITweener>();
        if(tweener != null) {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    void OnDisable() {
        UITweener tweener = GetComponent<UITweener>();
        if(tweener != null) {
            tweener.ResetToBeginning();
        }
    }
}
