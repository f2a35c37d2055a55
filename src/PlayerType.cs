/// <summary>
/// Player types; GOBLIN, numbered 10, is the only member.
/// </summary>
public enum PlayerType {
	GOBLIN = 10,
}
