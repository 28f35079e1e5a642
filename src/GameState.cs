/*
 * Game-phase enum with explicit values 0 through 3.
 */
using UnityEngine;

public class GameState
{
	#region 当前游戏状态
	public enum State
	{
		GameInit = 0,
		GameStart = 1,
		GamePause = 2,
		GameOver = 3,
	}
	#endregion
}
