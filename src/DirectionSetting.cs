using UnityEngine;

/// <summary>
/// Sits in a scene that plays a scripted direction (a staged scene played by an animation). While
/// the direction plays, effect sounds stay quiet and network pop-ups wait.
/// </summary>
public class DirectionSetting : MonoBehaviour
{
	private static DirectionSetting instance = null;

	public static DirectionSetting Instance
	{
		get
		{
			if (null == instance)
				instance = FindObjectOfType(typeof(DirectionSetting)) as DirectionSetting;
			return instance;
		}
	}

	/// <summary>
	/// The animation that plays the direction; the one on this object when none is set.
	/// </summary>
	[SerializeField]
	private Animation direction = null;

	/// <summary>
	/// True once the direction's animation has stopped playing, or when there is none to play.
	/// </summary>
	public bool IsEndDirection
	{
		get { return direction == null || !direction.isPlaying; }
	}

	void Awake()
	{
		if (direction == null)
			direction = GetComponent<Animation>();
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
