/*
 * Keeps the current chapter and panel numbers and writes them to a UILabel. The static methods act
 * on the instance that woke last.
 */
using UnityEngine;
using System;


public class PanelCounter : MonoBehaviour
{
	public static PanelCounter pc;
	public UILabel label;
	public static int buildNumber = 10; 
	public int mChapter = 1;
	public int mPanel = 1;
	
	// Use this for initialization
	void Awake()
	{
		pc = this;
		label = gameObject.GetComponent<UILabel>();
	}
	
	public static void UpdatePanelCounter(int chapter, int panel)
	{
		if(pc == null) return;
		
		// Zero or negative arguments keep the stored value, so (0,0) only refreshes the label. For
		// example, chapter 3 and panel 7 show "03_07".
		if(chapter > 0) pc.mChapter = chapter;
		if(panel > 0) pc.mPanel = panel;
		
		if(pc != null && pc.label != null)
		{
			pc.label.text = pc.mChapter.ToString("00") + "_" + pc.mPanel.ToString("00");
		}
	}
	
	public static void ChapterForward()
	{
		pc.mChapter ++ ;
		UpdatePanelCounter(0,0);
	}
	
	public static void ChapterBack()
	{
		pc.mChapter --;
		UpdatePanelCounter(0,0);
	}
	
	private void PrintMemory()
	{
		Debug.Log("Total allocated memory : " + GC.GetTotalMemory(false) + " bytes");
	}
	
}
