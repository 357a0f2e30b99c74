/*
 * Scrolls a label from just right of the background to just left of it over m_duration seconds,
 * starting anew on each enable.
 */
using System.Collections;
using UnityEngine;

public class TextTicker : MonoBehaviour
{
    [SerializeField]
    private UILabelNGUI2 _theText;
    [SerializeField]
    private UISlicedSpriteNGUI2 _background;
    [SerializeField]
    private float m_duration = 10;
    
    public void OnEnable()
    {
        // StartCoroutine cannot run on an inactive object, hence the activeInHierarchy check.
        if (gameObject.activeInHierarchy && _theText != null && _background != null)
        {
            StartCoroutine(StartTicker());
        }
    }

    private IEnumerator StartTicker()
    {
        _theText.pivot = UIWidgetNGUI2.Pivot.Left;

        yield return null;

		_theText.lineWidth = 0;
        // With a right pivot, the text starts 20 units beyond the background's right half-width
        // and ends 20 units beyond its left. For example, width 400 moves it from 220 to -220, or
        // 44 units per second at 10 s.
        _theText.transform.localPosition = new Vector3(
                                                    _background.transform.localScale.x/2 + 20,
                                                    0,
                                                    -20);
        _theText.pivot = UIWidgetNGUI2.Pivot.Right;

        float timer = 0;
        var origin = _theText.transform.localPosition;
        var target = new Vector3(-_background.transform.localScale.x/2 - 20, origin.y, origin.z);

        while (true)
        {
            timer += Time.deltaTime;
            var value = timer / m_duration;
            // Lerp clamps the fraction at 1, so after m_duration the label rests at the target
            // while the loop keeps running.
            _theText.transform.localPosition = Vector3.Lerp(origin, target, value);
            yield return null;
        }
    }
}
