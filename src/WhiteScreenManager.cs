/*
 * Plays a full-screen fade that instantiates an overlay from a resource, fades it to opaque, holds
 * it, fades it out and then destroys it. Each StartAnimation overload spawns a fresh instance and
 * runs FadeInOut on it. StartAnimation2 runs FadeInOut2 instead, whose hold also waits for a
 * caller-supplied condition. Callbacks fire at full opacity and after the fade-out. The static
 * OnFadeInEnd and OnFadeOutEnd are one-shot hooks that are cleared after they are invoked.
 */
using UnityEngine;
using Script;

public class WhiteScreenManager : MonoBehaviour
{
	/// <summary>
	/// Timings in seconds used by the overloads without timing arguments; the other overloads
	/// default to 0.5, 1 and 0.5 instead.
	/// </summary>
	public const float WhiteScreenStartTime = 0.3f;
	public const float WhiteScreenIdleTime = 1f;
	public const float WhiteScreenEndTime = 0.3f;

	private UIPanel whitePanel;
	private UISprite whiteSprite;

	/// <summary>
	/// Static hooks shared by all instances; the first fade to reach that point invokes and clears
	/// them, so later fades do not call them again.
	/// </summary>
	public static System.Action<bool> OnFadeInEnd;
	public static System.Action OnFadeOutEnd;
	
	/// <summary>
	/// Finds the child panel named "White Screen" and its "WhiteBoxSprite" child, both of which the
	/// fade coroutines need. It also sets the label of a scene object named "Loading".
	/// </summary>
	void Awake()
    {
        foreach (UIPanel mPaenl in GetComponentsInChildren<UIPanel>())
        {
            if (mPaenl.name == "White Screen")
            {
                whiteSprite = mPaenl.transform.FindChild("WhiteBoxSprite").GetComponent<UISprite>();

                whitePanel = mPaenl;
            }
        }
        GameObject.Find("Loading").transform.FindChild("Label").GetComponent<UILabel>().text = "Loading...";
    }

	public static void StartAnimation(bool isBlack, bool show, float startTime = 0.5f, float idleTime = 1f, float endTime = 0.5f, System.Action<bool> onFadeInEnd = null, System.Action onFadeOutEnd = null)
	{
		WhiteScreenManager temp = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Etc/White Screen UI").GetComponent<WhiteScreenManager>();
		temp.StartCoroutine(temp.FadeInOut(isBlack, show, startTime, idleTime, endTime, onFadeInEnd, onFadeOutEnd));
	}

	public static void StartAnimation(bool isBlack, bool show, System.Action<bool> onFadeInEnd = null, System.Action onFadeOutEnd = null)
	{
		WhiteScreenManager temp = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Etc/White Screen UI").GetComponent<WhiteScreenManager>();
		temp.StartCoroutine(temp.FadeInOut(isBlack, show, WhiteScreenStartTime, WhiteScreenIdleTime, WhiteScreenEndTime, onFadeInEnd, onFadeOutEnd));
	}

    public static void StartAnimation2(bool isBlack, bool show, System.Func<bool> idleDel, float startTime = 0.5f, float idleTime = 1f, float endTime = 0.5f, System.Action<bool> onFadeInEnd = null, System.Action onFadeOutEnd = null)
    {
        WhiteScreenManager temp = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Etc/White Screen UI").GetComponent<WhiteScreenManager>();
        temp.StartCoroutine(temp.FadeInOut2(isBlack, show, idleDel, startTime, idleTime, endTime, onFadeInEnd, onFadeOutEnd));
    }

    public static void StartAnimation2(bool isBlack, bool show, System.Func<bool> idleDel, System.Action<bool> onFadeInEnd = null, System.Action onFadeOutEnd = null)
    {
        WhiteScreenManager temp = Singleton<BundlePatchManager>.Instance.ResourcesLoadAndInstantiate<GameObject>("Public/UI/Etc/White Screen UI").GetComponent<WhiteScreenManager>();
        temp.StartCoroutine(temp.FadeInOut2(isBlack, show, idleDel, WhiteScreenStartTime, WhiteScreenIdleTime, WhiteScreenEndTime, onFadeInEnd, onFadeOutEnd));
    }

