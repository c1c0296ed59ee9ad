/*
 * On HitObstacle, plays one fixed sound only if the object's name, read once in Awake, matches
 * exactly.
 */
using UnityEngine;

public class ObstacleSound : MonoBehaviour
{
	private string obstacleName;

	private void Awake()
	{
		obstacleName = base.gameObject.name;
	}

	public void HitObstacle()
	{
		if (obstacleName == "Ch05_Obs_BlockedHouse")
		{
			SoundManager.Instance.PlayEffect("Chapter/Ch_05/Obstacle/Ch05_Obs_BlockedHouse");
		}
	}
}
