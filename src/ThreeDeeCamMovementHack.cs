/*
 * Drives a tilt-controlled camera that moves only after SetCamMovementActive(true). Activation
 * picks a look target from m_CameraTargets, takes the current tilt as neutral and fades a hint in
 * and out. Each Update then doubles and clamps the tilt, averages recent samples, and places
 * m_3DCam within m_MovementRange of center, facing the target. Deactivation restores the pose
 * recorded in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThreeDeeCamMovementHack : MonoBehaviour
{
    [SerializeField]
    private Camera m_3DCam;
    [SerializeField]
    private GameObject m_3DCamTarget;
    private Vector3 m_camOrigin;
    private Vector3 m_input = Vector3.zero;
    private Vector3 m_inputOffset = Vector3.zero;
    private List<Vector3> m_inputBuffer = new List<Vector3>();
    [SerializeField]
    private int m_smoothingLevel = 10;
    [HideInInspector]
    public int m_MovementRange = 100;
    [SerializeField]
    private bool m_activated = false;
    [SerializeField]
    private GameObject m_threeDeeHint;
    [SerializeField]
    private float m_tiltMax = 0.75f;
    [SerializeField]
    private List<GameObject> m_CameraTargets;



    private Vector3 m_camPosition;

    public bool m_Acivated
    {
        get
        {
            return m_activated;
        }
    }

    public void Awake()
    {
        // This Awake position is the rest pose restored whenever movement is switched on or off.
        m_camPosition = this.gameObject.transform.position;
        m_3DCam.transform.LookAt(m_3DCamTarget.transform.position);
    }

    public void SetCamMovementActive(bool value, int movementRange, CameraTargets target)
    {
        if (GameController.Instance == null)
        {
            return;
        }

        // Only a real change of state clears the buffer, resets the transform and starts or hides
        // the hint, so repeated calls with the same value don't restart the hint.
        if (m_Acivated != value)
        {
            m_inputBuffer.Clear();
            m_input = Vector3.zero;
            this.gameObject.transform.position = m_camPosition;
            this.gameObject.transform.rotation = Quaternion.identity;


            if (value == true)
            {
                StartCoroutine(Show3DHint());
            }

            else
            {
                m_threeDeeHint.SetActive(false);
            }
        }

        m_activated = value;

        if (!m_activated)
        {
            this.gameObject.transform.position = m_camPosition;
            this.gameObject.transform.rotation = Quaternion.identity;

        }
        else
        {
            m_MovementRange = movementRange;
            // The CameraTargets value is used as a list index, so m_CameraTargets must follow that
            // enum's order.
            m_3DCamTarget = m_CameraTargets[(int)target];
            m_inputOffset = Input.acceleration;
            m_3DCam.transform.LookAt(m_3DCamTarget.transform.position);
        }
    }

    public void OnEnable()
    {
        m_inputOffset = Input.acceleration;
    }

    public void Update()
    {
        if (!m_3DCam || !m_3DCamTarget || !m_activated)
        {
            return;
        }

        // Tilt relative to neutral is doubled, then x and y are each clamped to -0.75..0.75, while
        // z stays unclamped.
        m_input = (Input.acceleration - m_inputOffset)*2.0f;

        m_tiltMax = 0.75f;

        if (m_input.y < -m_tiltMax)
        {
            m_input.y = -m_tiltMax;
        }
        if (m_input.y > m_tiltMax)
        {
            m_input.y = m_tiltMax;
        }
        if (m_input.x < -m_tiltMax)
        {
            m_input.x = -m_tiltMax;
        }
        if (m_input.x > m_tiltMax)
        {
            m_input.x = m_tiltMax;
        }

        AddInput(m_input);

        var avg = GetAverageInput();
        // Dividing by the limit maps full tilt to the movement range, with y cut to 70%. With
        // range 100, average x 0.375 gives -50 and average y 0.75 gives -70. Depth is kept.
        var pos = new Vector3(-avg.x * m_MovementRange * (1/m_tiltMax),
                              -avg.y * m_MovementRange * 0.7f * (1 / m_tiltMax),
                              m_3DCam.transform.localPosition.z);

        m_3DCam.transform.localPosition = pos;
        m_3DCam.transform.LookAt(m_3DCamTarget.transform.position);
    }

    private void AddInput(Vector3 input)
    {
        // At most m_smoothingLevel samples are kept, dropping the oldest first.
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

        if (ret != Vector3.zero)
        {
            ret = ret / m_inputBuffer.Count;
        }

        return ret;
    }

    /// <summary>
    /// Fades the hint in over one second, holds it two seconds, then fades it out over one second.
    /// If the hint is deactivated meanwhile, as SetCamMovementActive(false) does, the fades are cut
    /// short and the hold is skipped.
    /// </summary>
    private IEnumerator Show3DHint()
    {
        m_threeDeeHint.SetActive(true);
        UISpriteNGUI2 hintsprite = m_threeDeeHint.GetComponentInChildren<UISpriteNGUI2>();

        float duration = 1;
        float timer = 0;

        while (timer != duration)
        {
            timer += Time.deltaTime;

            // Clamping to exactly the duration lets the != test end the loop.
            if (timer > duration)
            {
                timer = duration;
            }

            hintsprite.alpha = timer / duration;

            if (!m_threeDeeHint.activeSelf)
            {
                break;
            }

            yield return null;
        }

        if (m_threeDeeHint.activeSelf)
        {
            yield return new WaitForSeconds(2);
        }

        timer = 0;

        while (timer != duration)
        {
            timer += Time.deltaTime;

            if (timer > duration)
            {
                timer = duration;
            }

            hintsprite.alpha = 1 - (timer / duration);

            if (!m_threeDeeHint.activeSelf)
            {
                break;
            }

            yield return null;
        }

        m_threeDeeHint.SetActive(false);
    }
}