    private System.Collections.IEnumerator FadeInOut(bool isBlack, bool show, float startTime, float idleTime, float endTime, System.Action<bool> onFadeInEnd, System.Action onFadeOutEnd)
	{
		if (isBlack)
		{
			whiteSprite.color = Color.black;
        }
        else
        {
            whiteSprite.color = Color.white;
        }

		whitePanel.alpha = 0;
		// deltaTime accumulates frame time and resets on each phase change: phase 0 fades in,
		// phase 1 holds and phase 2 fades out.
		float deltaTime = 0;
		int phase = 0;
		bool loop = true;

		while (loop)
		{
			deltaTime += Time.deltaTime;

			switch (phase)
			{
				case 0:
					// For example, with startTime 0.3, alpha is 0.5 after 0.15 s of frames; once
					// 0.3 s is reached, alpha snaps to 1 and the hold begins.
					if (deltaTime >= startTime)
					{
						phase = 1;
						deltaTime = 0;

						whitePanel.alpha = 1;

                        if (onFadeInEnd != null)
                            onFadeInEnd(show);

                        if (OnFadeInEnd != null)
                        {
                            OnFadeInEnd(show);
                            OnFadeInEnd = null;
                        }
					}
					else
						whitePanel.alpha = deltaTime / startTime;
					break;

				case 1:
					if (deltaTime >= idleTime)
					{
						phase = 2;
						deltaTime = 0;

					}
					break;

				case 2:
					// Alpha is still set on the frame that ends the loop, and the coroutine
					// finishes after that frame's yield.
					if (deltaTime >= endTime)
						loop = false;

					whitePanel.alpha = 1f - deltaTime / endTime;
					break;
			}

			yield return null;
		}

        if (onFadeOutEnd != null)
            onFadeOutEnd();

        if (OnFadeOutEnd != null)
        {
            OnFadeOutEnd();
            OnFadeOutEnd = null;
        }
                
		// The overlay removes itself only after both fade-out callbacks have run.
		Destroy(gameObject);
    }


    private System.Collections.IEnumerator FadeInOut2(bool isBlack, bool show, System.Func<bool> idleDel, float startTime, float idleTime, float endTime, System.Action<bool> onFadeInEnd, System.Action onFadeOutEnd)
    {
        if (isBlack)
        {
            whiteSprite.color = Color.black;
        }
        else
        {
            whiteSprite.color = Color.white;
        }

        whitePanel.alpha = 0;
        float deltaTime = 0;
        int phase = 0;
        bool loop = true;

        while (loop)
        {
            deltaTime += Time.deltaTime;

            switch (phase)
            {
                case 0:
                    if (deltaTime >= startTime)
                    {
                        phase = 1;
                        deltaTime = 0;

                        whitePanel.alpha = 1;

                        if (onFadeInEnd != null)
                            onFadeInEnd(show);

                        if (OnFadeInEnd != null)
                        {
                            OnFadeInEnd(show);
                            OnFadeInEnd = null;
                        }
                    }
                    else
                        whitePanel.alpha = deltaTime / startTime;
                    break;

                case 1:
                    // The hold timer runs only while idleDel is null or returns true, and every
                    // false frame resets it. For example, with idleTime 1, if the condition turns
                    // true 2 s into the hold, the fade-out starts about 1 s later.
                    if(idleDel == null || idleDel())
                    { 
                        if (deltaTime >= idleTime)
                        {
                            phase = 2;
                            deltaTime = 0;
                        }
                    }
                    else
                    {
                        deltaTime = 0;
                    }
                    break;

                case 2:
                    if (deltaTime >= endTime)
                        loop = false;

                    whitePanel.alpha = 1f - deltaTime / endTime;
                    break;
            }

            yield return null;
        }

        if (onFadeOutEnd != null)
            onFadeOutEnd();

        if (OnFadeOutEnd != null)
        {
            OnFadeOutEnd();
            OnFadeOutEnd = null;
        }

        Destroy(gameObject);
    }
}
