/*
 * Stands in for NGUI 3: layout and scrolling (UITable, UIScrollView, UIDragScrollView,
 * SpringPanel, UICenterOnChild) plus the small helpers the NGUI replacement shares
 * (UIPanelTools). Written from the game's callers.
 *
 * A scrolled panel moves its transform; its clip area (UIPanel.clipOffset / UIPanelNGUI2.clipRange)
 * shifts the other way, so the visible window stays where it is while the content moves. Centring
 * springs the panel until the chosen child sits at the clip centre. Rotation is ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Helpers shared by the NGUI replacement.</summary>
public static class UIPanelTools
{
	/// <summary>The first T on t or one of its ancestors.</summary>
	public static T FindInParents<T>(Transform t) where T : Component
	{
		for (; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}

	/// <summary>The position of t in the local space of ancestor (positions and scales only).</summary>
	public static Vector3 LocalPoint(Transform t, Transform ancestor)
	{
		Vector3 p = t.localPosition;
		for (Transform q = t.parent; q != null && q != ancestor; q = q.parent)
		{
			p = Vector3.Scale(p, q.localScale) + q.localPosition;
		}
		return p;
	}

	/// <summary>v divided by s per axis (axes with a zero scale are kept).</summary>
	public static Vector3 Unscale(Vector3 v, Vector3 s)
	{
		return new Vector3((s.x != 0f) ? v.x / s.x : v.x, (s.y != 0f) ? v.y / s.y : v.y, (s.z != 0f) ? v.z / s.z : v.z);
	}

	/// <summary>Moves a panel by delta (parent space) and shifts its clip area back by the same amount.</summary>
	public static void MovePanel(GameObject go, Vector3 delta)
	{
		Transform t = go.transform;
		t.localPosition = t.localPosition + delta;

		Vector3 local = Unscale(delta, t.localScale);
		float dx = local.x;
		float dy = local.y;

		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 off = panel.clipOffset;
			off.x -= dx;
			off.y -= dy;
			panel.clipOffset = off;
		}
		UIPanelNGUI2 panel2 = go.GetComponent<UIPanelNGUI2>();
		if (panel2 != null)
		{
			Vector4 cr = panel2.clipRange;
			cr.x -= dx;
			cr.y -= dy;
			panel2.clipRange = cr;
		}
	}

	/// <summary>
	/// One spring step of a panel toward target: moves part of the way (more with a higher strength
	/// and a longer frame) and snaps when close. True when it has arrived.
	/// </summary>
	public static bool SpringStep(GameObject go, Vector3 target, float strength, float deltaTime)
	{
		Vector3 before = go.transform.localPosition;
		float f = 1f - (float)Math.Exp(-strength * deltaTime);
		Vector3 after = Vector3.Lerp(before, target, f);
		bool arrived = (target - after).magnitude < 0.05f;
		if (arrived) after = target;
		MovePanel(go, after - before);
		return arrived;
	}

	/// <summary>Sets the alpha of the object's widget, or else of its panel.</summary>
	public static void SetAlpha(GameObject go, float alpha)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) { w.alpha = alpha; return; }
		UIPanel p = go.GetComponent<UIPanel>();
		if (p != null) { p.alpha = alpha; return; }
		UIWidgetNGUI2 w2 = go.GetComponent<UIWidgetNGUI2>();
		if (w2 != null) { w2.alpha = alpha; return; }
		UIPanelNGUI2 p2 = go.GetComponent<UIPanelNGUI2>();
		if (p2 != null) p2.alpha = alpha;
	}

	/// <summary>The active children of t, in order.</summary>
	public static List<Transform> ActiveChildren(Transform t)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (c.gameObject.activeSelf) list.Add(c);
		}
		return list;
	}
}

/// <summary>
/// Lays its active children out in one row, each cell as wide as its UIWidget (width x scale) and
/// as high as the highest one, going right and down from the table's origin.
/// </summary>
public class UITable : MonoBehaviour
{
	public void Reposition()
	{
		List<Transform> children = UIPanelTools.ActiveChildren(transform);
		float height = 0f;
		Vector2[] sizes = new Vector2[children.Count];

		for (int i = 0; i < children.Count; ++i)
		{
			sizes[i] = SizeOf(children[i]);
			height = Mathf.Max(height, sizes[i].y);
		}

		float x = 0f;
		for (int i = 0; i < children.Count; ++i)
		{
			Transform t = children[i];
			t.localPosition = new Vector3(x + sizes[i].x * 0.5f, -height * 0.5f, t.localPosition.z);
			x += sizes[i].x;
		}
	}

	static Vector2 SizeOf(Transform t)
	{
		UIWidget w = t.GetComponent<UIWidget>();
		if (w == null) w = t.GetComponentInChildren<UIWidget>();
		if (w == null) return Vector2.zero;
		Vector3 s = w.transform.localScale;
		return new Vector2(w.width * Mathf.Abs(s.x), w.height * Mathf.Abs(s.y));
	}
}

/// <summary>A scrolled view: its panel moves by MoveRelative, back to where it began by ResetPosition.</summary>
public class UIScrollView : MonoBehaviour
{
	bool m_HasStart = false;
	Vector3 m_StartPosition;

	void Awake()
	{
		RememberStart();
	}

	/// <summary>Where the view was when it started (ResetPosition goes back there).</summary>
	public Vector3 startPosition
	{
		get
		{
			RememberStart();
			return m_StartPosition;
		}
	}

	void RememberStart()
	{
		if (m_HasStart) return;
		m_HasStart = true;
		m_StartPosition = transform.localPosition;
	}

	/// <summary>Moves the view (and the content with it) by the given amount.</summary>
	public void MoveRelative(Vector3 relative)
	{
		RememberStart();
		UIPanelTools.MovePanel(gameObject, relative);
	}

	/// <summary>Stops any spring and puts the view back where it started.</summary>
	public void ResetPosition()
	{
		RememberStart();
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		UIPanelTools.MovePanel(gameObject, m_StartPosition - transform.localPosition);
	}
}

/// <summary>Names the scroll view its object belongs to (found above it when not set).</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Awake()
	{
		if (scrollView == null) scrollView = UIPanelTools.FindInParents<UIScrollView>(transform);
	}
}

/// <summary>Springs its panel toward target each Update, then disables itself and calls onFinished (once).</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		if (!UIPanelTools.SpringStep(gameObject, target, strength, Time.deltaTime)) return;

		enabled = false;
		OnFinished callback = onFinished;
		onFinished = null;
		if (callback != null) callback();
	}
}

/// <summary>Springs the scroll view above it so that a child sits at the view's clip centre.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		Transform panel = FindPanel();
		Vector3 offset = ClipCentre(panel) - UIPanelTools.LocalPoint(target, panel);
		offset.z = 0f;

		Vector3 pos = panel.localPosition + Vector3.Scale(offset, panel.localScale);
		SpringPanel.Begin(panel.gameObject, pos, springStrength).onFinished = onFinished;
	}

	Transform FindPanel()
	{
		UIDragScrollView drag = GetComponent<UIDragScrollView>();
		if (drag != null && drag.scrollView != null) return drag.scrollView.transform;
		UIScrollView sv = UIPanelTools.FindInParents<UIScrollView>(transform);
		if (sv != null) return sv.transform;
		UIPanel p = UIPanelTools.FindInParents<UIPanel>(transform);
		if (p != null) return p.transform;
		return (transform.parent != null) ? transform.parent : transform;
	}

	/// <summary>
	/// The visible centre in the panel's local space: the clip offset of its UIPanel; without one,
	/// the point that sat at the panel's origin when the view started (or its parent's origin).
	/// </summary>
	static Vector3 ClipCentre(Transform panel)
	{
		UIPanel p = panel.GetComponent<UIPanel>();
		if (p != null) return new Vector3(p.clipOffset.x, p.clipOffset.y, 0f);
		UIScrollView sv = panel.GetComponent<UIScrollView>();
		Vector3 origin = (sv != null) ? sv.startPosition : Vector3.zero;
		return UIPanelTools.Unscale(origin - panel.localPosition, panel.localScale);
	}
}
