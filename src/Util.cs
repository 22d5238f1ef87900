using System.Globalization;

public static class Util
{
	// Thousands grouped with commas whatever the culture: 12345 gives "12,345".
	public static string FormatScore(int score)
	{
		return score.ToString("N0", CultureInfo.InvariantCulture);
	}
}
