/// <summary>
/// None is 0, so Chapter_01 to Chapter_12 map to the ints 1 to 12.
/// </summary>
public enum ChapterID{
	None,
	Chapter_01,
	Chapter_02,
	Chapter_03,
	Chapter_04,
	Chapter_05,
	Chapter_06,
	Chapter_07,
	Chapter_08,
	Chapter_09,
	Chapter_10,
	Chapter_11,
	Chapter_12,
}
