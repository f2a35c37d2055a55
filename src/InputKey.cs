/// <summary>
/// Input keys: the four directions, plus Drift.
/// </summary>
public enum InputKey {
	Left,
	Right,
	Up,
	Down,
	Drift,
}
