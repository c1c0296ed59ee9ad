/*
 * Disables the wall collider and plays its disappear animation, skipping unassigned references.
 */
using UnityEngine;

public class ResultBlock : MonoBehaviour
{
	public Animation aniWall;
	public Collider ColWall;

	public void Disappear()
	{
		if(ColWall != null)
			ColWall.enabled = false;
		if(aniWall != null)
			aniWall.Play("EF_BlockRoot Disappear");
	}
    
}
