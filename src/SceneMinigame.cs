/*
 * On Awake, enqueues this object with the scene manager whenever a game controller exists.
 */
using UnityEngine;

public class SceneMinigame : MonoBehaviour
{
	// Use this for initialization
	public void Awake()
	{
		if (GameController.Instance != null)
		{
			GameController.Instance.SceneMngr.SceneEnqueue(gameObject, 0, false);
		}
	}
}
