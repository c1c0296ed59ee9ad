/*
 * Lets a global pause event freeze or resume every animation state on this object, along with its
 * RangeAttack effects. Awake wraps each AnimationState and subscribes to EnemyManager's event, and
 * OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 애니메이션 정지 기능
/// </summary>
public class AnimatePause : MonoBehaviour
{
	private List<AnimatePauseClass> costumList;
	private RangeAttack mRangeAttack;

    private void Awake ()
    {
        Animation anim = transform.animation;

		costumList = new List<AnimatePauseClass>();

		if (anim != null)
        {
			mRangeAttack = GetComponent<RangeAttack>();

			foreach (AnimationState state in anim)
            {
				costumList.Add(new AnimatePauseClass(state));
			}
		}

		// 전역적인 애니메이션 시간 제어용
		if(EnemyManager.Instance != null)
		{
			// The subscription happens only if EnemyManager exists during Awake; otherwise this
			// object never receives global pauses.
			EnemyManager.Instance.AniPauseEvent += AniPause;
		}
	}

    private void OnDestroy()
    {
        if (EnemyManager.Instance != null)
        {
            EnemyManager.Instance.AniPauseEvent -= AniPause;
        }
        costumList.Clear();
        costumList = null;
    }

    // 애니메이션 계산을 정지함
	public void AniPause (bool isPause)
    {
		for (int i = 0; i < costumList.Count; i++)
        {
			costumList[i].Pause(isPause);
		}

		// 글로벌 애니메이션 재생제어 추가로 인해 이펙트도 정지 처리
		if(mRangeAttack != null)
		{
			mRangeAttack.Pause(isPause);
		}
	}
}
