/// <summary>
/// Keys of the SoundEffect3DClip entries; SoundEffect3DMgr finds each clip by this type.
/// </summary>
public enum Sound3DType {
	NONE,
	HardHit,
	WoodHit,
	BarrelHit,
	FenceHit,
	PollHit,
}
