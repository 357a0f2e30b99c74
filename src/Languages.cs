/// <summary>
/// Languages numbered 0 to 4 in declaration order, starting with English as 0.
/// </summary>
public enum Languages{
	English,
	German,
	Spanish,
	Portuguese,
	Chinese,
}
