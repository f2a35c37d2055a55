/*
 * Fills a localized share template with the score and a fixed second argument. It passes the text
 * and an optional image path to SocialConnector.Share, with an empty url.
 */
using UnityEngine;

public class SNSMgr : ManagerBase<SNSMgr>
{
	/// <summary>
	/// パスを指定してスマホのツイッターを開き、ツイートさせる
	/// </summary>
	public void ShareSNS(string Score, string imagePath = null)
	{
		//シェアしたい文字列を指定
		string text = SingletonMonoBehaviour<LocalizeMgr>.Instance.GetWord(SOLLATRALocalize.LocalizeKey.SHARE_TEXT);
		string sendText = string.Format(text, Score, "http://google.com/");

		share(sendText, string.Empty, imagePath);
	}

	void share(string text, string url, string imagePath = null)
	{
		SocialConnector.Share(text, url, imagePath);
	}


}
