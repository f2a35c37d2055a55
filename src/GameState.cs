/// <summary>
/// Game flow states; ScoreMgr counts distance only while the state is InGame.
/// </summary>
public enum GameState {
	None,
	Title,
	InGame,
	Result,
	Retry,
}
