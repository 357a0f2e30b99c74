/*
 * When enabled, and when the chapter manager calls RunDeActivator, this switches the main camera's
 * movement script on or off for a camera target and sets each listed object's active state to the
 * same flag. The movement range depends on the screen shape.
 */
using System.Collections.Generic;
using UnityEngine;

public class CamDeActivator : MonoBehaviour
{
    [SerializeField] private CameraTargets m_cameraTarget;
    [SerializeField] private List<GameObject> m_deActivateObjects;
    [SerializeField] private bool m_activate = true;

    [SerializeField] private int m_movementRange = 100;
    [SerializeField] private int m_movementRangeWide = 100;

    public void OnEnable()
    {
        RunDeActivator();
    }

    public void RunDeActivator()
    {
        // Does nothing when there is no main camera, or when the main camera has no
        // ThreeDeeCamMovementHack.
        if (Camera.main == null)
        {
            return;
        }
        ThreeDeeCamMovementHack cammove = Camera.main.gameObject.GetComponent<ThreeDeeCamMovementHack>();

        if (cammove == null)
        {
            return;
        }

        // Aspect is width divided by height, so 16:9 (1.78) uses the wide range and 4:3 (1.33)
        // uses the normal one.
        bool IsWide = Camera.main.aspect > 1.4f;

        cammove.SetCamMovementActive(m_activate, IsWide ? m_movementRangeWide : m_movementRange, m_cameraTarget);

        foreach (var obj in m_deActivateObjects)
        {
            obj.SetActive(m_activate);
        }
    }
}
