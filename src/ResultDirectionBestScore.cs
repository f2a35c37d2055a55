/*
 * When the direction starts, shows ScoreMgr's PathedDistance on the number display.
 */
using UnityEngine;

public class ResultDirectionBestScore : ResultDirectionBase 
{
	#region Inspector

	[SerializeField]
	private NumericToImageUGUI scoreText = null;

	#endregion

	public override void StartDirection()
	{
		base.StartDirection();

		float dist = SingletonMonoBehaviour<ScoreMgr>.Instance.PathedDistance;

		scoreText.SetNumber( dist, 3 );
	}
}
