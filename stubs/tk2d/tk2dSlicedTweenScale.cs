// Replacement for the sliced-sprite size tween used with the 2D toolkit: Begin tweens a
// tk2dSlicedSprite's dimensions to a target size over a duration on the stand-in's clock.
using UnityEngine;

public class tk2dSlicedTweenScale : MonoBehaviour
{
	public Vector2 from;
	public Vector2 to;
	public float duration = 1f;

	tk2dSlicedSprite sprite;
	float elapsed;

	/// <summary>Starts (or restarts) the tween on the object, from its current size to the given one.</summary>
	public static tk2dSlicedTweenScale Begin(GameObject go, float duration, Vector2 dimensions)
	{
		tk2dSlicedTweenScale tween = go.GetComponent<tk2dSlicedTweenScale>();
		if (tween == null) tween = go.AddComponent<tk2dSlicedTweenScale>();
		tween.sprite = go.GetComponent<tk2dSlicedSprite>();
		tween.from = tween.sprite != null ? tween.sprite.dimensions : dimensions;
		tween.to = dimensions;
		tween.duration = duration;
		tween.elapsed = 0f;
		if (duration <= 0f)
		{
			tween.Sample(1f);
			tween.enabled = false;
		}
		else
		{
			tween.enabled = true;
		}
		return tween;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Sample(t);
		if (t >= 1f) enabled = false;
	}

	void Sample(float t)
	{
		if (sprite != null) sprite.dimensions = Vector2.Lerp(from, to, t);
	}
}
