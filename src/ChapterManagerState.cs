/// <summary>
/// The two states named ChapterManagerState: Comic is 0 and Timed is 1.
/// </summary>
public enum ChapterManagerState{
	Comic,
	Timed,
}
