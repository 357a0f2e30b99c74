/*
 * Draws two debug buttons at the top-left of the screen. One jumps saved progress to the last
 * element of Chapter_12 and adds info items 1 to 8; the other wipes all PlayerPrefs. Both reload
 * the Root scene.
 */
using UnityEngine;

public class CheatMenu : MonoBehaviour 
{
	public void OnGUI()
	{
		if(GUI.Button(new Rect(0, 0, 100, 20), "Unlock all"))
		{
			GameController controller = GameController.Instance;
			controller.Model.CurrentChapter = ChapterID.Chapter_12;
			// The chapter must be set first because the panel and element lookups use it. The
			// counts are zero-based, hence the minus one.
			controller.Model.CurrentPanel = controller.PrebuildData.GetPanelCountForChapter(controller.Model.CurrentChapter) - 1;
			controller.Model.SetCurrentElement(controller.PrebuildData[controller.Model.CurrentChapter][controller.Model.CurrentPanel].MaxElementCount - 1);
			
			// Add all informations
			for (int i = 1; i <= 8; i++)
			{
				controller.Model.AddInfo(i);
			}
			
			//save game
			controller.SaveGamestate();
			
			Application.LoadLevel("Root");
		}
		
		if(GUI.Button(new Rect(100, 0, 100, 20), "Reset game"))
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			Application.LoadLevel("Root");
		}
	}

}
