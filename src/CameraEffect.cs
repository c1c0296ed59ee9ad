/*
 * Runs camera and time effects through static calls that all go to one CameraEffect component,
 * found lazily on the object named "Main Camera" and cached in static fields. Shake, zoom and
 * slow-motion each run as a coroutine that changes the PlayerFollowCamera's TargetOffset or
 * Distance, or Time.timeScale, frame by frame. Each effect sets a public static flag while it
 * runs, and the stop paths clear it. Raid shakes set an extra flag that blocks ordinary shakes
 * until they end. Slow motion turns off UI touch and fires a one-time callback when it ends.
 */
using UnityEngine;
using System.Collections;
using UniRx;

public class CameraEffect : MonoBehaviour
{
	/// <summary>
	/// These flags can only be set from inside this class and stay true while the matching
	/// coroutine is running.
	/// </summary>
	public static bool IsCameraShake { get; private set; }
	public static bool IsCameraZoomInOut { get; private set; }
	public static bool IsSlowEffect { get; private set; }

	/// <summary>
	/// Static and filled on the first getCamera call, so every caller shares one camera and one
	/// component.
	/// </summary>
	private static GameObject goCamera = null;
	private static CameraEffect cameraEffect = null;

	private PlayerFollowCamera playerFollowCamera = null;
	private UICamera uiCamera = null;

	private System.Action onEndSlowEffect = null;

	private bool isRaidShake = false;	//레이드는 다른액션을 막아야하니까...

	/// <summary>
	/// Only the first call searches the scene. Every static entry point that touches the instance
	/// calls this first, except StopCameraEffect, which checks for null and does nothing if no
	/// effect has been started yet.
	/// </summary>
	static void getCamera ()
	{
		if ( null == goCamera ) {
			goCamera = GameObject.Find ("Main Camera");
			cameraEffect = goCamera.GetFindComponent<CameraEffect> ();
			cameraEffect.init ();
		}
	}

	public static void ShakeCamera ( float time = 0.1f, float power = 0.05f, float delay = 0.0f )
	{
		getCamera ();
		// While a raid shake runs, ordinary shake requests are ignored rather than queued.
		if ( cameraEffect.isRaidShake == true ) return;
		cameraEffect.playCameraShakeAni ( time, power, delay );
	}

	public static void ZoomInOutCamera ( float time = 0.1f, float power = 0.6f, float delay = 0.0f )
	{
		getCamera ();
		cameraEffect.playCameraZoomInFout ( time, power, delay );
	}

	public static void StopCameraEffect ( bool isSlowStop = true )
	{
		if ( null != cameraEffect ) {
			cameraEffect.stopCameraShakeAni ( true );
			cameraEffect.stopCameraZoomInFout ( true );

			if ( isSlowStop )
				cameraEffect.stopSlowEffect ( true );
		}
	}

	public static void SlowEffect ( System.Action onEndSlowEffect = null, float time = 3.0f, float timeScale = 0.2f )
	{
		getCamera ();
		cameraEffect.playSlowEffect ( time, timeScale );
		// Assigned after playSlowEffect because the stop inside it fires and clears the previous
		// callback, which would otherwise be this new one.
		cameraEffect.onEndSlowEffect = onEndSlowEffect;
	}

	private void init ()
	{
		playerFollowCamera = goCamera.GetComponent<PlayerFollowCamera> ();
	}

	private void playCameraShakeAni ( float time, float power, float delay )
	{
		stopCameraShakeAni ( false );
		// Started by string name so StopCoroutine("delayCameraShakeAni") can cancel it. That form
		// passes only one argument, which is why the three values are packed into a tuple.
		StartCoroutine ( "delayCameraShakeAni", Tuple.Create<float, float, float> ( time, power, delay ) );
	}

	private IEnumerator delayCameraShakeAni ( Tuple<float,float,float> val )
	{
		// With no follow camera, the coroutine ends before IsCameraShake is ever set.
		if ( null == playerFollowCamera ) yield break;

		yield return new WaitForSeconds ( val.Item3 );

		float time = val.Item1;
		float adjust = 2.0f;

		// The base offset is read after the delay, and each frame jitters around it instead of
		// around the last shaken value.
		Vector3 defalutTargetOffset = playerFollowCamera.TargetOffset;
		while ( time > 0.0f )
		{
			IsCameraShake = true;

			// The amplitude fades linearly to zero, and adjust doubles it. For time 0.1 and power
			// 0.05, it starts at 0.1 and is 0.05 when 0.05 s remain.
			float power = val.Item2 * time / val.Item1 * adjust;
			float shake = Random.Range ( (-power), power );

			playerFollowCamera.TargetOffset.x = defalutTargetOffset.x + shake;

			shake = Random.Range ( (-power), power );
			playerFollowCamera.TargetOffset.y = defalutTargetOffset.y + shake;
			// Counts down with scaled deltaTime, so during a slow effect the shake lasts longer in
			// real time.
			time -= Time.deltaTime;

			yield return null;
		}

		IsCameraShake = false;
		isRaidShake = false;
		stopCameraShakeAni ( false );
	}

