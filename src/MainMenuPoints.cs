/// <summary>
/// Two main-menu destinations, with Comic as 0 and Menu as 1.
/// </summary>
public enum MainMenuPoints{
	Comic,
	Menu,
}
