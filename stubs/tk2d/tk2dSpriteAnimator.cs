// Replacement for the 2D toolkit's sprite animator: only the members the game calls. Play
// remembers the clip; the stand-in has no frames, so a clip is done as soon as it starts.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	string currentClipName;

	/// <summary>The name of the clip last played.</summary>
	internal string CurrentClipName { get { return currentClipName; } }

	/// <summary>Plays the named clip from its first frame.</summary>
	public void Play(string name)
	{
		currentClipName = name;
	}
}
