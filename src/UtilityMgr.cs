/*
 * Opens one of two inspector-set URLs through Application.OpenURL; each Navigate method opens its
 * own URL.
 */
using UnityEngine;

public class UtilityMgr : ManagerBase<UtilityMgr>
{
	[SerializeField]
	private string reviewURL;

	[SerializeField]
	private string everyplayURL;

	public void NavigateReviewPage()
	{
		Application.OpenURL(reviewURL);
	}

	public void NavigateEveryplayPage()
	{
		Application.OpenURL(everyplayURL);
	}
}
