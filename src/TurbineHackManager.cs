/*
 * Counts turbine shutdowns, flags that one began, and advances the chapter exactly on the second.
 */
using UnityEngine;

public class TurbineHackManager : MonoBehaviour 
{
	[SerializeField] ChapterManager m_chapterManager;

	public bool ShutDownBegan = false;	
	int m_shoutDownCount = 0;

	public void ShutDownOneMore()
	{
		ShutDownBegan = true;
		m_shoutDownCount ++;

		if(m_shoutDownCount == 2)
		{
			m_chapterManager.InitializeNextElement(false);
		}
	}
	
}
