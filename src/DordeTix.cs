using System;
using System.Text;
using UnityEngine;

public class DordeTix: MonoBehaviour
{
	public static string baseUrl = string.Empty;
	
	
	public static void Create(string key)
	{
		Create(key,1);
	}
	
	/// <summary>
	/// Create the specified key and count.
	/// 联网获取统计数据
	/// </summary>
	/// <param name='key'>
	/// Key.
	/// </param>
	/// <param name='count'>
	/// Count.
	/// </param>
	public static void Create(string key,int count)
	{
		string platformName = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			platformName = "android";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			platformName = "ios";
		} else {
			platformName = "other";
		}
		
		// Every event is prefixed with the game and platform, e.g. key "boss-kill-[7]" on Android
		// becomes "coinblast-android-boss-kill-[7]".
		key = "coinblast-" + platformName + "-" + key;
		// Fire-and-forget request: the WWW object is never kept or awaited, so a failed send is
		// not noticed.
		GetInfo(CreateForm(count.ToString(), "1", key, count.ToString()));
	}
	
	/// <summary>
	/// Get the specified key.
	/// 仅返回请求地址
	/// </summary>
	/// <returns>
	/// The get.
	/// </returns>
	/// <param name='key'>
	/// Key.
	/// </param>
	public static string Get(string key)
	{
		string platformName = string.Empty;
		if (Application.platform == RuntimePlatform.Android) {
			platformName = "android";
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			platformName = "ios";
		} else {
			platformName = "other";
		}
		
		key = "coinblast-" + platformName + "-" + key;
		// Builds the same query as Create with value and count fixed at 1, but sends nothing. Only
		// the URL is returned.
		return baseUrl + CreateForm(1.ToString(),  "1", key, "1");
	}
	
	/// <summary>
	/// Gets the info.
	/// 服务器处理数据
	/// </summary>
	/// <param name='param'>
	/// Parameter.
	/// </param>
	private static void GetInfo(string param)
	{
		new WWW(baseUrl + param);
	}
	
	/// <summary>
	/// Creates the form.
	/// build URL
	/// </summary>
	/// <returns>
	/// The form.
	/// </returns>
	/// <param name='value'>
	/// Value.
	/// </param>
	/// <param name='type'>
	/// Type.
	/// </param>
	/// <param name='eventName'>
	/// Event name.
	/// </param>
	/// <param name='count'>
	/// Count.
	/// </param>
	private static string CreateForm(string value, string type, string eventName, string count)
	{
		// Values are appended without URL escaping, so a key containing '&', '=' or spaces changes
		// the query the server sees.
		StringBuilder tmp = new StringBuilder();
		tmp.Append("?");
		tmp.Append("value=" + value);
		tmp.Append("&countType=" + type);
		tmp.Append("&event=" + eventName);
		tmp.Append("&count=" + count);
		return tmp.ToString();
	}
}
