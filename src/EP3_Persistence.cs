/*
 * Keeps one episode's reading progress, unlocked-fact bits, unseen-fact bits, language and
 * bookmark in PlayerPrefs, mirroring the ints in private fields. Awake registers this component
 * with PersistencyAccess, then InitData loads each stored value, or writes the field's default
 * when the key is absent. Every setter writes its keys and calls PlayerPrefs.Save straight away.
 * The progress getters reread PlayerPrefs instead of trusting the fields. UnlockFact passes
 * freshly gained bits to SetNewFacts so they are flagged as unseen.
 */
using UnityEngine;

public class EP3_Persistence : MonoBehaviour, IPersistency {
	private const string KEY_CHAPTER = "EP3_Chapter";
	private const string KEY_PANEL = "EP3_Panel";
	private const string KEY_FACTS = "EP3_Facts";
	private const string KEY_LANG = "NW_Language";
	private const string KEY_NEWFACTS = "EP3_NewFacts";
	private const string KEY_BOOKMARK_CHAPTER = "EP3_Bookmark_Chapter";
	private const string KEY_BOOKMARK_PANEL = "EP3_Bookmark_Panel";

	private int chapter = 0;
	private int panel = 0;
	private int facts = 0;
	private int newFacts = 0;
	private string language = "English";
	private int EpisodeNR = 3;
	

	void Awake()
	{
		PersistencyAccess.SetCurrentPersistency(this);
		InitData();
	}
	
	private void InitData()
	{
		// A missing key is written with the field's initial value, so the getters' later GetInt
		// calls read a value this class stored.
		if(PlayerPrefs.HasKey(KEY_CHAPTER))
			chapter = PlayerPrefs.GetInt (KEY_CHAPTER);
		else
			PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
		
		if(PlayerPrefs.HasKey(KEY_PANEL))
			panel = PlayerPrefs.GetInt (KEY_PANEL);
		else
			PlayerPrefs.SetInt(KEY_PANEL, panel);
		if(PlayerPrefs.HasKey(KEY_FACTS))
			facts = PlayerPrefs.GetInt (KEY_FACTS);
		else
			PlayerPrefs.SetInt(KEY_FACTS, facts);

		if(PlayerPrefs.HasKey(KEY_LANG))
			language = PlayerPrefs.GetString (KEY_LANG);
		else
			PlayerPrefs.SetString(KEY_LANG, language);

		if(PlayerPrefs.HasKey(KEY_NEWFACTS))
			newFacts = PlayerPrefs.GetInt (KEY_NEWFACTS);
		else
			PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);

		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Progress only moves forward. A higher positive chapter replaces the chapter and resets the
	/// panel to 0, ignoring newPanel. Within the same chapter only a larger panel is kept. For
	/// example, with 2/5 stored, (3,1) gives 3/0, (2,7) gives 2/7, and (2,3) or (1,9) change
	/// nothing.
	/// </summary>
	public void SetNovelProgress(int newChapter, int newPanel)
	{
		if (chapter < newChapter && newChapter > 0)
		{
			chapter = newChapter;
			PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
			panel = 0;
			PlayerPrefs.SetInt(KEY_PANEL, panel);
		}
		else if(chapter == newChapter && panel < newPanel && newPanel > 0)
		{
			panel = newPanel;
			PlayerPrefs.SetInt(KEY_PANEL, panel);
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// A negative argument leaves that half of the bookmark untouched, so chapter and panel can be
	/// updated separately. ResetNovelProgress writes -1 to both keys directly, which this method
	/// would not store.
	/// </summary>
	public void SetBookmark(int newChapter, int newPanel)
	{
		Debug.Log("BOOKMARK @: "+newChapter+"_"+newPanel);
		if (newChapter >= 0)
		{
			PlayerPrefs.SetInt(KEY_BOOKMARK_CHAPTER, newChapter);
		}
		
		if(newPanel >= 0)
		{
			PlayerPrefs.SetInt(KEY_BOOKMARK_PANEL, newPanel);
		}
		
		PlayerPrefs.Save();
	}
	
	public void ResetNovelProgress()
	{
		chapter = 0;
		panel = 0;
		facts = 0;
		newFacts = 0;
		PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
		PlayerPrefs.SetInt(KEY_PANEL, panel);
		PlayerPrefs.SetInt(KEY_FACTS, facts);
		PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);
		PlayerPrefs.SetInt(KEY_BOOKMARK_CHAPTER, -1);
		PlayerPrefs.SetInt(KEY_BOOKMARK_PANEL, -1);
		
		// The null check lets a reset run when no ChapterSelector instance exists.
		if(ChapterSelector.instance!=null)
			ChapterSelector.instance.SetCurrentChapterIndex(0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Reads the stored mask rather than the field and sets bit factNumber. XOR-ing the old and new
	/// masks isolates the bit that actually changed, so only a fresh unlock reaches the unseen
	/// mask. For example, stored 0b0101 with factNumber 1 gives facts 0b0111 and xor 0b0010, so
	/// newFacts gains bit 1. factNumber 2 gives xor 0 and leaves newFacts alone.
	/// </summary>
	public void UnlockFact(int factNumber)
	{
		int oldFacts = PlayerPrefs.GetInt (KEY_FACTS);
		facts = oldFacts;
		facts |= 1 << factNumber;
		
		int xor = oldFacts ^ facts;
		if (xor > 0)
		{
			SetNewFacts(newFacts | xor);
		}
		
		PlayerPrefs.SetInt(KEY_FACTS, facts);
		
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Replaces the whole mask instead of OR-ing into it, so passing a mask without a bit clears
	/// that bit.
	/// </summary>
	public void SetNewFacts(int newFactsBits)
	{
		newFacts = newFactsBits;
		PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);
		PlayerPrefs.Save ();
	}

	public string[] GetKeys()
	{
		return new string[]{KEY_CHAPTER, KEY_PANEL, KEY_FACTS, KEY_LANG, KEY_NEWFACTS, KEY_BOOKMARK_CHAPTER, KEY_BOOKMARK_PANEL};
	}
		
	public int GetChapterProgress()
	{
		// Each call refreshes the field from storage, so the returned value always matches the
		// stored key.
		chapter = PlayerPrefs.GetInt (KEY_CHAPTER);
		return chapter;
	}

	public int GetPanelProgress()
	{
		panel = PlayerPrefs.GetInt (KEY_PANEL);
		return panel;
	}
	
	public int GetFactsProgress()
	{
		facts = PlayerPrefs.GetInt (KEY_FACTS);
		return facts;
	}

	public int GetNewFacts()
	{
		newFacts = PlayerPrefs.GetInt (KEY_NEWFACTS);
		return newFacts;
	}
	
	public int GetEpisode()
	{
		return EpisodeNR;
	}
	
	/// <summary>
	/// Sets chapter 18, panel 13 and the low twelve fact bits (0xFFF), and marks all twelve as
	/// unseen as well.
	/// </summary>
	public void UnlockAll()
	{
		chapter = 18;
		panel = 13;
		facts = 0xFFF;
		newFacts = facts;
		PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
		PlayerPrefs.SetInt(KEY_PANEL, panel);
		PlayerPrefs.SetInt(KEY_FACTS, facts);
		PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);
		PlayerPrefs.Save();
	}
}
