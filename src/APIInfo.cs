// The game's reply of one server call (code 0 = success, jsonData = the reply's "data").
using LitJson;

public delegate void ReturnDelegate(APIInfo info);

public class APIInfo
{
	public int code;
	public JsonData jsonData;
}
