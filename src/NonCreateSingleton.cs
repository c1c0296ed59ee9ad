using UnityEngine;
using System.Threading;

/// <summary>
/// Never creates an instance, only finds one already in the scene. Instance is null when none is
/// loaded.
/// </summary>
public class NonCreateSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// Lock for thread-safe instanciation
	/// </summary>
	private static object _lock = new object();
	private static bool applicationIsQuitting = false;

	private static T _instance;

	// 인스턴스가 생성되었는지 확인 용.
	public static bool IsInatance
	{
		get { return NonCreateSingleton<T>.Instance != null; }  // == != 사용. 유니티 객체는 오버로드 되어있음. ( Destroy해도 인스턴스가 소멸된게 아니라 유니티 객체가 소멸된 것임 )
	}

	public static T Instance
	{
		get
		{
			// Once OnApplicationQuit has run, callers in play mode get null instead of an object
			// that is being torn down.
			if (UnityEngine.Application.isPlaying && applicationIsQuitting)	// 종료 프로세스 중이라면 리턴 null
			{
				return null;
			}

			// Unity's == reports a destroyed object as null, so a destroyed instance triggers a
			// fresh search.
			if (NonCreateSingleton<T>._instance == null)
			{
				lock (_lock)
				{
					// private 상수라 다른 쓰레드에서 널체크 된 경우가 있을 수 있으므로 다시 라니 널체크
					if (NonCreateSingleton<T>._instance == null)
					{
						// 게임 오브젝트 찾음 최초 1회만 실행 됨. 있을 경우 null이 아님 이렇게 씬을 부르고 씬에서 자동으로 생성해줌.
						NonCreateSingleton<T>._instance = (T)FindObjectOfType(typeof(T));

						// With several in the scene, the one FindObjectOfType returned is kept and
						// returned.
						if (FindObjectsOfType(typeof(T)).Length > 1)// 복사본 있을 경우 복사본 리턴. 추후 재설정, 지우려면 Destroy호출.
						{
							return NonCreateSingleton<T>._instance;
						}
					}

					// 이래도 널이라면 ( new 로 생성한 이상한 놈일 수 있음. ),
					// 일부러 생성 시도하지 않음 ( 씬에 없거나 꺼져있을 수 있는 score, stage 등 씬 넘어가서 초기화 될 수 있는 객체 찾을때 오류나서 지움. 2014.04.29 )
					if (NonCreateSingleton<T>._instance == null)
					{
						return NonCreateSingleton<T>._instance;
					}
				}
			}
			
			return NonCreateSingleton<T>._instance;
		}
	}

	protected static bool isApplicationIsQuitting
	{
		get { return NonCreateSingleton<T>.applicationIsQuitting; }
	}

	/// <summary>
	/// Overrides must call base, or the quitting flag is never set.
	/// </summary>
	protected virtual void OnApplicationQuit()
	{
		NonCreateSingleton<T>.applicationIsQuitting = true;
	}
}
