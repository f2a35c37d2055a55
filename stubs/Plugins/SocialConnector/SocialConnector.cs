// Stands in for the SocialConnector plug-in: prints what would be shared.
using UnityEngine;

public static class SocialConnector {
	public static void Share(string text, string url = null, string textureUrl = null) {
		Debug.Log("SocialConnector.Share: " + text + " | url: " + url + " | image: " + textureUrl);
	}
}
