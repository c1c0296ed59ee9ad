/*
 * Pauses an AnimationState by setting its speed to zero and resumes it with the speed saved at
 * construction; with a null state, Pause does nothing.
 */
using UnityEngine;

public class AnimatePauseClass {

	private AnimationState aniState;
	private float speed;

	public AnimatePauseClass(AnimationState aniState) {
		if (aniState == null)
			return;

		this.aniState = aniState;
		speed = aniState.speed;
	}

	public void Pause(bool isPuase) {
		if (aniState != null) {
			aniState.speed = isPuase ? 0f : speed;
		}
	}


}
