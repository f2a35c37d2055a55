/*
 * Rejects every raycast point, so UI raycasts never hit this object's graphics.
 */
using UnityEngine;
using UnityEngine.Events;

public class CanvasRaycastFilter  : MonoBehaviour , ICanvasRaycastFilter
{
	public bool IsRaycastLocationValid( Vector2 sp,  Camera eventCamera )
	{
		return false;
	}
}
