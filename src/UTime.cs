using System;

/// <summary>
/// The game's date and time helpers.
/// </summary>
public static class UTime
{
	/// <summary>
	/// Today as yyyyMMdd, e.g. 20240131.
	/// </summary>
	public static int GetToday()
	{
		DateTime now = DateTime.Now;
		return now.Year * 10000 + now.Month * 100 + now.Day;
	}

	/// <summary>
	/// Seconds since the Unix epoch.
	/// </summary>
	public static long ConvertDateTime2Long(DateTime time)
	{
		return new DateTimeOffset(time).ToUnixTimeSeconds();
	}

	/// <summary>
	/// "mm:ss" below an hour, else "h:mm:ss".
	/// </summary>
	public static string ConvertInt2ShortTime(int seconds)
	{
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		return seconds < 3600 ? t.ToString(@"mm\:ss") : (int)t.TotalHours + t.ToString(@"\:mm\:ss");
	}
}
