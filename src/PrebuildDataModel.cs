using System;
using System.Collections.Generic;

/// <summary>
/// The prebuild data of every chapter: per chapter the list of its panel records. Written by the
/// prebuild run to Resources/prebuild.txt and read from there at start, as JSON:
/// { "Chapters": { "Chapter_01": [ { "MaxElementCount": 3, "DontShowIndices": [], "MenuPreviews": [...], "PreviewRotationsZ": [...] }, ... ], ... } }
/// </summary>
[Serializable]
public class PrebuildDataModel
{
	public Dictionary<ChapterID, List<PrebuildPanelData>> Chapters = new Dictionary<ChapterID, List<PrebuildPanelData>>();

	/// <summary>
	/// The panel records of a chapter; an empty list is added for a chapter without one
	/// </summary>
	public List<PrebuildPanelData> this[ChapterID chapter]
	{
		get
		{
			List<PrebuildPanelData> panels;
			if (!Chapters.TryGetValue(chapter, out panels))
			{
				panels = new List<PrebuildPanelData>();
				Chapters.Add(chapter, panels);
			}
			return panels;
		}
	}

	public int GetPanelCountForChapter(ChapterID chapter)
	{
		List<PrebuildPanelData> panels;
		return Chapters.TryGetValue(chapter, out panels) ? panels.Count : 0;
	}

	/// <summary>
	/// Steps back from the given position over the elements not shown (DontShowIndices), across
	/// panel and chapter starts, to the first shown one. False when the data holds no record
	/// of a position on the way; the out values are then the given position.
	/// </summary>
	public bool GetLastRelevantElement(ChapterID chapter, int panel, int element, out ChapterID lastChapter, out int lastPanel, out int lastElement)
	{
		lastChapter = chapter;
		lastPanel = panel;
		lastElement = element;

		ChapterID currentChapter = chapter;
		int currentPanel = panel;
		int currentElement = element;
		while (true)
		{
			PrebuildPanelData data = GetPanel(currentChapter, currentPanel);
			if (data == null || currentElement < 0 || currentElement >= data.MaxElementCount)
			{
				return false;
			}
			if (!data.DontShowIndices.Contains(currentElement))
			{
				lastChapter = currentChapter;
				lastPanel = currentPanel;
				lastElement = currentElement;
				return true;
			}

			currentElement--;
			if (currentElement < 0)
			{
				currentPanel--;
				if (currentPanel < 0)
				{
					currentChapter--;
					currentPanel = GetPanelCountForChapter(currentChapter) - 1;
				}
				PrebuildPanelData previous = GetPanel(currentChapter, currentPanel);
				if (previous == null)
				{
					return false;
				}
				currentElement = previous.MaxElementCount - 1;
			}
		}
	}

	private PrebuildPanelData GetPanel(ChapterID chapter, int panel)
	{
		List<PrebuildPanelData> panels;
		if (!Chapters.TryGetValue(chapter, out panels) || panel < 0 || panel >= panels.Count)
		{
			return null;
		}
		return panels[panel];
	}
}
