/*
 * Stands in for NGUI: the tweens (UITweener and TweenAlpha, TweenScale, TweenPosition), written
 * from the game's callers.
 *
 * An enabled tween advances its factor by Time.deltaTime / duration every Update once its delay
 * has passed, and samples its value (linear between from and to). A Once tween that reaches its
 * end disables itself and runs its onFinished delegates; Loop wraps and PingPong bounces. Play
 * samples at once inside the call, so with duration 0 it reaches its end (and runs onFinished)
 * before returning - the game zeroes the duration around PlayForward/PlayReverse to jump a tween.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	[SerializeField] float m_Factor = 0f;
	[SerializeField] bool m_Forward = true;

	bool m_Started = false;
	float m_StartTime = 0f;

	/// <summary>Position of the tween between from (0) and to (1).</summary>
	public float tweenFactor
	{
		get { return m_Factor; }
		set { Sample(value, false); }
	}

	public AnimationOrTween.Direction direction
	{
		get { return m_Forward ? AnimationOrTween.Direction.Forward : AnimationOrTween.Direction.Reverse; }
	}

	void Start()
	{
		Advance(0f);
	}

	void Update()
	{
		Advance(Time.deltaTime);
	}

	void OnDisable()
	{
		m_Started = false;
	}

	void Advance(float deltaTime)
	{
		if (!m_Started)
		{
			m_Started = true;
			m_StartTime = Time.time + delay;
		}
		if (Time.time < m_StartTime) return;

		float amount = (duration > 0f) ? deltaTime / duration : 1f;
		float factor = m_Factor + (m_Forward ? amount : -amount);

		if (style == Style.Once || duration <= 0f)
		{
			if (m_Forward ? factor >= 1f : factor <= 0f)
			{
				Finish(Mathf.Clamp01(factor));
				return;
			}
		}
		else if (style == Style.Loop)
		{
			factor -= Mathf.Floor(factor);
		}
		else
		{
			while (factor > 1f || factor < 0f)
			{
				factor = (factor > 1f) ? 2f - factor : -factor;
				m_Forward = !m_Forward;
			}
		}
		Sample(factor, false);
	}

	void Finish(float factor)
	{
		Sample(factor, true);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}

	/// <summary>Puts the tween at the given factor (clamped to 0..1) and applies its value.</summary>
	public void Sample(float factor, bool isFinished)
	{
		m_Factor = Mathf.Clamp01(factor);
		OnUpdate(m_Factor, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		m_Forward = forward;
		if (!enabled) enabled = true;

		// A pending delay restarts from now with the current delay value.
		if (!m_Started || Time.time < m_StartTime)
		{
			m_Started = true;
			m_StartTime = Time.time + delay;
		}
		Advance(0f);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// Reverses a running tween; a resting one plays toward the end it is farther from.
	/// </summary>
	public void Toggle()
	{
		if (enabled && m_Started && m_Factor > 0f && m_Factor < 1f)
		{
			Play(!m_Forward);
		}
		else
		{
			Play(m_Factor < 0.5f);
		}
	}

	/// <summary>Back to the start of the current direction; the delay counts again.</summary>
	public void ResetToBeginning()
	{
		m_Started = false;
		Sample(m_Forward ? 0f : 1f, false);
	}

	public void AddOnFinished(EventDelegate.Callback callback)
	{
		EventDelegate.Add(onFinished, callback);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void RemoveOnFinished(EventDelegate del)
	{
		EventDelegate.Remove(onFinished, del);
	}
}

/// <summary>Fades the alpha of the widget (or else the panel) on its object.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIPanelTools.SetAlpha(gameObject, Mathf.Lerp(from, to, factor));
	}
}

/// <summary>Scales its transform (localScale).</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

/// <summary>Moves its transform (localPosition).</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}
