// Plain stand-in for Unity's NavMesh: there is no baked mesh here, so a path is the straight line
// between its ends.
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
		public void ClearCorners() { corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;

		/// <summary>The straight path from source to target; false (and an invalid path) when no area is allowed.</summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			if (passableMask == 0) { path.ClearCorners(); return false; }
			path.corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		/// <summary>The layer index of a navmesh layer name: Unity's built-in ones.</summary>
		public static int GetNavMeshLayerFromName(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "Not Walkable": return 1;
				case "Jump": return 2;
				default: return -1;
			}
		}
	}
}
