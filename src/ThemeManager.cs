using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// Plays the background theme of a reading position. The theme AudioIDs name the episode panels
/// they cover: Ep01_P030P041 covers panels 30 to 41, EP01_P021P029_P059P068 panels 21 to 29 and
/// 59 to 68, Ep01_P052_OS panel 52 (a trailing suffix such as _OS, _01 or _musik is ignored).
/// Episode panels are counted from 1 across the chapters, with the panel counts of the prebuild
/// data. Of the themes covering a panel the one whose covering range starts latest wins, then
/// the narrowest range, then the lowest AudioID.
/// </summary>
public class ThemeManager
{
	// Covered panel ranges of every theme AudioID, as pairs (first, last)
	private static Dictionary<AudioID, List<int>> m_themeRanges;

	public void PlayTheme(ChapterID chapter, int panel, int element)
	{
		GameController controller = GameController.Instance;
		if (controller == null)
		{
			return;
		}

		int episodePanel = 1 + panel;
		for (ChapterID id = ChapterID.Chapter_01; id < chapter; id++)
		{
			episodePanel += controller.PrebuildData.GetPanelCountForChapter(id);
		}

		AudioID theme = GetTheme(episodePanel);
		if (theme != AudioID.None)
		{
			DIContainer.AudioManager.PlayTheme(theme, 0f, 0f, true, false, false, "ThemeManager");
		}
	}

	private static AudioID GetTheme(int episodePanel)
	{
		AudioID best = AudioID.None;
		int bestStart = 0;
		int bestWidth = 0;
		foreach (KeyValuePair<AudioID, List<int>> theme in GetThemeRanges())
		{
			for (int i = 0; i < theme.Value.Count; i += 2)
			{
				int start = theme.Value[i];
				int width = theme.Value[i + 1] - start;
				if (episodePanel < start || episodePanel > theme.Value[i + 1])
				{
					continue;
				}
				bool better = best == AudioID.None
					|| start > bestStart
					|| (start == bestStart && width < bestWidth)
					|| (start == bestStart && width == bestWidth && theme.Key < best);
				if (better)
				{
					best = theme.Key;
					bestStart = start;
					bestWidth = width;
				}
			}
		}
		return best;
	}

	private static Dictionary<AudioID, List<int>> GetThemeRanges()
	{
		if (m_themeRanges == null)
		{
			m_themeRanges = new Dictionary<AudioID, List<int>>();
			Regex pattern = new Regex(@"^ep01_p(\d+)(?:p(\d+))?(?:_p(\d+)(?:p(\d+))?)?(?:_.*)?$", RegexOptions.IgnoreCase);
			foreach (AudioID id in Enum.GetValues(typeof(AudioID)))
			{
				Match match = pattern.Match(id.ToString());
				if (!match.Success)
				{
					continue;
				}
				List<int> ranges = new List<int>();
				AddRange(ranges, match.Groups[1], match.Groups[2]);
				AddRange(ranges, match.Groups[3], match.Groups[4]);
				m_themeRanges.Add(id, ranges);
			}
		}
		return m_themeRanges;
	}

	private static void AddRange(List<int> ranges, Group first, Group last)
	{
		if (first.Success)
		{
			int start = int.Parse(first.Value);
			ranges.Add(start);
			ranges.Add(last.Success ? int.Parse(last.Value) : start);
		}
	}
}
