using UnityEngine;
/// <summary>
/// UITexture 이미지 레이아웃 제어 클래스
/// </summary>
public class AniNGUITextureUVManager: MonoBehaviour

{
	public Rect uvRect = new Rect(0, 0, 1, 1);//출력 이미지 레이아웃 비율 , 1은 최대크기: 이미지가 4*4사이즈의 큰콜라면 레이아웃이 0.5일때 2*2사이즈의 작은 콜라가 출력 됨
	UITexture texture; //이미지 받아옴

	void Start ()
	{
				texture = base.GetComponent<UITexture>();
	}

	void Update ()
	{
		// Reapplies uvRect every frame whenever the texture's rect differs.
		if (texture.uvRect != uvRect)
			{
				texture.uvRect = uvRect;
			}
	}
}
