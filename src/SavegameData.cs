using System;
using System.Collections.Generic;

/// <summary>
/// The saved state of episode 1: the reading position, the furthest position reached and the
/// unlocked infos. GameController stores it as JSON in the PlayerPrefs ("savegame").
/// </summary>
[Serializable]
public class SavegameData
{
	public ChapterID CurrentChapter;
	public int CurrentPanel;
	public int CurrentElement;

	public ChapterID ProgressMaxChapter;
	public int ProgressMaxPanel;
	public int ProgressMaxElement;

	public List<int> InfoIds = new List<int>();
}
