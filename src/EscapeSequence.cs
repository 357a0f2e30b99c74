using UnityEngine;
using System.Collections;

// chapter 12 escape sequence
public class EscapeSequence : MonoBehaviour 
{
    public GameObject PositionCircle;
    public GameObject Pivot;    // marks the pivotpoint the camera will zoom to (north school)
    public Test360 comp360;     // script reference

    // panel references
    private PanelManager Chapter12;
    private EscapeHUD Panel_12_00;

	// Use this for initialization
	void Start ()
    {
        Chapter12 = GameObject.Find("Chapter_12").GetComponent<PanelManager>();

        // register function to Chapter12 - Panel_12_11 (last VMap panel)
        Chapter12.RelayAction(FadeToVirtualMap, PanelManager.RelayDir.forward);

        // get reference of Panel_12_00
        StartCoroutine(FindEscapeHud());
	}

    IEnumerator FindEscapeHud() {
        GameObject panel = GameObject.Find("12_00");
        while(panel == null) {
            panel = GameObject.Find("12_00");

            yield return null;
        }

        Panel_12_00 = panel.GetComponent<EscapeHUD>();
    }

    // first required action for escape sequence
    void FadeToVirtualMap() {

        // - > new fade when going back to V-Map after playing
        GameObject final = GameObject.Find("PanoramaSprite");
        if(final != null) {
            final.GetComponents<UITweener>()[1].PlayForward();
        }

        // show message in escape HUD
        if(Panel_12_00 != null) {
            Panel_12_00.ShowMessage();
        }

        // make circle move with delay
        Invoke("MoveCircle", 1.5f);
    }

    // run position circle animation on V-Map
    void MoveCircle() {
        PositionCircle.animation.Play();
        gameObject.animation.Play();
    }


    // public function to switch to 360° cam once position circle arrived
    public void SwitchTo360Cam() {
        comp360.enabled = true;

        // deactivate itself -> no further use
        this.enabled = false;

        // unfold HUD
        Panel_12_00.PlayAnimation();
    }
}
