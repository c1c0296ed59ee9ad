// Plain stand-in for Unity's NavMesh: there is no baked mesh here, so a path is the straight line
// between its ends.
namespace UnityEngine
{
	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public void ClearCorners() { corners = new Vector3[0]; }
	}

	public static class NavMesh
	{
		/// <summary>The straight path from source to target; false (and an invalid path) when no area is allowed.</summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			if (passableMask == 0) { path.ClearCorners(); return false; }
			path.corners = new[] { sourcePosition, targetPosition };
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
