/// <summary>
/// Panel transition styles. Standard is 0, so an unset field of this type means Standard.
/// </summary>
public enum TransitionTypes{
    Standard,
    FadeAlpha,
    FadeAlphaCross,
    FadeBlack,
    Special
}
