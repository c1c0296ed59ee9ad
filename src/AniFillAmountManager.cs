using UnityEngine;
/// <summary>
/// Ani fill amount manager. 이미지 필업 게이지 제어 클래스
/// </summary>
public class AniFillAmountManager : MonoBehaviour 
{
	public float FillAmountCount;   //필량비율넣는곳.
	UISprite Image;                 //이미지 받아옴

	void Start()
	{
	  Image = this.gameObject.GetComponent<UISprite>();
	}

	/// <summary>
	/// Forces the sprite fill to FillAmountCount every frame, so other writers are overridden. The
	/// value should be in 0..1.
	/// </summary>
	void Update()
	{
        if (Image.fillAmount != FillAmountCount) //필량비율이 다르면 리셋
		{
			Image.fillAmount = FillAmountCount;
		}
	
	}
}
