// Stands in for the Steamworks.NET SteamManager script: the in-memory Steam stand-in is always up.
public static class SteamManager {
	public static bool Initialized {
		get { return true; }
	}
}
