/*
 * Shows the complement of a received value on this object's slider, so an input of 0.25 displays
 * 0.75.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class InverseSliderUpdate: MonoBehaviour {

    UISlider localSlider;

    void Start(){
        localSlider = this.GetComponent<UISlider>();
    }
    public void UpdateSlider(float value){
        // Calls made before Start has run are ignored.
        if (localSlider != null) {
            localSlider.value = 1f - value;
        }
    }

}
