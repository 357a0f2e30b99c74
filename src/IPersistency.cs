/// <summary>
/// Storage contract for reading progress, bookmarks and unlocked facts. New facts are set and read
/// back as a single int of bit flags.
/// </summary>
public interface IPersistency {
	void SetNovelProgress(int newChapter, int newPanel);
    void SetBookmark(int newChapter, int newPanel);
    void ResetNovelProgress();
	void UnlockFact(int factNumber);
	void SetNewFacts(int newFactsBits);
		
	string[] GetKeys();
	int GetChapterProgress();
	int GetPanelProgress();
	int GetFactsProgress();
	int GetNewFacts();
	int GetEpisode();
}
