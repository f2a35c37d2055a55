using UnityEngine;

public class StageMgr : ManagerBase<StageMgr>
{
	[SerializeField]
	private Collider ground;

	/// <summary>
	/// The height of the top of the stage ground.
	/// </summary>
	public float GetGroundTopPosY()
	{
		return ground.bounds.max.y;
	}
}
