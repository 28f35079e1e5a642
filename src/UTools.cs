using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's small helpers: list lookups, number lists and the device's user id.
/// </summary>
public static class UTools
{
	public static bool InArray(int value, List<int> list)
	{
		return list.Contains(value);
	}

	public static bool InArray(string value, string[] array)
	{
		return System.Array.IndexOf(array, value) >= 0;
	}

	public static int[] ConvertStringArrayToIntArray(string[] array)
	{
		return System.Array.ConvertAll(array, int.Parse);
	}

	/// <summary>
	/// The same id on every call on one device (a plain save is recognised by containing it).
	/// </summary>
	public static string GetGuid()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
