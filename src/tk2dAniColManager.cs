/*
 * Locks a tk2dSprite's colour to NowCor, which Start captures from the sprite. Any change made
 * elsewhere is written back every frame. Without a sprite, Update does nothing.
 */
using UnityEngine;

public class tk2dAniColManager : MonoBehaviour {
	
	bool AniCorOn;
	public Color NowCor;
	private tk2dSprite MyImage = null;

	void Start () {
		if(this.gameObject.GetComponent<tk2dSprite>() != null)
		{
			MyImage = this.gameObject.GetComponent<tk2dSprite>();
			AniCorOn = true;
		}

		if(MyImage != null)
			NowCor = MyImage.color;
	}
	
	void Update () {
		
		if(AniCorOn == false)
			return;
		
		CorReset();
	}
	
	void CorReset()
	{
		if(MyImage != null)
		{
			if(MyImage.color != NowCor)
			{
				MyImage.color = NowCor;
			}
		}
	}
}