	private void stopCameraShakeAni ( bool isStop = false )
	{
		// SetDefaultView is skipped while IsCameraZoomInOut is true, so ending a shake leaves a
		// running zoom's Distance alone.
		if ( false == IsCameraZoomInOut )
			playerFollowCamera.SetDefaultView ();

		// With false, the call only resets the view, as it does when a new shake starts and when a
		// shake ends by itself.
		if ( isStop ) {
			StopCoroutine ( "delayCameraShakeAni" );
			IsCameraShake = false;
			isRaidShake = false;
		}
	}

	private void playCameraZoomInFout ( float time, float power, float delay )
	{
		stopCameraZoomInFout ( false );
		StartCoroutine ( "delayCameraZoomInOutAni", Tuple.Create<float, float, float> ( time, power, delay ) );
	}

	private IEnumerator delayCameraZoomInOutAni ( Tuple<float,float,float> val )
	{
		// A zoom request made while a zoom or CameraZoom is active is dropped. The check runs
		// before the delay.
		if ( null == playerFollowCamera || true == IsCameraZoomInOut ) yield break;
		yield return new WaitForSeconds ( val.Item3 );

		float time = 0.0f;
		// Gives a triangle profile. For time 0.1 and power 0.6, halfTime is 0.05. At t 0.025 the
		// offset is +0.3, at 0.05 it is +0.6, and at t 0.075 it is back to 0.6 − 0.3 = +0.3.
		float halfTime = val.Item1 / 2.0f;
		float distance = playerFollowCamera.Distance;
		while ( time < val.Item1 )
		{
			IsCameraZoomInOut = true;
			float power;
			if ( time < halfTime ) {
				power = val.Item2 * time / halfTime;
				playerFollowCamera.Distance = distance + power;
			}
			else {
				power = val.Item2 * (time - halfTime) / halfTime;
				playerFollowCamera.Distance = distance + val.Item2 - power;
			}
			
			time += Time.deltaTime;

			yield return null;
		}
		IsCameraZoomInOut = false;
		stopCameraZoomInFout ( false );
	}

	private void stopCameraZoomInFout ( bool isStop = false )
	{
		playerFollowCamera.SetDefaultView ();
		// This stops the zoom coroutine.
		if ( isStop ) {
			StopCoroutine ( "delayCameraZoomInOutAni" );
			IsCameraZoomInOut = false;
		}
	}

	private void playSlowEffect ( float time, float timeScale )
	{
		// Ends any running slow effect first, firing its pending callback. IsSlowEffect must be
		// true before the coroutine starts, because stopSlowEffect returns early when it is false.
		stopSlowEffect ( true );
		IsSlowEffect = true;
		StartCoroutine ( "slowEffect", Tuple.Create<float,float>( time, timeScale ) );
	}

	private IEnumerator slowEffect ( Tuple<float,float> val )
	{
		// Uses unscaled time, so the length is real seconds. With time 3 and timeScale 0.2, it
		// lasts 3 real seconds, in which about 0.6 seconds of game time pass.
		float tempTime = Time.unscaledTime + val.Item1;
		useTouch ( false );

		Time.timeScale = val.Item2;
		while ( tempTime > Time.unscaledTime ) {
			yield return null;
		}

		stopSlowEffect ( true );
	}

	private void stopSlowEffect ( bool callEvent = true )
	{
		// This guard makes repeated stops do nothing, so the callback fires at most once per slow
		// effect.
		if ( false == IsSlowEffect ) return;

		if ( callEvent && null != onEndSlowEffect ) {
			onEndSlowEffect ();
			onEndSlowEffect = null;
		}

		StopCoroutine ( "slowEffect" );
		// Always goes back to 1, whatever the scale was before the effect.
		Time.timeScale = 1.0f;
		useTouch ( true );
		IsSlowEffect = false;
	}

	private void useTouch ( bool isTouch )
	{
		if ( null != UICamera.eventHandler ) {
			// Caches the first event handler it sees, and does nothing at all while
			// UICamera.eventHandler is null.
			if ( null == uiCamera ) uiCamera = UICamera.eventHandler;

			uiCamera.useTouch = isTouch;
		}
	}

	//레이드
	public static void RaidShakeCamera ( float time = 0.1f, float power = 0.05f, float delay = 0.0f )
	{
		getCamera ();
		// Set before the shake starts. The non-stopping reset inside playCameraShakeAni does not
		// clear it.
		cameraEffect.isRaidShake = true;
		cameraEffect.playCameraShakeAni(time, power, delay);	
	}

	public static void PlayRaidCameraEvent ( Vector3 rot, float dist, float duration )
	{
		getCamera ();
		cameraEffect.playerFollowCamera.PlayRaidCameraEvent ( rot, dist, duration );	
	}

	public static void PlayRaidClearEvent()
	{
		getCamera();
		cameraEffect.RaidClearEvent();
	}

	void RaidClearEvent()
	{
		StartCoroutine(WaitRaidClearEvent());
	}

