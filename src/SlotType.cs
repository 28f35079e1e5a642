// The game's monster kinds (MonsterVO.Type).
public enum SlotType
{
	MONSTER = 1,
	BOSS = 2,
}
