/*
 * Moves m_3DCam every frame by device tilt relative to the tilt at enable time. It averages the
 * last ten samples and keeps the camera aimed at m_3DCamTarget.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThreeDeeCamMovement : MonoBehaviour
{
    [SerializeField]
    private Camera m_3DCam;
    [SerializeField]
    private GameObject m_3DCamTarget;
    private Vector3 m_camOrigin;
    private Vector3 m_input = Vector3.zero;
    private Vector3 m_inputOffset = Vector3.zero;
    private List<Vector3> m_inputBuffer = new List<Vector3>();
    private int m_smoothingLevel = 10;
        
    public void OnEnable()
    {
        // The acceleration at enable time becomes the neutral tilt.
        m_inputOffset = Input.acceleration;
    }

    public void Update()
    {
        m_input = Input.acceleration - m_inputOffset;
        AddInput(Input.acceleration - m_inputOffset);

        var avg = GetAverageInput();
        // The average tilt is scaled by 60 units and y is shifted down 50, e.g. an average of
        // (0.1, 0.2) gives (-6, -62, 0).
        var pos = new Vector3(-avg.x * 60,
                            -avg.y * 60 -  50,
                            0);

        m_3DCam.transform.localPosition = pos;
        m_3DCam.transform.LookAt(m_3DCamTarget.transform.position);
    }

    private void AddInput(Vector3 input)
    {
        if (m_inputBuffer.Count >= m_smoothingLevel)
        {
            m_inputBuffer.RemoveAt(0);
        }

        m_inputBuffer.Add(input);
    }

    private Vector3 GetAverageInput()
    {
        var ret = Vector3.zero;

        foreach (Vector3 input in m_inputBuffer)
        {
            ret = ret + input;
        }

        // An empty buffer sums to zero and skips the division by its count.
        if (ret != Vector3.zero)
        {
            ret = ret/m_inputBuffer.Count;
        }

        return ret;
    }
}
