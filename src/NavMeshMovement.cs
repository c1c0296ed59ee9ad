/*
 * Gives the offset from this object to the next navmesh waypoint toward a target, or the straight
 * offset when no path is found.
 */
using UnityEngine;

public class NavMeshMovement : MonoBehaviour
{
	private NavMeshPath path;
	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
		path = new NavMeshPath();
	}

	bool findPath( Vector3 targetPosition, out Vector3 distance )
	{
		Vector3 startPosition = (Vector3)Vector2.zero;

		distance = Vector3.zero;

		if( NavMesh.CalculatePath( myTransform.position, targetPosition, 1 << NavMesh.GetNavMeshLayerFromName( "Default" ), path ) && path.corners.Length > 1 )
		{
			startPosition = path.corners[ 0 ];
			targetPosition = path.corners[ 1 ];
			// Only the first leg, from corners[0] to corners[1], is returned, not the whole path
			// length.
			distance = targetPosition - startPosition;
			return true;
		}
		return false;
	}

	public Vector3 GetTargetDistance( Vector3 targetPosition )
	{
		Vector3 distance;

		if( !findPath( targetPosition,  out distance ) )
		{
			Vector3 distancePos = myTransform.position;
			distance = targetPosition - distancePos;
		}

		return distance;
	}
}
