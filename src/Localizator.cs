/// <summary>
/// Text lookup by key. No localization tables ship with the game, so a key stands for its own
/// text: Localize("[greatjob]") gives "greatjob", GetString("Best") gives "Best".
/// </summary>
public static class Localizator
{
	/// <summary>
	/// Localizes a "[key]" string; text without brackets is returned as it is.
	/// </summary>
	public static string Localize(string text)
	{
		if (text.Length >= 2 && text[0] == '[' && text[text.Length - 1] == ']')
			return GetString(text.Substring(1, text.Length - 2));
		return text;
	}

	public static string GetString(string key)
	{
		return key;
	}
}
