/// <summary>
/// Sets whether a layout size is absolute or relative to the screen.
/// </summary>
public enum LayoutSizeModes{
	  Absolute,				// Absolute
      ScreenPrecent,        // Relative to screen
}
