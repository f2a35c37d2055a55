using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// One web request run as a coroutine on its owner: a GET, or a form POST once a field is added.
/// Gives up after TimeOutSeconds of wall-clock time.
/// </summary>
public class NKWWW
{
	private const float TimeOutSeconds = 10f;

	private string url;
	private MonoBehaviour owner;
	private WWWForm form;

	public NKWWW(string url, MonoBehaviour owner)
	{
		this.url = url;
		this.owner = owner;
	}

	public void AddField(string fieldName, string value)
	{
		if (form == null) form = new WWWForm();
		form.AddField(fieldName, value);
	}

	public void Request(Action<WWW> onSuccess, Action<string> onFail, Action onTimeout)
	{
		owner.StartCoroutine(coroutineRequest(onSuccess, onFail, onTimeout));
	}

	private IEnumerator coroutineRequest(Action<WWW> onSuccess, Action<string> onFail, Action onTimeout)
	{
		WWW www = form == null ? new WWW(url) : new WWW(url, form);
		DateTime limitTime = DateTime.Now.AddSeconds(TimeOutSeconds);
		while (!www.isDone)
		{
			if (DateTime.Now > limitTime)
			{
				onTimeout();
				yield break;
			}
			yield return null;
		}
		if (string.IsNullOrEmpty(www.error))
		{
			onSuccess(www);
		}
		else
		{
			onFail(www.error);
		}
	}
}
