/*
 * On Awake, spawns batches of 20 copies of _virusElementDummy at random positions under this
 * object, and destroys all of them on disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroVirus : MonoBehaviour
{
	private List<GameObject> _elements;
	[SerializeField]
	private GameObject _virusElementDummy;
	
	public void Awake()
	{
		_elements = new List<GameObject>();
		
		StartCoroutine(StartVirus());
	}
	
	private IEnumerator StartVirus()
	{
		var time = 0f;
		var count = 20;
		
		while (time < 2)
		{
			// time counts batches, not seconds. It grows by 0.9 per pass, so three batches (60
			// copies) are made, with random waits of 0.1 to 1.1 seconds between them.
			time += 0.9f;
			
			for (int i = 0; i < count; i++ )
			{
				// x lies in -640..640 and y in -384..384, at depth -100.
				var rndPos = new Vector3(Random.value * 1280 - 640, Random.value * 768 - 384, -100);
				_elements.Add(Instantiate(_virusElementDummy, rndPos, Quaternion.identity) as GameObject);
				_elements[_elements.Count - 1].transform.parent = gameObject.transform;
			}

			yield return new WaitForSeconds(Random.value + 0.1f);
		}
		
	}
	
	public void OnDisable()
	{
		foreach (GameObject element in _elements)
		{
			Destroy(element);
		}
		_elements.Clear();
	}
}
