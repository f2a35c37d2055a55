/// <summary>
/// Names are the achievement table's type column and the save keys of the counts.
/// </summary>
public enum AchieveType {
	DRIFT_CNT,
	JUMP_CNT,
	JUMP_DISTANCE,
	JUMP_DOUBLE,
	JUMP_BACK,
	WOODBOX_PUNCH_CNT,
	PUNCHED_BARREL_DISTANCE,
	PUNCHED_GUSTANK_DISTANCE,
	FIND_QUERY,
	RUN_DISTANCE,
	TOTAL_DISTANCE,
	POLE_KNOCK_DOWN,
	POLE_HANG,
	HYDRANT_BURST,
	TRUCK_HIT,
	TRUCK_RIDE,
}
