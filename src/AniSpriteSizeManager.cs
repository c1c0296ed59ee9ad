/*
 * Keeps the required UISprite's width and height equal to the rounded public Size, which starts
 * from the sprite's own size and is reapplied every frame, also in edit mode.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
[ExecuteInEditMode]
public class AniSpriteSizeManager : MonoBehaviour {

	private UISprite sprite;
	public Vector2 Size = Vector2.zero;

	void Awake() {
		sprite = GetComponent<UISprite>();
		Size.x = sprite.width;
		Size.y = sprite.height;
	}
	
	void Update() {
		sizeReset();
	}

	private void sizeReset() {
		sprite.width = CustomUtils.RoundToInt(Size.x);
		sprite.height = CustomUtils.RoundToInt(Size.y);
	}
}
