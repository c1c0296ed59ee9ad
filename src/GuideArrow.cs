/*
 * Keeps a one-character Result whose changes are timed in real seconds. 'N' is accepted at once,
 * but any other new value is taken only if changeTime seconds have passed since the last recorded
 * set.
 */
using UnityEngine;

public class GuideArrow : MonoBehaviour
{	
	public bool ArrowReverse = false;
	
	Transform myTransform;
	
	GuideArrowCollision sc;
	GuideArrowCollision bc;
	
	char Result
	{
		get
		{
			return result;
		}
		set
		{		
			if ( result != value )
			{
				if ( value == 'N' || Time.realtimeSinceStartup - prevTime >= changeTime )
				{
					prevTime = Time.realtimeSinceStartup;
					result = value;
				}
			}
			else
			{
				// Setting the same value again restarts the timer, so a later change must wait
				// changeTime from this moment.
				prevTime = Time.realtimeSinceStartup;
			}
		}
	}

    void Awake()
    {
        Constants.Log("컴포넌트 셋팅이 필요합니다.: " + NGUITools.GetHierarchy(gameObject));
    }
	
	[SerializeField]
	float prevTime = 0.0f;
	[SerializeField]
	char result = 'N';
	
	[SerializeField]
	float changeTime = 1f;
	
	void Update ()
	{
	}
	
	void OnDestroy()
	{
	}
}
