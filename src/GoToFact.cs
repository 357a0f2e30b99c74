/*
 * Opens the menu, switches to facts, then selects the panel at FactIndex, in that order.
 */
using UnityEngine;

public class GoToFact : MonoBehaviour 
{
    public Menu menu;
    public PanelManager panelManager;
    public int FactIndex;

    public void GoToFactIndex()
    {
            panelManager.OpenMenu();
            menu.ShowFacts();
            menu.FactsSelector.GetComponent<FactsSelector>().ShowFactsPanel(FactIndex);
    }

   }
