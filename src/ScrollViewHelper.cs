/*
 * After a drag ends on the UIScrollView of the same object, springs the panel back to min or max
 * with strength 5 when its local position on the scroll axis lies outside that range. The other
 * axis is sent to 0.
 */
using UnityEngine;

/// <summary>
/// 관성 스크롤 스프링형태처럼 튀는 연출
/// </summary>
public class ScrollViewHelper : MonoBehaviour
{
	public float min;
	public float max;

	void Awake()
	{
		UIScrollView scrollView = GetComponent<UIScrollView>();
		scrollView.onDragFinished += () =>
		{
			switch (scrollView.movement)
			{
				case UIScrollView.Movement.Horizontal:
					// E.g. horizontal with min -500 and x at -620, the panel springs to (-500, 0,
					// 0).
					if (transform.localPosition.x < min)
					{
						SpringPanel.Begin(gameObject, new Vector3(min, 0, 0), 5);
					}
					else if (transform.localPosition.x > max)
					{
						SpringPanel.Begin(gameObject, new Vector3(max, 0, 0), 5);
					}
					break;

				case UIScrollView.Movement.Vertical:
					if (transform.localPosition.y < min)
					{
						SpringPanel.Begin(gameObject, new Vector3(0, min, 0), 5);
					}
					else if (transform.localPosition.y > max)
					{
						SpringPanel.Begin(gameObject, new Vector3(0, max, 0), 5);
					}
					break;
			}
		};
	}
}
