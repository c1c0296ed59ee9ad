using UnityEngine;

/// <summary>
/// Mono behaviour singleton.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	// T instance
	// Instance used for accessing it
	private static T _instance;
	private static object _lock = new object();
	private static bool applicationIsQuitting = false;
	public static T Instance
	{
		get
		{	
			//MonoBehaviour가 파괴된 이후 배드 액세스가 발생하지 않도록 예외 처리 추가
			if(Application.isPlaying && applicationIsQuitting)
			   return null;

			if (_instance == null)
			{
				lock (_lock)
				{
					if (_instance == null)
					{
						_instance = (T)FindObjectOfType(typeof(T));
						
						// When several instances exist, the first found is returned and no new
						// object is created.
						if(FindObjectsOfType(typeof(T)).Length > 1)
							return _instance;
						
						if (_instance == null)
						{
							GameObject singleton = new GameObject();
							_instance = singleton.AddComponent<T>();
							singleton.name = typeof(T).ToString();
							// A singleton created here survives scene loads.
							DontDestroyOnLoad(singleton);
						}
					}
				}
			}

			return _instance;
		}
	}
	public static bool ApplicationIsQuitting
	{
		get
		{
			return applicationIsQuitting;
		}
	}

    public void OnApplicationQuit()
	{
		applicationIsQuitting = true;
	}

}
