using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// The game's server call: one POST form (uid, mod, act, data) to apiUrl per call, its reply handed to the delegate.
/// </summary>
public class API : MonoBehaviour
{
	public static string apiUrl;

	/// <summary>
	/// Hidden object that runs the request coroutines, so replies arrive on a later frame as in Unity.
	/// </summary>
	private static API runner;

	protected static void CallAPI(string uid, string mod, string act, string data, ReturnDelegate del)
	{
		if (runner == null)
			runner = new GameObject("API").AddComponent<API>();
		runner.StartCoroutine(Request(uid, mod, act, data, del));
	}

	/// <summary>
	/// A failed request or an unreadable reply gives code -1 and no jsonData.
	/// </summary>
	private static IEnumerator Request(string uid, string mod, string act, string data, ReturnDelegate del)
	{
		WWWForm form = new WWWForm();
		form.AddField("uid", uid);
		form.AddField("mod", mod);
		form.AddField("act", act);
		form.AddField("data", data ?? "");
		WWW www = new WWW(apiUrl, form);
		yield return www;

		APIInfo info = new APIInfo();
		info.code = -1;
		if (www.error == null)
		{
			try
			{
				JsonData reply = JsonMapper.ToObject(www.text);
				info.code = int.Parse(reply["code"].ToString());
				if (reply.ContainsKey("data"))
					info.jsonData = reply["data"];
			}
			catch (System.Exception)
			{
				info.code = -1;
			}
		}
		if (del != null)
			del(info);
	}
}
