/// <summary>
/// Indices into MusicManager.MusicTracks, in the order the episode scenes list the tracks.
/// </summary>
public static class MUS
{
	public enum Index
	{
		HUB001,
		INTRO001B,
		INTRO001C,
	}
}
