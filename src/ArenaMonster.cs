/// <summary>
/// The game's monster ids with their own effects (MonsterVO.Id in the monster table).
/// </summary>
public enum ArenaMonster
{
	PINK_FLOWER = 9,
	YELLOW_FLOWER = 10,
}
