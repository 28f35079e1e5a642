using LitJson;

public delegate void ReturnDelegate(APIInfo info);

/// <summary>
/// The game's reply of one server call (code 0 = success, jsonData = the reply's "data").
/// </summary>
public class APIInfo
{
	public int code;
	public JsonData jsonData;
}
