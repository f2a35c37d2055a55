/// <summary>
/// Decide button states: unlocked, locked and buyable, locked and not buyable, decided.
/// </summary>
public enum DecideButtonState {
	Unlocked,
	LockedCanBuy,
	LockedCannnotBuy,
	Decided,
}
