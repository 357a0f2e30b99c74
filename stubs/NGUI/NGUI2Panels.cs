/*
 * Stands in for NGUI 2 (types renamed with the suffix NGUI2): panels and their layout and
 * scrolling (UIPanelNGUI2, UIGridNGUI2, SpringPanelNGUI2, UICenterOnChildNGUI2,
 * UIDraggablePanelNGUI2). Written from the game's callers.
 *
 * clipRange is (centre x, centre y, width, height) in the panel's local space. Moving a panel
 * shifts its clip centre back, so the visible window stays put while the content moves.
 * UICenterOnChildNGUI2 keeps nothing in Awake/Start/Update: the game derives from it and declares
 * its own, which hide these messages.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPanelNGUI2 : MonoBehaviour
{
	[SerializeField] float m_Alpha = 1f;
	[SerializeField] Vector4 m_ClipRange;

	/// <summary>Multiplies the final alpha of the widgets under the panel.</summary>
	public float alpha
	{
		get { return m_Alpha; }
		set { m_Alpha = Mathf.Clamp01(value); }
	}

	public Vector4 clipRange
	{
		get { return m_ClipRange; }
		set { m_ClipRange = value; }
	}
}

/// <summary>Places its active children in one line along x, cellWidth apart.</summary>
public class UIGridNGUI2 : MonoBehaviour
{
	public float cellWidth = 200f;

	public void Reposition()
	{
		int x = 0;
		foreach (Transform t in UIPanelTools.ActiveChildren(transform))
		{
			float z = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, 0f, z);
			++x;
		}
	}
}

/// <summary>Springs its panel toward target each Update, then disables itself and calls onFinished (once).</summary>
public class SpringPanelNGUI2 : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanelNGUI2 Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanelNGUI2 sp = go.GetComponent<SpringPanelNGUI2>();
		if (sp == null) sp = go.AddComponent<SpringPanelNGUI2>();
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

/// <summary>
/// Recenter picks the active child nearest to the panel's clip centre as centeredObject and springs
/// the panel (the UIDraggablePanelNGUI2 or UIPanelNGUI2 on this object or above it) until that
/// child sits in the middle; then onFinished is called.
/// </summary>
public class UICenterOnChildNGUI2 : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanelNGUI2.OnFinished onFinished;

	GameObject m_CenteredObject;

	public GameObject centeredObject
	{
		get { return m_CenteredObject; }
	}

	public void Recenter()
	{
		Transform panel = FindPanel();
		Vector3 centre = ClipCentre(panel);

		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in UIPanelTools.ActiveChildren(transform))
		{
			Vector3 d = UIPanelTools.LocalPoint(child, panel) - centre;
			d.z = 0f;
			if (d.magnitude < best)
			{
				best = d.magnitude;
				closest = child;
			}
		}
		if (closest == null) return;

		m_CenteredObject = closest.gameObject;
		Vector3 offset = centre - UIPanelTools.LocalPoint(closest, panel);
		offset.z = 0f;
		Vector3 pos = panel.localPosition + Vector3.Scale(offset, panel.localScale);
		SpringPanelNGUI2.Begin(panel.gameObject, pos, springStrength).onFinished = onFinished;
	}

	Transform FindPanel()
	{
		UIDraggablePanelNGUI2 drag = UIPanelTools.FindInParents<UIDraggablePanelNGUI2>(transform);
		if (drag != null) return drag.transform;
		UIPanelNGUI2 panel = UIPanelTools.FindInParents<UIPanelNGUI2>(transform);
		if (panel != null) return panel.transform;
		return transform;
	}

	/// <summary>The clip centre in the panel's local space (without a panel: its parent's origin).</summary>
	static Vector3 ClipCentre(Transform panel)
	{
		UIPanelNGUI2 p = panel.GetComponent<UIPanelNGUI2>();
		if (p != null) return new Vector3(p.clipRange.x, p.clipRange.y, 0f);
		return UIPanelTools.Unscale(-panel.localPosition, panel.localScale);
	}
}

/// <summary>The draggable panel: the game only switches it and its disableDragIfFits.</summary>
public class UIDraggablePanelNGUI2 : MonoBehaviour
{
	public bool disableDragIfFits = false;
}
