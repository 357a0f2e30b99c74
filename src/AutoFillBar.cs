/*
 * Animates a bar's fill amount from 0 to 1 each time the object is enabled, with optional stalls
 * near 60% and 97% before a faster finish.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// This script takes a sprite which has been configured as a progressbar.
/// On enable it automatically fills up the progressbar in time of fillUpDuration.
/// Additionally it shows the percentage on an optionally labelText.
/// </summary>
public class AutoFillBar : MonoBehaviour
{
	[SerializeField] private UISpriteNGUI2 _progressBarSprite;
	[SerializeField] private UILabelNGUI2 _progressBarText;
	[SerializeField] private float _fillUpDuration = 2f;
	[SerializeField]
	bool m_delaySimulation = true;

	public void OnEnable()
	{
		if (_progressBarSprite != null)
		{
			StartCoroutine(FillUp());
		}
	}
	
	private IEnumerator FillUp()
	{
		// The timer counts down, and the fill is one minus the remaining fraction. With 2 s and
		// 0.5 s elapsed, the fill is 0.25 and the label reads 25%.
		float timer = _fillUpDuration;

		float timeFactor = 1f;

		bool firstPause  = false;
		bool secondPause = false;
		bool thirdPause  = false;

		// Clamping makes the timer reach exactly 0, which ends the loop. A duration of 0 skips the
		// loop and leaves the fill untouched.
		while (timer != 0f)
		{
			timer -= Time.deltaTime * timeFactor;
			//ensure this float does not go below 0
			if (timer < 0f)
			{
				timer = 0f;
			}
			float factor = 1f - (timer / _fillUpDuration);
			_progressBarSprite.fillAmount = factor;
			if (_progressBarText != null)
			{
				_progressBarText.text = ((int)(factor * 100)) + "%";
			}

			if(m_delaySimulation)
			{
				// Each stall fires once per fill: two 0.3 s stalls at the nearby 59% and 60%
				// marks, then a 0.5 s stall at 97%. After that, timeFactor 2 halves the remaining
				// time.
				if(!firstPause && _progressBarSprite.fillAmount > 0.59f)
				{
					firstPause = true;
					yield return new WaitForSeconds(0.3f);
					timeFactor = 1f;
				}

				if(!secondPause && _progressBarSprite.fillAmount > 0.6f)
				{
					secondPause = true;
					yield return new WaitForSeconds(0.3f);
					timeFactor = 1f;
				}

				if(!thirdPause && _progressBarSprite.fillAmount > 0.97f)
				{
					thirdPause = true;
					yield return new WaitForSeconds(0.5f);
					timeFactor = 2f;
				}
			}

			yield return null;
		}
	}
}
