/*
 * Counts m_seconds down to zero on a label in whole seconds while enabled; disabling stops the
 * count and shows 0.
 */
using System.Collections;
using UnityEngine;

public class LabelCountdown : MonoBehaviour
{
	[SerializeField]
	private int m_seconds;
    [SerializeField]
    private UILabelNGUI2 m_countdownLabel;
    private bool m_stop;
    
    public void OnEnable()
    {
        m_stop = false;
        if (m_countdownLabel != null)
        {
            StartCoroutine(Countdown());
        }
    }

    public void OnDisable()
    {
        m_stop = true;
        if (m_countdownLabel != null)
        {
            m_countdownLabel.text = "0";
        }
    }

    private IEnumerator Countdown()
    {
        // Starting one second high makes the truncated display open at m_seconds, e.g. 5 gives 6,
        // then about 5.98, shown as "5".
        float timer = m_seconds + 1;

        while (timer != 0)
        {
            timer -= Time.deltaTime;

            // Clamping to exactly 0 lets the != test end the loop once 0 is shown.
            if (timer < 0)
            {
                timer = 0;
            }

            if (m_stop)
            {
                break;
            }

            m_countdownLabel.text = string.Empty + (int)timer;
            yield return null;
        }

        m_stop = false;
    }
}
