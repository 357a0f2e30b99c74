/*
 * Plays a timed intro each time it is enabled: _introElements 0 to 4 appear and vanish in turn, so
 * the list needs at least five entries. Between them, a three-second progress bar replaces the
 * _send label before _delivered is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Intro : MonoBehaviour
{
	[SerializeField]
	private ChapterManager _chapterManager;
	[SerializeField]
	private List<GameObject> _introElements;
	[SerializeField]
	private GameObject _progressBar;
	[SerializeField]
	private UISpriteNGUI2 _progressBarSprite;
	[SerializeField]
	private UILabelNGUI2 _progressBarText;
	[SerializeField]
	private UILabelNGUI2 _send;
	[SerializeField]
	private UILabelNGUI2 _delivered;
	
	
	public void OnEnable()
	{
		StartCoroutine(StartIntro());
	}
	
	private IEnumerator StartIntro()
	{
		// Timeline from enable: element 0 at 0 s, element 1 at 1 s, element 2 at 5 s, element 3 at
		// 7 s, the bar at 10 s, delivered at about 13 s and element 4 at about 15 s.
		_introElements[0].SetActive(true);
		yield return new WaitForSeconds(1);
		_introElements[1].SetActive(true);
		yield return new WaitForSeconds(4);
		_introElements[0].SetActive(false);
		// Element 1 is destroyed rather than hidden.
		Destroy(_introElements[1]);
		_introElements[2].SetActive(true);
		yield return new WaitForSeconds(2);
		_introElements[2].SetActive(false);
		_introElements[3].SetActive(true);
		yield return new WaitForSeconds(3);
		
		_send.enabled = false;
		_progressBar.SetActive(true);
		_progressBarSprite.enabled = true;
		_progressBarText.enabled = true;
		var timer = 3f;
		
		while (timer > 0f)
		{
			// factor rises from 0 to 1 as timer counts down, e.g. timer 1.5 gives 0.5 and "50%".
			float factor = 1 - (timer / 3);
			_progressBarSprite.fillAmount = factor;
			_progressBarText.text = (int)(factor * 100) + "%";
			timer -= Time.deltaTime;
			yield return null;
		}
		
		_progressBar.SetActive(false);
		_progressBarSprite.enabled = false;
		_progressBarText.enabled = false;
		_delivered.enabled = true;
		yield return new WaitForSeconds(2);
		_introElements[3].SetActive(false);
		_introElements[4].SetActive(true);
		yield return new WaitForSeconds(1);
		
	}
	
}
