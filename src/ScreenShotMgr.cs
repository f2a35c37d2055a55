using UnityEngine;
using System.Collections;
using System.IO;

public class ScreenShotMgr : ManagerBase<ScreenShotMgr>
{
	private const string FileName = "screenshot.png";

	/// <summary>
	/// Captures the screen once the frame is drawn, writes it as a PNG and shows it on the results.
	/// </summary>
	public void TakeAndSetScreenShot()
	{
		StartCoroutine(coroutineTakeScreenShot());
	}

	private IEnumerator coroutineTakeScreenShot()
	{
		yield return new WaitForEndOfFrame();
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		File.WriteAllBytes(GetDefaultTexturePath(), tex.EncodeToPNG());
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().SetScreenShot(tex);
	}

	public string GetDefaultTexturePath()
	{
		return Path.Combine(Application.persistentDataPath, FileName);
	}
}
