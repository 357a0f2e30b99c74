using UnityEngine;

/// <summary>
/// Switches the labels' font for Chinese. The labels use the reference font, which forwards to
/// its replacement: the Chinese font for Chinese, the default font otherwise.
/// </summary>
public class FontInitializer : MonoBehaviour
{
	[SerializeField]
	private UIFontNGUI2 m_referenceFont;

	[SerializeField]
	private UIFontNGUI2 m_defaultFont;

	[SerializeField]
	private UIFontNGUI2 m_chineseFont;

	public void ReplaceFontsIfNeeded(string language)
	{
		if (m_referenceFont == null)
		{
			return;
		}
		UIFontNGUI2 font = language == Languages.Chinese.ToString() ? m_chineseFont : m_defaultFont;
		if (m_referenceFont.replacement != font)
		{
			m_referenceFont.replacement = font;
		}
	}
}
