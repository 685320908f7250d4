/// <summary>
/// Classic is the timed mode and has the value 0, so a first start (no stored "gameMode") reads as
/// Classic. Invalid marks a mode not read yet.
/// </summary>
public enum GameMode
{
	Invalid = -1,
	Classic,
	BattleRoyale
}
