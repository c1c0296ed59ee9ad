using UnityEngine;

/// <summary>
/// 애니메이션을 특정 시간부터 반복 재생하는 클래스
/// </summary>
public class AniPlayDelay : MonoBehaviour
{
	/// 애니메이션 딜레이
	public float Delay;
	
	private void Start()
	{
		animation.wrapMode = WrapMode.Loop;
		animation.Stop();
		// The loop restarts at the Delay offset, in seconds, which de-syncs copies of the same
		// clip.
		animation[animation.clip.name].time = Delay;
		animation.Play();
	}
}
