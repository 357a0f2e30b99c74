using System.Collections.Generic;

/// <summary>
/// The reader's state: the current chapter, panel and element, the furthest position reached
/// and the unlocked infos. A new model starts at the first element of Chapter_01.
/// </summary>
public class GameModel
{
	//_________________________________________________ private

	private int m_currentElement;

	private List<int> m_infoIds = new List<int>();

	//_________________________________________________ properties

	public ChapterID CurrentChapter { get; set; }

	public int CurrentPanel { get; set; }

	public int CurrentElement
	{
		get { return m_currentElement; }
	}

	public ChapterID ProgressMaxChapter { get; private set; }

	public int ProgressMaxPanel { get; private set; }

	public int ProgressMaxElement { get; private set; }

	/// <summary>
	/// The unlocked infos, sorted, without duplicates
	/// </summary>
	public List<int> InfoIds
	{
		get { return m_infoIds; }
	}

	/// <summary>
	/// A copy of the whole state, for saving
	/// </summary>
	public SavegameData SaveGameData
	{
		get
		{
			SavegameData data = new SavegameData();
			data.CurrentChapter = CurrentChapter;
			data.CurrentPanel = CurrentPanel;
			data.CurrentElement = m_currentElement;
			data.ProgressMaxChapter = ProgressMaxChapter;
			data.ProgressMaxPanel = ProgressMaxPanel;
			data.ProgressMaxElement = ProgressMaxElement;
			data.InfoIds = new List<int>(m_infoIds);
			return data;
		}
	}

	//_________________________________________________ methods

	public GameModel()
	{
		CurrentChapter = ChapterID.Chapter_01;
		ProgressMaxChapter = ChapterID.Chapter_01;
	}

	/// <summary>
	/// Sets the element of the current chapter and panel; a position beyond the furthest one
	/// reached becomes the new furthest position. Negative elements (before a panel's first
	/// element) are never a reached position.
	/// </summary>
	public void SetCurrentElement(int element)
	{
		m_currentElement = element;
		UpdateProgress();
	}

	public void AddInfo(int infoId)
	{
		if (!m_infoIds.Contains(infoId))
		{
			m_infoIds.Add(infoId);
			m_infoIds.Sort();
		}
	}

	public bool ContainsInfoId(int infoId)
	{
		return m_infoIds.Contains(infoId);
	}

	/// <summary>
	/// Restores the whole state from saved data
	/// </summary>
	public void Initialize(SavegameData data)
	{
		if (data == null)
		{
			return;
		}
		CurrentChapter = data.CurrentChapter;
		CurrentPanel = data.CurrentPanel;
		m_currentElement = data.CurrentElement;
		ProgressMaxChapter = data.ProgressMaxChapter;
		ProgressMaxPanel = data.ProgressMaxPanel;
		ProgressMaxElement = data.ProgressMaxElement;

		m_infoIds = new List<int>();
		if (data.InfoIds != null)
		{
			foreach (int infoId in data.InfoIds)
			{
				AddInfo(infoId);
			}
		}
		UpdateProgress();
	}

	private void UpdateProgress()
	{
		if (m_currentElement < 0 || CurrentPanel < 0)
		{
			return;
		}
		bool beyond = CurrentChapter > ProgressMaxChapter
			|| (CurrentChapter == ProgressMaxChapter && CurrentPanel > ProgressMaxPanel)
			|| (CurrentChapter == ProgressMaxChapter && CurrentPanel == ProgressMaxPanel && m_currentElement > ProgressMaxElement);
		if (beyond)
		{
			ProgressMaxChapter = CurrentChapter;
			ProgressMaxPanel = CurrentPanel;
			ProgressMaxElement = m_currentElement;
		}
	}
}
