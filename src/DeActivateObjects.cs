/*
 * On enable, sets every listed object's active state to m_activate. On disable, unless
 * m_inverseOperationOnDisable is cleared, it sets each one to the opposite, so the list follows
 * this component's enabled state.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeActivateObjects : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> m_objectsToHide;
    [SerializeField]
    private bool m_activate;
    [SerializeField]
    private bool m_inverseOperationOnDisable = true;

    public void OnEnable()
    {
        foreach (GameObject element in m_objectsToHide)
        {
            // Null entries in the list are skipped rather than throwing.
            if (element != null)
            {
                element.SetActive(m_activate);
            }
        }
    }

    public void OnDisable()
    {
        if (m_inverseOperationOnDisable)
        {
            foreach (GameObject element in m_objectsToHide)
            {
                if (element != null)
                {
                    element.SetActive(!m_activate);
                }
            }
        }
    }
}
