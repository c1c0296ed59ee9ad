using UnityEngine;

/// <summary>
/// GUITexture가 화면 밖으로 찌부러지는 것 방지
/// </summary>
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode()]
public class ViewPortRectRatio : MonoBehaviour 
{
	public float x;

	public Vector2 DefaultResolution = new Vector2(960f, 640f);	// 1.5 / 1
	float ratio = 0f;

	void Update()
	{
		// Example: on a 1920-wide screen the ratio is 0.5, so the x offset is halved.
		ratio = DefaultResolution.x / Screen.width;
		camera.rect = new Rect(x * ratio, 0, 1, 1);
	}
}
