/// <summary>
/// The game's monster kinds (MonsterVO.Type).
/// </summary>
public enum SlotType
{
	MONSTER = 1,
	BOSS = 2,
}
