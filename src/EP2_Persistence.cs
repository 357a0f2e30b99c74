/*
 * Keeps episode 2 reading progress in PlayerPrefs: chapter, panel, a bitfield of unlocked facts, a
 * bitfield of facts not yet seen, the language and a bookmark. On Awake it registers itself with
 * PersistencyAccess as the current IPersistency. It then loads each stored value, or writes the
 * field's default when the key is absent. The setters write through to PlayerPrefs and call Save.
 * The getters re-read PlayerPrefs and refresh the cached field before returning, so the stored
 * values stay authoritative.
 */
using UnityEngine;

public class EP2_Persistence : MonoBehaviour, IPersistency {

    #region Settings

    private const string KEY_CHAPTER    = "EP2_Chapter";
    private const string KEY_PANEL      = "EP2_Panel";
    private const string KEY_FACTS      = "EP2_Facts";
    private const string KEY_LANG       = "NW_Language";
    private const string KEY_NEWFACTS   = "EP2_NewFacts";
    private const string KEY_BOOKMARK_CHAPTER = "EP2_Bookmark_Chapter";
    private const string KEY_BOOKMARK_PANEL = "EP2_Bookmark_Panel";

    // novel progress
    private int chapter;
    private int panel;
    
    // facts bitfield
    private int facts;

    // indicator for new facts
    private int newFacts;

    #endregion

    // global settings
    private string language = "English";

    // its EP #2 so lets stick to that
    private int EpisodeNR = 2;

	void Awake () {
        PersistencyAccess.SetCurrentPersistency(this);

        InitData();
	}

    // Load all required persistency fields, if not set

    void InitData() {
        // On first launch the defaults (0 and "English") are written, so later GetInt calls find
        // the key.
        if(PlayerPrefs.HasKey(KEY_CHAPTER)) chapter = PlayerPrefs.GetInt(KEY_CHAPTER); else PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
        if(PlayerPrefs.HasKey(KEY_PANEL)) panel = PlayerPrefs.GetInt(KEY_PANEL); else PlayerPrefs.SetInt(KEY_PANEL, panel);
        if(PlayerPrefs.HasKey(KEY_FACTS)) facts = PlayerPrefs.GetInt(KEY_FACTS); else PlayerPrefs.SetInt(KEY_FACTS, facts);
        if(PlayerPrefs.HasKey(KEY_LANG)) language = PlayerPrefs.GetString(KEY_LANG); else PlayerPrefs.SetString(KEY_LANG, language);
        if(PlayerPrefs.HasKey(KEY_NEWFACTS)) newFacts = PlayerPrefs.GetInt(KEY_NEWFACTS); else PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);

        PlayerPrefs.Save();
    }

    #region IPersistency implementation

    // set persistency state for novel progress
    public void SetNovelProgress(int newChapter, int newPanel) {
        // Progress only moves forward, judged against the cached fields. A later chapter resets
        // panel to 0, and within the same chapter only a higher panel counts. Example: at chapter
        // 3 panel 5, (3,2) changes nothing, (3,7) sets panel 7, and (4,2) sets chapter 4 panel 0.
        if(chapter < newChapter && newChapter > 0) {
            chapter = newChapter;
            PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
            panel = 0;
            PlayerPrefs.SetInt(KEY_PANEL, panel);
        }else if(chapter == newChapter && panel < newPanel && newPanel > 0) {
            panel = newPanel;
            PlayerPrefs.SetInt(KEY_PANEL, panel);
        }
        
        PlayerPrefs.Save();
    }

    // store ep bookmark
    public void SetBookmark(int newChapter, int newPanel) {
        Debug.Log("BOOKMARK @: " + newChapter + "_" + newPanel);

        // A negative argument leaves that half of the stored bookmark unchanged, so chapter and
        // panel can be updated separately.
        if(newChapter >= 0)
            PlayerPrefs.SetInt(KEY_BOOKMARK_CHAPTER, newChapter);

        if(newPanel >= 0)
            PlayerPrefs.SetInt(KEY_BOOKMARK_PANEL, newPanel);

        PlayerPrefs.Save();
    }

    public void ResetNovelProgress() {
        chapter = 0;
        panel = 0;
        facts = 0;
        newFacts = 0;

        // Both fact bitfields are cleared along with the progress. Bookmarks are set to -1, a
        // value SetBookmark itself never stores.
        PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
        PlayerPrefs.SetInt(KEY_PANEL, panel);
        PlayerPrefs.SetInt(KEY_FACTS, facts);
        PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);

        // new novel progress should delete bookmarks
        PlayerPrefs.SetInt(KEY_BOOKMARK_CHAPTER, -1);
        PlayerPrefs.SetInt(KEY_BOOKMARK_PANEL, -1);

        // reset pannel rails to first page
        if(ChapterSelector.instance != null) {
            ChapterSelector.instance.SetCurrentChapterIndex(0);
        }

        PlayerPrefs.Save();
    }

    // set persistency state for a unlocked fact
    public void UnlockFact(int factNumber) {
        // Starts from the stored bitfield rather than the cached one. compare keeps only the bit
        // that was newly set, and is 0 if the fact was already unlocked. Example: stored 0b0101
        // with factNumber 1 gives facts 0b0111 and compare 0b0010, which is added to the new-facts
        // bits.
        int oldFacts = PlayerPrefs.GetInt(KEY_FACTS);
        facts = oldFacts;
        facts |= 1 << factNumber;

        int compare = oldFacts ^ facts;
        if(compare > 0) {
            newFacts = GetNewFacts();
            SetNewFacts(newFacts | compare);
        }

        PlayerPrefs.SetInt(KEY_FACTS, facts);
        PlayerPrefs.Save();
    }

    public void SetNewFacts(int newFactsBits) {
        newFacts = newFactsBits;
        PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);
        PlayerPrefs.Save();
    }

    #endregion

    #region Queries

    /// <summary>
    /// Every PlayerPrefs key this class reads or writes.
    /// </summary>
    public string[] GetKeys() {
        return new string[] { KEY_CHAPTER, KEY_PANEL, KEY_FACTS, KEY_LANG, KEY_NEWFACTS, KEY_BOOKMARK_CHAPTER, KEY_BOOKMARK_PANEL };
    }

    // return current chapter progress
    public int GetChapterProgress() {
        // Refreshes the cache from PlayerPrefs, so values written elsewhere are picked up.
        chapter = PlayerPrefs.GetInt(KEY_CHAPTER);
        return chapter;
    }

    // return current panel progress
    public int GetPanelProgress() {
        panel = PlayerPrefs.GetInt(KEY_PANEL);
        return panel;
    }

    public int GetFactsProgress() {
        facts = PlayerPrefs.GetInt(KEY_FACTS);
        return facts;
    }

    public int GetNewFacts() {
        newFacts = PlayerPrefs.GetInt(KEY_NEWFACTS);
        return newFacts;
    }
    #endregion

    public int GetEpisode() {
        return EpisodeNR;
    }

    // quickfix method to unlock everything
    public void UnlockAll() {
        chapter = 18;
        panel = 13;
        // Sets the low 12 bits (4095) and marks all of them as new.
        facts = (1 << 12) - 1;
        newFacts = facts;

        PlayerPrefs.SetInt(KEY_CHAPTER, chapter);
        PlayerPrefs.SetInt(KEY_PANEL, panel);
        PlayerPrefs.SetInt(KEY_FACTS, facts);
        PlayerPrefs.SetInt(KEY_NEWFACTS, newFacts);

        PlayerPrefs.Save();
    }
}
