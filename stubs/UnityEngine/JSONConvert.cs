// Stands in for the game's second JSON parser (JSONConvert/JSONArray/JSONObject); it hands on to LitJson.
using System.Collections.Generic;
using LitJson;

public class JSONArray : List<object> { }

public class JSONObject : Dictionary<string, object>
{
	/// <summary>The value under key (a string, number, bool, JSONObject or JSONArray), or null.</summary>
	public new object this[string key] { get { object v; TryGetValue(key, out v); return v; } }
}

public static class JSONConvert
{
	public static JSONArray DeserializeArray(string json) { return Wrap(JsonMapper.ToObject(json)) as JSONArray; }

	static object Wrap(JsonData d)
	{
		if (d == null) return null;
		if (d.IsArray)
		{
			JSONArray a = new JSONArray();
			for (int i = 0; i < d.Count; i++) a.Add(Wrap(d[i]));
			return a;
		}
		if (d.IsObject)
		{
			JSONObject o = new JSONObject();
			foreach (string k in d.Keys) o.Add(k, Wrap(d[k]));
			return o;
		}
		if (d.IsString) return (string)d;
		if (d.IsBoolean) return (bool)d;
		if (d.IsDouble) return (double)d;
		if (d.IsLong) return (long)d;
		return (int)d;
	}
}
