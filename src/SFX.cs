/// <summary>
/// Indices into SFXManager.Sounds, in the order the episode scenes list the sounds.
/// </summary>
public static class SFX
{
	public enum Index
	{
		MOVIECUT,
		TEXTSEQ0,
	}
}
