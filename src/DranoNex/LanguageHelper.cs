/*
 * Holds the active language name in a static field read from stored preferences, with a fallback
 * from the system language. SetLanguage only stores, so ReloadLanguage must run before
 * CurrentLanguage changes.
 */
using UnityEngine;

namespace DranoNex
{
	public static class LanguageHelper
	{
		public static string CurrentLanguage;
		
		public static void ReloadLanguage()
		{
			CurrentLanguage = BetterPlayerPrefs.Prefs.Get<string>("Language", GetDefaultLanguage(), true);
		}
		
		public static void SetLanguage (string lng)
		{
			BetterPlayerPrefs.Prefs.Set<string>("Language", lng, true);
		}
		
		/// <summary>
		/// Maps French, Arabic, German and Spanish to their names; any other system language gives
		/// english.
		/// </summary>
		private static string GetDefaultLanguage()
		{
			if (Application.systemLanguage == SystemLanguage.French)
				return "french";
			if (Application.systemLanguage == SystemLanguage.Arabic)
				return "arabic";
			if (Application.systemLanguage == SystemLanguage.German)
				return "german";
			if (Application.systemLanguage == SystemLanguage.Spanish)
				return "spanish";
			return "english";
		}
	}
}
