using UnityEngine;

public class HackerTablet : MonoBehaviour {

    public GameObject MessagePanel;
    public GameObject Message1;
    public GameObject Message2;
    public GameObject MessageNr0;   // seen msgs
    public GameObject MessageNr1;   // unseen msgs

    private bool Message1Shown;
    private bool Message2Shown;
	
    // call to show tablet
    public void ShowTablet() {
        HideAll();
        MessagePanel.SetActive(false);
        Panel3D.instance.FreezePanel();

        ResetMessageCounter();
    }

    // button to open message selection menu
    public void OpenMenu() {
        MessagePanel.SetActive(!MessagePanel.activeSelf);
        HideAll();
    }

    // button to show Message1
    public void OpenMsg1() {
        bool visible = !Message1.activeSelf;
        HideAll();
        Message1.SetActive(visible);

        // mark msg1 is shown 
        if(visible) Message1Shown = true;

        // update message counter
        UpdateMessageCounter();
    }

    // button to show Message2
    public void OpenMsg2() {
        bool visible = !Message2.activeSelf;
        HideAll();
        Message2.SetActive(visible);

        // mark msg2 is shown 
        if(visible) Message2Shown = true;

        // update message counter
        UpdateMessageCounter();
    }

    // hide all message views
    public void HideAll() {
        Message1.SetActive(false);
        Message2.SetActive(false);
    }

    private void UpdateMessageCounter() {
        if((Message2Shown && !Message1Shown) || (!Message2Shown && Message1Shown)) {
            MessageNr1.SetActive(true);
        } else if(Message2Shown && Message1Shown) {
            MessageNr0.SetActive(true);
            MessageNr1.SetActive(false);
        }
    }

    public void ResetMessageCounter() {
        Message1Shown = false;
        Message2Shown = false;
        MessageNr0.SetActive(false);
        MessageNr1.SetActive(false);
    }
}
