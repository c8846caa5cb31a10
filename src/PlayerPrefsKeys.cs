/// <summary>
/// The names under which PlayerPrefs keeps the game's values.
/// </summary>
public static class PlayerPrefsKeys
{
	public const string highScore = "highScore";
}
