using UnityEngine;

/// <summary>
/// Localised text lookup. No string tables ship with the game here, so a key is its own text;
/// the chosen language is kept (English by default).
/// </summary>
public static class SGLocalisation
{
	private static SystemLanguage s_language = SystemLanguage.English;

	public static string GetLocalisedString(string key)
	{
		return key;
	}

	public static SystemLanguage GetLanguage()
	{
		return s_language;
	}

	public static void SetLanguage(SystemLanguage language)
	{
		s_language = language;
	}
}
