/*
 * Button hook that asks the assigned Menu to load the hub GUI, and does nothing if none is set.
 */
using UnityEngine;

public class ReturnToHubGui: MonoBehaviour {

    public Menu menu;

    public void GoToHubGui(){
        if(menu != null){
            menu.LoadHubGUI();
        }
    }
}
