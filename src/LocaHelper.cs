using System.Collections.Generic;

namespace ChBgLib.Text
{
	/// <summary>
	/// The localized strings of the current language (loaded by LocaInitializer).
	/// </summary>
	public static class LocaHelper
	{
		private static Dictionary<string, string> m_strings = new Dictionary<string, string>();

		/// <summary>
		/// The string of a key, or the fallback when the language has none
		/// </summary>
		public static string Tr(string key, string fallback)
		{
			string value;
			if (key != null && m_strings.TryGetValue(key, out value))
			{
				return value;
			}
			return fallback;
		}

		public static void SetStrings(Dictionary<string, string> strings)
		{
			m_strings = strings ?? new Dictionary<string, string>();
		}
	}
}
