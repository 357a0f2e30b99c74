/*
 * Hides or shows every object in m_gameObjectsToHide at once. Unlike DeActivateObjects, this code
 * does not skip null entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverlayManager : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_gameObjectsToHide;
    public float m_ColorValue = 180;
    public bool m_ApplyGreyscale = true;

    public void HideGameObjects()
    {
        foreach (GameObject element in m_gameObjectsToHide)
        {
            element.SetActive(false);
        }
    }

    public void ShowGameObjects()
    {
        foreach (GameObject element in m_gameObjectsToHide)
        {
            element.SetActive(true);
        }
    }
}
