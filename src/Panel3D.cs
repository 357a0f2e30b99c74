/*
 * Manages one instantiated 3D prefab at a time through a single scene-wide instance that is set in
 * Awake. SetCurrent3DPanel loads the prefab named by Panel3DNames[index] and creates it inactive.
 * Show3DPanel then activates it after a delay through ShowMe, which also attaches the listed UI
 * buttons to objects inside it. HideMe destroys the instance, resets the index to -1 and frees
 * unused assets three seconds later. Show does nothing until SetCurrent3DPanel has created a
 * panel.
 */
using UnityEngine;
using System;

public class Panel3D : MonoBehaviour
{
	
	/// <summary>
	/// Ties a UI button to a named object inside the 3D panel with this PanelIndex, so that the
	/// button tracks that object on screen.
	/// </summary>
	[Serializable]
	public struct InteractPointEntry
	{
		public int PanelIndex;
		public string FollowObjName;
		public GameObject ButtonObj;
	}

	public static Panel3D instance;
	
	public GameObject Current3DPanel;
	public int Current3DPanelIndex;
	public string[] Panel3DNames;
	public InteractPointEntry[] InteractionPoints;

	private void Awake()
	{
		instance = this;
	}

	public void Show3DPanel(float delay)
	{
		if(Current3DPanel != null)
		{
			// Invoke finds the method by its string name, so renaming ShowMe or HideMe silently
			// stops these delayed calls.
			Invoke("ShowMe", delay);
		}
	}
	
	public void Hide3DPanel(float delay)
	{
		if(Current3DPanel != null)
		{
			Invoke("HideMe",delay);
		}
	}
	
	public void HideMe()
	{
		if(Current3DPanel != null)
		{
			Destroy(Current3DPanel);
			Current3DPanel = null;
		}
		
		Current3DPanelIndex = -1;
		
		// Unloading is delayed so that the destroyed instance is gone before
		// Resources.UnloadUnusedAssets runs.
		Invoke ("CleanMeUp", 3f);
	}
	
	public void ShowMe()
	{
		if(Current3DPanel != null)
		{
			Current3DPanel.SetActive(true);
			ConnectInteractionPoints();
		}
	}
	
	private void CleanMeUp()
	{
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
		
	public void SetCurrent3DPanel(int index)
	{
		// Asking again for the panel already shown keeps the existing instance instead of
		// destroying and reloading it.
		if(Current3DPanelIndex == index && Current3DPanel != null)
		{
			return;
		}
		
		if(Current3DPanel != null)
		{
			HideMe();
		}
		
		Current3DPanelIndex = index;
		
		GameObject go = ResourceLoader.LoadResource("3DPanels/" + Panel3DNames[index],Panel3DNames[index],typeof(GameObject)) as GameObject;
		Current3DPanel = Instantiate(go,Vector3.zero,Quaternion.identity) as GameObject;
		
		// The panel stays hidden until ShowMe runs, so it only appears after the delay given to
		// Show3DPanel.
		Current3DPanel.SetActive(false);
	}
	
	public void FreezePanel()
	{
		Transform go = Current3DPanel.transform.FindChild("3D_Panel_Cam");
		
		if(go != null)
		{
			go.GetComponent<CameraMan>().enabled = false;
		}
	}
	
	public void UnfreezePanel()
	{
		if(Current3DPanel != null)
		{
			Transform go = Current3DPanel.transform.FindChild("3D_Panel_Cam");
		
			if(go != null)
			{
				go.GetComponent<CameraMan>().enabled = true;
			}
		}
	}

	public void Show3DPanelErek()
	{
		SetCurrent3DPanel(3);
		Show3DPanel(0.2f);
		UnfreezePanel();
	}
	
	private void ConnectInteractionPoints()
	{
		foreach(InteractPointEntry ip in InteractionPoints)
		{
			if(ip.PanelIndex == Current3DPanelIndex)
			{
				GuiFollowObject gfo = ip.ButtonObj.GetComponent<GuiFollowObject>();
				
				// Both lookups are by scene name, so the prefab must contain an object named
				// "3D_Panel_Cam" and every FollowObjName.
				gfo.WorldCamera = GameObject.Find("3D_Panel_Cam").camera;
				gfo.WorldObject = GameObject.Find(ip.FollowObjName);
				Debug.Log(GameObject.Find(ip.FollowObjName).name);
			}
		}
	}
	
}
