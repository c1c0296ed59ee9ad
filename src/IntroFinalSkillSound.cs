/*
 * Plays one fixed effect sound through SoundManager once, when the component starts.
 */
using UnityEngine;

public class IntroFinalSkillSound : MonoBehaviour
{
	private void Start()
	{
		SoundManager.Instance.PlayEffect("Effect/Direction/Intro/IntroFinalSkill");
	}
}
