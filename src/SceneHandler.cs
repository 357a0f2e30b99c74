using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the root objects of the levels loaded beside the Root scene. Every level's root
/// registers itself on Awake; SceneDequeue removes the registered levels so that the next
/// loaded level replaces them.
/// </summary>
public class SceneHandler
{
	//_________________________________________________ private

	private List<GameObject> m_sceneRoots = new List<GameObject>();

	private List<bool> m_persistent = new List<bool>();

	//_________________________________________________ methods

	/// <summary>
	/// Registers a loaded level by its root object.
	/// </summary>
	/// <param name="sceneRoot">Root object of the level</param>
	/// <param name="layer">Layer of the level; every level of episode 1 is on layer 0</param>
	/// <param name="persistent">A persistent level stays when the others are dequeued</param>
	public void SceneEnqueue(GameObject sceneRoot, int layer, bool persistent)
	{
		if (sceneRoot == null || m_sceneRoots.Contains(sceneRoot))
		{
			return;
		}
		m_sceneRoots.Add(sceneRoot);
		m_persistent.Add(persistent);
	}

	/// <summary>
	/// Destroys the registered levels (at the end of the frame) and forgets them.
	/// </summary>
	public void SceneDequeue()
	{
		for (int i = m_sceneRoots.Count - 1; i >= 0; i--)
		{
			if (m_persistent[i] && m_sceneRoots[i] != null)
			{
				continue;
			}
			if (m_sceneRoots[i] != null)
			{
				Object.Destroy(m_sceneRoots[i]);
			}
			m_sceneRoots.RemoveAt(i);
			m_persistent.RemoveAt(i);
		}
	}
}
