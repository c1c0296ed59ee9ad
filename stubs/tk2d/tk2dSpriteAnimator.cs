// Replacement for the 2D toolkit's sprite animator: only the members the game calls. The stand-in
// has no frames, so a clip is done as soon as it starts.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>Plays the named clip from its first frame.</summary>
	public void Play(string name)
	{
	}
}
