/// <summary>
/// SFXManager channels that are addressed by number; the room ambience is the slot after the
/// SFX.Index sounds.
/// </summary>
public static class ChannelNR
{
	public const int AMB_ROOM = 2;
}
