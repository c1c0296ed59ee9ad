using UnityEngine;
/// <summary>
/// Ani cor manager. 이미지,어펜드레이블 컬러를 고정시키는 클래스. 게임 오프젝트를 clone해서 가지고 있다가 붙임
/// </summary>
public class AniCorManager : MonoBehaviour
{
	bool AniCorOn;      //클론파일 발동중인가?
	public Color NowCor;  //지금 컬러는 무엇인가?

	UISprite MyImage;   
	UILabel Mylabel;

  
	/// <summary>
	/// A UISprite takes precedence for the stored colour. A UILabel on the same object is still
	/// kept at that colour.
	/// </summary>
	void Start()
	{
		if (this.gameObject.GetComponent<UISprite>() != null)//이미지 인식
			{
				MyImage = this.gameObject.GetComponent<UISprite>();
			
			if(this.gameObject.GetComponent<UILabel>() != null)//이미지,어팬드레이블인식(둘 다 있을 수 있다.)
				{
				Mylabel = this.gameObject.GetComponent<UILabel>();
				}

			AniCorOn = true;
			}
		else if(this.gameObject.GetComponent<UILabel>() != null)//어펜드레이블인식
			{
			Mylabel = this.gameObject.GetComponent<UILabel>();
			AniCorOn = true;
			}
	   

		 if (MyImage != null) //이미지 존재면 이미지컬러 받아옴
		    {
			NowCor = MyImage.color;
			}
		else if (Mylabel != null) //어팬드레이블 존재면 어팬드레이블 컬러받아옴
			{
			NowCor = Mylabel.color;
			}
	}

	void Update()
	{
		if (AniCorOn == false) return;  //클론파일 발동전이면 넘김
		CorReset();//아니면 반복실행
	}

	/// <summary>
	/// Overwrites any colour change every frame, which keeps animated or external tints from
	/// sticking.
	/// </summary>
	private void CorReset()//초기 컬러와 현재 컬러검사해서 다르면 리셋
	{
		if (MyImage != null && MyImage.color != NowCor)//이미지
		{
			MyImage.color = NowCor;
		}
		if (Mylabel != null && Mylabel.color != NowCor)//어팬드레이블
		{
			Mylabel.color = NowCor;
		}

	}
}
