using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// One unlocked achievement's name on the achievement direction; after a while asks for the next.
/// </summary>
public class AchieveText : MonoBehaviour
{
	private const float ShowTime = 1.5f;

	[SerializeField]
	private Text text = null;

	public void SetText(string str)
	{
		text.text = str;
	}

	public void StartAnim(ResultDirectionAchieve direction)
	{
		StartCoroutine(coroutineAnim(direction));
	}

	private IEnumerator coroutineAnim(ResultDirectionAchieve direction)
	{
		yield return new WaitForSeconds(ShowTime);
		direction.StartNextTextAnim();
	}
}
