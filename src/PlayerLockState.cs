/// <summary>
/// Lock states: unlocked, locked and buyable, locked and not buyable.
/// </summary>
public enum PlayerLockState {
	Unlock,
	LockCanBuy,
	LockCannotBuy,
}
