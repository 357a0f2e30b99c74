/*
 * Counts turbine shutdowns, flags that one began, and advances the chapter exactly on the second.
 */
using UnityEngine;

public class TurbineHackManager : MonoBehaviour 
{
	[SerializeField] ChapterManager m_chapterManager;

	public bool ShutDownBegan = false;	
	int m_shutDownCount = 0;

	public void ShutDownOneMore()
	{
		ShutDownBegan = true;
		m_shutDownCount ++;

		if(m_shutDownCount == 2)
		{
			m_chapterManager.InitializeNextElement(false);
		}
	}
	
}
