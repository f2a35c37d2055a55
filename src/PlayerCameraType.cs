/// <summary>
/// Camera modes: the normal camera or the Oculus rig.
/// </summary>
public enum PlayerCameraType {
	Normal,
	Oculus,
}
