/// <summary>
/// Direction from where the panel comes.
/// </summary>
public enum MenuDirection
{
    /// <summary>
    /// The values are +1 and -1, so casting to int gives the sign of the move.
    /// </summary>
    Next = 1,
	Previous = -1,
}
