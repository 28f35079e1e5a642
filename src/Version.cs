using UnityEngine;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using LitJson;

/// <summary>
/// The game's config update: fetch each table's MD5 from postUrl, download the changed tables from fileUrl into the persistent Config folder.
/// </summary>
public class Version : MonoBehaviour
{
	public static string postUrl;
	public static string fileUrl;

	public void VersionCheck(ReturnDelegate del)
	{
		StartCoroutine(Check(del));
	}

	/// <summary>
	/// A table whose local copy is missing or has another MD5 is downloaded; del gets code 0 only when the
	/// check and every download succeeded.
	/// </summary>
	private IEnumerator Check(ReturnDelegate del)
	{
		APIInfo info = new APIInfo();
		WWW www = new WWW(postUrl);
		yield return www;

		JsonData tables = null;
		if (www.error == null)
		{
			try
			{
				JsonData reply = JsonMapper.ToObject(www.text);
				if (int.Parse(reply["code"].ToString()) == 0 && reply["data"].IsObject)
					tables = reply["data"];
			}
			catch (System.Exception)
			{
			}
		}
		if (tables == null)
		{
			info.code = -1;
			del(info);
			yield break;
		}

		string folder = Path.Combine(Application.persistentDataPath, Config.FILE_PATH_CONFIG);
		Directory.CreateDirectory(folder);
		foreach (string table in tables.Keys)
		{
			string file = Path.Combine(folder, table + ".json");
			if (File.Exists(file) && System.Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file))) == tables[table].ToString())
				continue;
			WWW download = new WWW(fileUrl.TrimEnd('/') + "/" + table);
			yield return download;
			if (download.error == null)
				File.WriteAllBytes(file, download.bytes);
			else
				info.code = -1;
		}
		del(info);
	}
}
