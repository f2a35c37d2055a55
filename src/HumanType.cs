/// <summary>
/// Rider types; EADY, numbered 10, is the only member.
/// </summary>
public enum HumanType {
	EADY = 10,
}
