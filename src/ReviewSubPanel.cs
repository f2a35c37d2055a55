/*
 * Each of the three buttons passes its review choice to ResultPanel: reviewed, ask later, or never
 * ask.
 */
using UnityEngine;

public class ReviewSubPanel : SubPanelBase 
{

	public void OnPressDoReview()
	{
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressReviewButton( SaveMgr.ReviewState.Reviewed );
	}

	public void OnPressAskMeLator()
	{
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressReviewButton( SaveMgr.ReviewState.AskLater );
	}

	public void OnPressNeverAsk()
	{
		SingletonMonoBehaviour<GUIManagerEx>.Instance.GetPanel<ResultPanel>().OnPressReviewButton( SaveMgr.ReviewState.NeverAsk );
	}
}
