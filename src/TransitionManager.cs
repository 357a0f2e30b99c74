using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades objects in and out over the alpha of their NGUI 2 widgets. A fade-in restores the
/// widgets' own alphas, remembered the first time a fade meets them. Panel changes fade the old
/// panel out and the new one in: crossed for FadeAlphaCross, one after the other for every other
/// kind of Transition.
/// </summary>
public class TransitionManager : MonoBehaviour
{
	//_________________________________________________ serializables

	public TransitionTypes Transition = TransitionTypes.Standard;

	[SerializeField]
	private float m_fadeDuration = 0.5f;

	//_________________________________________________ private

	// Fading objects and the number of the fade running on each
	private Dictionary<GameObject, int> m_fades = new Dictionary<GameObject, int>();

	private int m_fadeCounter;

	private int m_runningTransitions;

	private Dictionary<UIWidgetNGUI2, float> m_ownAlphas = new Dictionary<UIWidgetNGUI2, float>();

	//_________________________________________________ properties

	public bool IsFading
	{
		get { return m_fades.Count > 0 || m_runningTransitions > 0; }
	}

	public bool IsFadingChapters
	{
		get
		{
			GameController controller = GameController.Instance;
			return controller != null && controller.CurrentChapter != null && m_fades.ContainsKey(controller.CurrentChapter);
		}
	}

	public bool XFading
	{
		get { return Transition == TransitionTypes.FadeAlphaCross; }
	}

	//_________________________________________________ methods

	public void FadeIn(GameObject target)
	{
		if (target != null)
		{
			StartCoroutine(Fade(target, 0f, 1f));
		}
	}

	public void FadeOut(GameObject target)
	{
		if (target != null)
		{
			StartCoroutine(Fade(target, 1f, 0f));
		}
	}

	/// <summary>
	/// Changes from one object to another. Not crossed: fades from out, calls between, fades to in.
	/// Crossed: calls between at once, fades to in while from fades out, then deactivates from.
	/// </summary>
	public void FadeTwoObjects(GameObject from, GameObject to, Action between)
	{
		StartCoroutine(FadeTwo(from, to, between));
	}

	private IEnumerator FadeTwo(GameObject from, GameObject to, Action between)
	{
		m_runningTransitions++;
		if (XFading)
		{
			if (between != null)
			{
				between();
			}
			FadeIn(to);
			FadeOut(from);
			while (IsFadingObject(from) || IsFadingObject(to))
			{
				yield return null;
			}
			if (from != null)
			{
				from.SetActive(false);
			}
		}
		else
		{
			FadeOut(from);
			while (IsFadingObject(from))
			{
				yield return null;
			}
			if (between != null)
			{
				between();
			}
			FadeIn(to);
			while (IsFadingObject(to))
			{
				yield return null;
			}
		}
		m_runningTransitions--;
	}

	private bool IsFadingObject(GameObject target)
	{
		return target != null && m_fades.ContainsKey(target);
	}

	private IEnumerator Fade(GameObject target, float from, float to)
	{
		int fade = ++m_fadeCounter;
		m_fades[target] = fade;
		UIWidgetNGUI2[] widgets = target.GetComponentsInChildren<UIWidgetNGUI2>(true);
		RememberAlphas(widgets);

		float timer = 0f;
		while (true)
		{
			// A newer fade of the same object takes over
			if (!m_fades.ContainsKey(target) || m_fades[target] != fade)
			{
				yield break;
			}
			float progress = m_fadeDuration > 0f ? Mathf.Clamp01(timer / m_fadeDuration) : 1f;
			SetAlphas(widgets, Mathf.Lerp(from, to, progress));
			if (progress >= 1f)
			{
				break;
			}
			yield return null;
			timer += Time.deltaTime;
		}
		m_fades.Remove(target);
	}

	private void RememberAlphas(UIWidgetNGUI2[] widgets)
	{
		List<UIWidgetNGUI2> destroyed = new List<UIWidgetNGUI2>();
		foreach (UIWidgetNGUI2 widget in m_ownAlphas.Keys)
		{
			if (widget == null)
			{
				destroyed.Add(widget);
			}
		}
		foreach (UIWidgetNGUI2 widget in destroyed)
		{
			m_ownAlphas.Remove(widget);
		}

		foreach (UIWidgetNGUI2 widget in widgets)
		{
			if (!m_ownAlphas.ContainsKey(widget))
			{
				m_ownAlphas.Add(widget, widget.alpha);
			}
		}
	}

	private void SetAlphas(UIWidgetNGUI2[] widgets, float factor)
	{
		foreach (UIWidgetNGUI2 widget in widgets)
		{
			if (widget != null)
			{
				widget.alpha = m_ownAlphas[widget] * factor;
			}
		}
	}
}
