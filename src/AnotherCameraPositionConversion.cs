/*
 * Moves this object once, at start, to where Target appears on TargetCam's screen, seen through
 * MyCam at this object's own depth, then adds Offset.
 */
using UnityEngine;

public class AnotherCameraPositionConversion : MonoBehaviour
{
	#region member Variable	
	
	/// <summary>
	/// The target.
	/// </summary>
	public Transform  Target = null;
	
	public Camera TargetCam = null;
	
	public Camera MyCam = null;
	
	/// <summary>
	/// Offset Position.
	/// </summary>
	public Vector3 Offset = Vector3.zero;
	
	#endregion
	// Use this for initialization
	void Start ()
	{
		if(Target != null)
		{
			Vector3 screenPos = TargetCam.WorldToScreenPoint(Target.position);
			Vector3 myScreenPos = MyCam.WorldToScreenPoint(transform.position);
			// Keeps the target's screen x and y but takes z from MyCam, so the distance from MyCam
			// stays the same.
			screenPos = new Vector3(screenPos.x,screenPos.y,myScreenPos.z);
			
			Vector3 worldPos = MyCam.ScreenToWorldPoint(screenPos);
			
			transform.position = worldPos + Offset;
		}
	}
}
