/*
 * Places this object at a per-language local position chosen from Localization.language. It does
 * this on Start and every time the object is enabled. UpdatePosition can also be called directly.
 */
using UnityEngine;

public class LocalizedPosition : MonoBehaviour {

    public Vector3 PositionEN;
    public Vector3 PositionDE;
    public Vector3 PositionCH;
    public Vector3 PositionSP;
    public Vector3 PositionPR;
    
    void Start(){
        UpdatePosition ();
    }
    
    void OnEnable(){
        UpdatePosition ();
    }
    
    public void UpdatePosition(){
        // Any language name other than these five leaves the current position unchanged.
        switch(Localization.language){
        case "German":
            transform.localPosition = PositionDE;
            break;
        case "English":
            transform.localPosition = PositionEN;
            break;
        case "Chinese":
            transform.localPosition = PositionCH;
            break;
        case "Spanish":
            transform.localPosition = PositionSP;
            break;
        case "Portuguese":
            transform.localPosition = PositionPR;
            break;
        }
    }
}
