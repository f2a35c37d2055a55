/// <summary>
/// Background music tracks: one for the title, one for game over.
/// </summary>
public enum BGMType {
	Title,
	GameOver,
}
