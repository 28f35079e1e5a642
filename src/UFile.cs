using UnityEngine;
using System.IO;

/// <summary>
/// The game's file access: downloaded config tables, the user save and an error log, all under Application.persistentDataPath.
/// </summary>
public static class UFile
{
	/// <summary>
	/// The table Version downloaded to &lt;persistent&gt;/&lt;folder&gt;/&lt;fileName&gt;.json, or null when there is none.
	/// </summary>
	public static string ReadConfigFile(string fileName, string folder)
	{
		return Read(Path.Combine(Application.persistentDataPath, folder, fileName + ".json"));
	}

	public static string ReadJsonFile(string fileName)
	{
		return Read(Path.Combine(Application.persistentDataPath, fileName + ".json"));
	}

	public static void SaveJsonFile(string fileName, string json)
	{
		File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName + ".json"), json);
	}

	public static void Log(string message)
	{
		Debug.LogError(message);
		File.AppendAllText(Path.Combine(Application.persistentDataPath, "error.log"), System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + "\n");
	}

	private static string Read(string path)
	{
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}
}
