using UnityEngine;

public class EscapeHUD : MonoBehaviour {
    public GameObject[] HUDElements;    // UI elements that will move in, once the 360° cam is active
    public GameObject Message; // Message displayed in advance, without HUD

    public void PlayAnimation() {
        foreach(GameObject o in HUDElements) {
            o.SetActive(true);
            
            // DO NOT use GetComponentsInChildren here -> unwanted behaviour
            UITweener[] t = o.GetComponents<UITweener>();
            foreach(UITweener tt in t) {
                tt.ResetToBeginning();
                tt.PlayForward();
            }
        }

        // fade down room amb
        SFXManager.instance.FadeOut(ChannelNR.AMB_ROOM, 0.3f);
    }

    public void HideAll() {
        foreach(GameObject o in HUDElements) {
            
            // DO NOT use GetComponentsInChildren here -> unwanted behaviour
            UITweener[] t = o.GetComponents<UITweener>();
            foreach(UITweener tt in t) {
                tt.ResetToBeginning();
            }

            o.SetActive(false);
        }

        // do not fade back, we're in transition
    }

    // manually toggle to show messages
    public void ShowMessage() {
        if(Message != null) {
            Message.SetActive(true);
        }
    }
}