	IEnumerator WaitRaidClearEvent()
	{
		Time.timeScale = 0.3f;
		// WaitForSeconds uses scaled time, so at scale 0.3 this 0.5 s wait lasts about 1.67 real
		// seconds.
		yield return new WaitForSeconds(0.5f);
		Time.timeScale = 1.0f;

		yield return new WaitForSeconds(3);

		Vector3 tempPos = CharacterManager.Instance.PlayerTransform.position;
		CharacterManager.Instance.m_PlayerAnimation.PlayFinishAnimation();
		// Puts the player at x 0 and z 4, keeps its height, and clears its rotation before the
		// clear-camera event.
		CharacterManager.Instance.PlayerTransform.position = new Vector3(0, tempPos.y, 4);
		CharacterManager.Instance.PlayerTransform.rotation = Quaternion.identity;

		playerFollowCamera.PlayRaidClearEvent();

		yield return new WaitForSeconds(1.0f);

		Script.UI.StageResult.StageResultUIManager.CreateUI((instance) =>
        {
			instance.SetQuestInfo(true);
        });
	}

	
	public static void StageCompleteEffect ( System.Action onEndSlowEffect = null, float time = 3.0f, float timeScale = 0.2f )
	{
		getCamera ();
		cameraEffect.PlayStageCompleteEffect( time, timeScale);
		// Set after the start: the coroutine runs at once up to its first wait, and its
		// playSlowEffect ends a previous slow effect, which fires and clears that callback.
		cameraEffect.onEndSlowEffect = onEndSlowEffect;
	}

	void PlayStageCompleteEffect ( float time, float timeScale)
	{
		StartCoroutine(StandByStageCompleteEffect(time, timeScale));
	}


	IEnumerator StandByStageCompleteEffect(float time, float timeScale)
	{
		// Everything up to the first wait runs at once inside the StartCoroutine call. This part
		// removes the battle UI and starts the slow effect.
		Script.UI.Battle.BattleUIManager.DestroyUI ();

		cameraEffect.playSlowEffect ( time, timeScale );

		// This wait uses scaled time. With the defaults (3 s at 0.2), 0.6 s of it passes during
		// slow motion and the remaining 0.9 s at normal speed, so it ends about 3.9 real seconds
		// later.
		yield return new WaitForSeconds(1.5f);

		playerFollowCamera.SetTargetSnapLag(0.1f);
		playerFollowCamera.SetDistance(4f);
		playerFollowCamera.SetOffset(new Vector3(0,0.5f,0));
		playerFollowCamera.LookAtCamera(CharacterManager.Instance.m_PlayerAnimation.transform);
		CharacterManager.Instance.m_PlayerAnimation.PlayFinishAnimation();
		
		yield return new WaitForSeconds(1.0f);

		Script.UI.StageResult.StageResultUIManager.CreateUI((instance) =>
        {
			// The flag passed to SetQuestInfo comes from the current quest's dungeon type.
			bool result = NonCreateSingleton<Script.GameSystem.Manager.StageManager>.Instance.mQuestData.DungeonType.IsSelectReward;
			instance.SetQuestInfo(result);
        });
	}

	public static void ZoomEffectCamera ( float time = 0.5f, float power = -3.0f, float rotationY = 240.0f, float rotationX = 0.0f)
	{
		getCamera ();
		cameraEffect.playCameraZoom( time, power, rotationY, rotationX);
	}

	/// <summary>
	/// stopCameraZoomInFout(false) only resets the view and does not cancel a running zoom, so
	/// CameraZoom's own guard decides whether this request runs.
	/// </summary>
	private void playCameraZoom ( float time, float power, float rotationY = 240.0f, float rotationX = 0.0f)
	{
		stopCameraZoomInFout ( false );
		StartCoroutine ( "CameraZoom", Tuple.Create<float, float, float, float> ( time, power, rotationY, rotationX ) );
	}

	private IEnumerator CameraZoom ( Tuple<float,float,float, float> val )
	{
		if ( null == playerFollowCamera || true == IsCameraZoomInOut ) yield break;
		// Set right away, with no delay step, so zoom-in-out requests are refused until this
		// finishes.
		IsCameraZoomInOut = true;
		float time = val.Item1;
		float power = val.Item2;
		float distance = playerFollowCamera.Distance;			

		playerFollowCamera.Distance = distance + power;
		// The rotation snap lag is 0 while the zoom holds, and 1.02 is put back afterwards. An X
		// rotation of 0 means the current pitch is kept.
		playerFollowCamera.RotationSnapLag = 0;
		playerFollowCamera.EulerRotation.y = val.Item3;
		if(val.Item4!= 0)
		{
			playerFollowCamera.EulerRotation.x = val.Item4;
		}
			
		// The hold is measured in scaled time.
		yield return new WaitForSeconds(time);
		
		IsCameraZoomInOut = false;
		stopCameraZoomInFout ( false );
		playerFollowCamera.RotationSnapLag = 1.02f;
	}

	public static void ChangeTarget ( Transform go)
	{
		getCamera ();
		cameraEffect.playChangetarget( go );
	}

	private void playChangetarget ( Transform go)
	{
		// Replaces the follow target directly, without resetting the view or any running effect.
		playerFollowCamera.Target = go;
	}
}
