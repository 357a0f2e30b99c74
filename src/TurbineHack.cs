/*
 * When enabled, switches the configured objects off and on. It then sets the water pipe material's
 * _Speed to 1.5 and, over two seconds, raises the button's Idle animation speed from 1 to 2.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TurbineHack : MonoBehaviour {
	[SerializeField]
	private List<GameObject> m_objectsToHide;
	[SerializeField]
	private List<GameObject> m_objectsToShow;
	[SerializeField]
	private GameObject m_turbineButton;
	[SerializeField]
	private GameObject m_waterpipe;
	
	public void OnEnable() {
		foreach (GameObject item in m_objectsToHide) {
			item.SetActive(false);
		}
		foreach (GameObject item in m_objectsToShow) {
			item.SetActive(true);
		}
		// The coroutine is started only when at least one of the two targets is assigned.
		if (m_waterpipe != null || m_turbineButton != null) {
			StartCoroutine(LerpSpeed());
		}

	}

	private IEnumerator LerpSpeed() {
		MeshRenderer meshRenderer = null;
		if (m_waterpipe != null) {
			meshRenderer = m_waterpipe.GetComponent <MeshRenderer>();
			meshRenderer.material.SetFloat("_Speed", 1.5f);
		}
		Animation anim = null;
		if (m_turbineButton != null) {
			anim = m_turbineButton.GetComponent <Animation>();
		}
		float duration = 2f;
		float timer = 0f;
		// The clamped timer ends the loop at exactly two seconds.
		while (timer != duration) {
			timer += Time.deltaTime;
			if (timer > duration) {
				timer = duration;
			}
			float value = timer / duration;			
			if (anim != null) {
				// Example: one second in, value is 0.5, so the speed is 1.5.
				anim["Idle"].speed = 1.0f + value;
			}
			yield return null;
		}
	}
}
