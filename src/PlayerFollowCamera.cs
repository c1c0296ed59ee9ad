/*
 * Keeps a camera trailing a target transform at an angle, offset and distance, each eased toward
 * wanted values every LateUpdate with SmoothDamp. Awake picks the target and calls SetDefaultView,
 * which writes a preset chosen by the loaded level kind; the OptionManager quarter-view event
 * reruns that choice. LateUpdate can then override the presets frame by frame: facing-based side
 * offsets, raid values lerped by the target's z, X/Z clamping, tilt and yaw driven by position,
 * and distance driven by x. Raid events swap in fixed rotation, distance and offset while a
 * coroutine holds a flag. While the offset or rotation is still easing, the player's movement and
 * animation components are told to recompute their move direction.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Awake and LateUpdate also run in the editor; the Application.isPlaying checks limit the event
/// hookup and the smoothing to play mode, so in the editor the values snap straight to their
/// targets.
/// </summary>
[ExecuteInEditMode()]
public class PlayerFollowCamera : MonoBehaviour
{
	public Transform Target;
	/// <summary>
	/// Compared with Target each frame, so GetComponent runs only when the target changes.
	/// </summary>
	private Transform preTarget;
	public Vector3 TargetOffset = Vector3.zero;
	public float Distance = 4f;
	public Vector3 EulerRotation = Vector3.zero;
	public LayerMask LineOfSightMask = (LayerMask)0;
	public float CloserRadius = 0.2f;
	public float CloserSnapLag = 0.3f;
	public float TargetSnapLag = 0.7f;
	public float RotationSnapLag = 1.5f;

	/// <summary>
	/// x is the minimum and y the maximum world x of the look point, applied only when
	/// CameraXMinMax is set; CameraZRange works the same way for z.
	/// </summary>
	public Vector2 CameraXRange = new Vector2(-9f, 9f);
	public bool CameraXMinMax = false;

	public Vector2 CameraZRange = new Vector2(3.8f, 5f);
	public bool CameraZMinMax = false;

	public float MaxDistance = 12f;
	public float MaxDurationRange = 2f;
	public bool CameraDistanceChange = false;
	public float StandardX = 0.0f;

	/// <summary>
	/// RotationCameraYRange is compared with the look point's x, and RotationCameraXRange with its
	/// z.
	/// </summary>
	public Vector2 RotationCameraYRange = new Vector2(-7f, 7f);
	public bool CameraRotationYChange = false;
	public Vector2 RotationCameraXRange = new Vector2(-10f, -2f);
	public bool CameraRotationXChange = false;
	public float MaxXRotation = 25.0f;
	public float RotationXChangeSpeed = 1.5f;
	public bool RotationXReverse = false;

	/// <summary>
	/// These current values and the velocities below carry SmoothDamp state between frames.
	/// </summary>
	private float currentDistance = 10f;
	private Vector3 currentEulerRotation = Vector3.zero;
	private Vector3 rotationVelocity = Vector3.zero;
	private Vector3 currentTargetOffset = Vector3.zero;
	private Vector3 targetOffsetVelocity = Vector3.zero;
	private float distanceVelocity = 0f;
	/// <summary>
	/// When true, LateUpdate rewrites TargetOffset every frame from the target's facing; only
	/// showSideView turns it on.
	/// </summary>
	private bool offsetChange = true;
	/// <summary>
	/// Stays true until the player exists, so the move direction is pushed at least once.
	/// </summary>
	private bool isFirst = true;
	
	/// <summary>
	/// Keeps the last look-at angles, so yaw holds once the look point leaves RotationCameraYRange.
	/// </summary>
	private Vector3 tempAngleY = Vector3.zero;
	
	private Transform myTransform;

	bool		isRaidCameraEvent = false;
	Vector3		raidCameraRot	= Vector3.zero;
	float		raidCameraDist	= 0.0f;
	Vector3		raidCameraOff	= Vector3.zero;

	/// <summary>
	/// Raid endpoints are lerped by t = target z * 0.147 + 0.25; because the offsets are equal, the
	/// raid offset stays at 2 up.
	/// </summary>
	private float raidMinDist = 10.0f;
	private float raidMaxDist = 11.0f;
	private Vector3 raidMinRot = new Vector3(20f, 180f, 0.0f);
	private Vector3 raidMaxRot = new Vector3(10f, 180f, 0.0f);
	private Vector3 raidMinOff = new Vector3(0.0f, 2.0f, 0.0f);
	private Vector3 raidMaxOff = new Vector3(0.0f, 2.0f, 0.0f);
	private bool isRaid = false;
	/// <summary>
	/// Multiplies the distance smoothing time, so raid zoom eases three times slower.
	/// </summary>
	private float raidTween = 3.0f;
    private PlayerInput playerInput;
	bool		finishEffect	= false;
	void Awake()
	{
		if (Target == null && CharacterManager.Instance != null)
		{
			// In a stage tagged StartPosition, the PlayerPosition object is dropped onto whatever
			// lies below it, raised 0.15, and followed.
			GameObject preStage = GameObject.FindWithTag("StartPosition");
			if (preStage != null)
			{
				Transform tr = GameObject.FindWithTag("PlayerPosition").transform;

				Ray ray = new Ray(tr.position, Vector3.down);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
				{
					Vector3 pos = hit.point;
					pos.y += 0.15f;
					tr.position = pos;
				}

				Target = tr;
			}
			else
				Target = CharacterManager.Instance.PlayerTransform;
		}

		this.myTransform = this.transform;

		if (Application.isPlaying)
		{
            NonCreateSingleton<OptionManager>.Instance.OnChangedQuarterView += onChangedQuarterView;

			// The preset is applied before the copies below, so the first frame starts at the
			// preset rather than easing in from inspector values.
			SetDefaultView();
		}
		currentDistance = Distance;
		currentEulerRotation = EulerRotation;
		currentTargetOffset = TargetOffset;
	}

	void OnDestroy()
	{
		if (Application.isPlaying && NonCreateSingleton<OptionManager>.Instance != null)
		{
            NonCreateSingleton<OptionManager>.Instance.OnChangedQuarterView -= onChangedQuarterView;
		}
	}

	/// <summary>
	/// Checks run in order: town, raid, mission or daily (which honour the quarter-view option),
	/// time, infinity or league as side view, and anything else as the basic dungeon.
	/// </summary>
	public void SetDefaultView()
	{
		if (Script.GameSystem.Manager.LoadingManager.LevelIsTown || Script.GameSystem.Manager.LoadingManager.IsTownName(Application.loadedLevelName))
		{
			showTownView();
		}
		else if (Script.GameSystem.Manager.LoadingManager.LevelIsRaid)
		{
			showRaidView();
		}
		else if (Script.GameSystem.Manager.LoadingManager.LevelIsMission || Script.GameSystem.Manager.LoadingManager.LevelIsDaily)
		{
			if (NonCreateSingleton<OptionManager>.Instance.IsQuarterView)
			{
				showQuarterView();
			}
			else
			{
				showSideView();
			}
		}
		else if (Script.GameSystem.Manager.LoadingManager.LevelIsTime || Script.GameSystem.Manager.LoadingManager.LevelIsInfinity || Script.GameSystem.Manager.LoadingManager.LevelIsLeague)
		{
			showSideView();
		}
		else
		{
			showBasicDungeonView();
		}
	}

	private void onChangedQuarterView()
	{
		SetDefaultView();
	}

	private void showTownView()
	{
		offsetChange = false;
		isRaid = false;
		raidTween = 1.0f;
		Distance = 6f;
		EulerRotation.x = 12f;
		EulerRotation.y = 180f;
		EulerRotation.z = 0f;
		TargetOffset.x = 0.0f;
		TargetOffset.y = 0.7f;
		TargetOffset.z = 0f;
		TargetSnapLag = 0.7f;
		RotationSnapLag = 0.3f;
	}

	/// <summary>
	/// Leaves TargetOffset alone because offsetChange makes LateUpdate rewrite it each frame.
	/// </summary>
	private void showSideView()
	{
		offsetChange = true;
		isRaid = false;
		raidTween = 1.0f;
		Distance = 6.9f;
		EulerRotation.x = 20f;
		EulerRotation.y = 180f;
		EulerRotation.z = 0f;
		TargetSnapLag = 1.0f;
		RotationSnapLag = 1.5f;
	}

	/// <summary>
	/// Lag values are kept from before. TargetOffset here is replaced each frame by the raid lerp,
	/// and CameraZRange applies only if CameraZMinMax is enabled later.
	/// </summary>
	private void showRaidView()
	{
		offsetChange = false;
		isRaid = true;
		raidTween = 3.0f;
		CameraZMinMax = false;
		CameraZRange = new Vector2(2f, 4f);
		Distance = 11f;
		EulerRotation.x = 17.2f;
		EulerRotation.y = 180f;
		EulerRotation.z = 0f;
		TargetOffset.x = 0.0f;
		TargetOffset.y = 2f;
		TargetOffset.z = 0f;
	}

	private void showBasicDungeonView()
	{
		offsetChange = false;
		isRaid = false;
		raidTween = 1.0f;
		Distance = 8.5f;
		EulerRotation.x = 20f;
		EulerRotation.y = 180f;
		EulerRotation.z = 0f;
		TargetOffset.x = 0.0f;
		TargetOffset.y = 0.6f;
		TargetOffset.z = 0f;
	}

	private void showQuarterView()
	{
		offsetChange = false;
		isRaid = false;
		raidTween = 1.0f;
		Distance = 8.8f;
		EulerRotation.x = 31f;
		EulerRotation.y = 216f;
		EulerRotation.z = 0f;
		TargetSnapLag = 1.0f;
		RotationSnapLag = 1.5f;
		TargetOffset.x = 0.0f;
		TargetOffset.y = 0.6f;
		TargetOffset.z = 0f;
	}

	void LateUpdate()
	{
		if (Target)
		{
			// For example, z = 0 gives 0.25 and z ≈ 5.1 gives 1; the Lerp calls clamp t, so larger
			// z stays at the max values.
			float raidTweenValue = (Target.position.z * 0.147f + 0.25f);

			if (preTarget != Target)
			{
				preTarget = Target;
				playerInput = Target.GetComponent<PlayerInput>();
			}

			if (CameraEffect.IsCameraShake)
			{
				// During a shake the offset jumps without smoothing, and the facing and raid
				// updates are skipped.
				currentTargetOffset = TargetOffset;
			}
			else
			{
				if (offsetChange)
				{
					// A tolerance of 0.5 means a dot product of at least 0.5 is needed; None falls
					// through to the Right values.
					switch (getDirection(Target.forward, 0.5f))
					{
						case FingerGestures.SwipeDirection.Left:
							TargetOffset.x = 0.7f;
                            if (playerInput)
                                EulerRotation.y = 170f;
							break;
						case FingerGestures.SwipeDirection.Right:
						default:
							TargetOffset.x = -0.7f;
                            if (playerInput)
                                EulerRotation.y = 190f;
							break;
					}
                    // With no input (Position zero), yaw is recentred to 180 whatever the facing.
                    if (playerInput && playerInput.Position == Vector2.zero)
                    {
                        EulerRotation.y = 180f;
                    }
					TargetOffset.y = 0.6f;
					TargetOffset.z = 0f;

				}
				if (isRaid)
				{
					if (isRaidCameraEvent)
					{
						if (finishEffect)
						{
							TargetOffset = raidCameraOff;
						}
						else
						{
							TargetOffset = Vector3.Lerp(raidMinOff, raidMaxOff, raidTweenValue);
						}
					}
					else
					{
						TargetOffset = Vector3.Lerp(raidMinOff, raidMaxOff, raidTweenValue);
					}
				}

				// Smoothing time is 0.3 × TargetSnapLag; for example, 1.0 gives 0.3 s.
				currentTargetOffset = smoothDampToVector3(currentTargetOffset, TargetOffset, ref targetOffsetVelocity, TargetSnapLag*0.3f);
			}

			Vector3 wantedPosition = Target.position + currentTargetOffset;

			if (CameraXMinMax)
			{
				if (wantedPosition.x < CameraXRange.x)
					wantedPosition.x = CameraXRange.x;
				else if (wantedPosition.x > CameraXRange.y)
					wantedPosition.x = CameraXRange.y;
			}

			if (CameraZMinMax)
			{
				if (wantedPosition.z < CameraZRange.x)
					wantedPosition.z = CameraZRange.x;
				else if (wantedPosition.z > CameraZRange.y)
					wantedPosition.z = CameraZRange.y;
			}

			Quaternion amount = Quaternion.Euler(EulerRotation);
			Vector3 eulerRotationTo;
			bool forceSet = false;
			float overedAngleX = 0f;

			if (CameraRotationXChange || CameraRotationYChange)
			{
				//X, Y Range
				eulerRotationTo = currentEulerRotation;

				if (CameraRotationXChange)
				{
					// Example with range (-10, -2), z = -6, speed 1.5, EulerRotation.x 20 and
					// MaxXRotation 25: distance 4 of 8 gives 0.75, so x = 20 + 5 × 0.75 = 23.75,
					// or 21.25 when reversed. The result is clamped to [EulerRotation.x,
					// MaxXRotation].
					float distanceX = RotationCameraXRange.y - RotationCameraXRange.x;
					if (wantedPosition.z >= RotationCameraXRange.x && wantedPosition.z <= RotationCameraXRange.y)
					{
						float distance = wantedPosition.z - RotationCameraXRange.x;
						float speed = distance / distanceX * RotationXChangeSpeed;
						float maxRotationPosibility = MaxXRotation - EulerRotation.x;
						Vector3 itsME = EulerRotation;
						itsME.x = EulerRotation.x + maxRotationPosibility * ((RotationXReverse == false) ? speed : (1 - speed));

						if (itsME.x < EulerRotation.x)
							itsME.x = EulerRotation.x;

						if (itsME.x > MaxXRotation)
							itsME.x = MaxXRotation;

						// Stays 0 when outside the range; later code treats 0 as "no tilt
						// computed", including a computed tilt of exactly 0.
						overedAngleX = itsME.x;
						eulerRotationTo = itsME;
					}
				}

				if (CameraRotationYChange)
				{
					if (wantedPosition.x >= RotationCameraYRange.x && wantedPosition.x <= RotationCameraYRange.y)
					{
						// Yaw comes from the direction from camera to target, recomputed only
						// while the look point's x is in range.
						tempAngleY = Quaternion.LookRotation(Target.position - this.myTransform.position).eulerAngles;
					}

					if (overedAngleX != 0f)
					{
						tempAngleY.x = overedAngleX;
						tempAngleY.z = EulerRotation.z;
					}
					else
					{
						tempAngleY.x = EulerRotation.x;
						tempAngleY.z = EulerRotation.z;
					}
					// The Y result replaces the X result but keeps its tilt through tempAngleY.x.
					eulerRotationTo = tempAngleY;
					forceSet = true;
				}

				currentEulerRotation = smoothDampToVector3(currentEulerRotation, eulerRotationTo, ref rotationVelocity, RotationSnapLag*0.3f);
				amount = Quaternion.Euler(currentEulerRotation);
				this.myTransform.rotation = amount;
			}
			else
			{
				if (isRaid)
				{
					if (isRaidCameraEvent)
					{
						EulerRotation = raidCameraRot;
					}
					else
					{
						EulerRotation = Vector3.Lerp(raidMinRot, raidMaxRot, raidTweenValue);
					}
				}

				currentEulerRotation = smoothDampToVector3(currentEulerRotation, EulerRotation, ref rotationVelocity, RotationSnapLag*0.3f);
				amount = Quaternion.Euler(currentEulerRotation);
				this.myTransform.rotation = amount;
			}

			// With Y change on, the camera is placed by the preset EulerRotation (tilted if X
			// change is on), not by the smoothed look-at rotation used for aiming.
			if (forceSet)
			{
				if (CameraRotationXChange)
				{
					Vector3 temp = EulerRotation;
					temp.x = overedAngleX;
					amount = Quaternion.Euler(temp);
				}
				else
				{
					amount = Quaternion.Euler(EulerRotation);
				}
			}

			// Unit vector pointing backwards out of the rotation; the camera sits this far behind
			// the look point, scaled by the distance.
			Vector3 position = amount * -Vector3.forward;
			float distance2 = Distance;
			
			if (CameraDistanceChange)
			{
				// Example: StandardX 0, x = 5, MaxDurationRange 2 gives a gap of 3, so 12 - 3 = 9.
				// Within 2 of StandardX the distance is 12, and it is never below Distance.
				float gap = Mathf.Abs(StandardX - wantedPosition.x);
				gap = gap - MaxDurationRange;
				if (gap < 0f)
					gap = 0f;

				float maxCameraDistance = MaxDistance - gap;
				
				if (maxCameraDistance < Distance)
					maxCameraDistance = Distance;

				distance2 = maxCameraDistance;
			}

			if (CameraRotationYChange)
			{
				// The x is pinned only after the distance gap is measured, so the camera stays on
				// the StandardX line and only yaws.
				wantedPosition.x = StandardX;
			}

			if (isRaid)
			{
				if (isRaidCameraEvent)
				{
					distance2 = raidCameraDist;
				}
				else
				{
					distance2 = Mathf.Lerp(raidMinDist, raidMaxDist, raidTweenValue);
				}
			}

			// Example: 0.3 × 0.3 × 3 = 0.27 s in a raid, versus 0.09 s with raidTween 1.
			currentDistance = smoothDampToFloat(currentDistance, distance2, ref distanceVelocity, CloserSnapLag*0.3f*raidTween);
			this.myTransform.position = wantedPosition + position * currentDistance;

			// Stops once every axis is within 0.001. In Y-change mode the current rotation chases
			// the look-at angles rather than EulerRotation, so this can keep firing.
			if (isFirst || !vector3IsEqual(currentTargetOffset, TargetOffset, 0.001f) || !vector3IsEqual(currentEulerRotation, EulerRotation, 0.001f))
			{
				if (CharacterManager.Instance != null && CharacterManager.Instance.Player != null)
				{
					isFirst = false;
					CharacterManager.Instance.Player.GetComponent<PlayerMovement>().SetMoveDir();
					CharacterManager.Instance.Player.GetComponent<PlayerAnimation>().SetMoveDir();
					CharacterManager.Instance.Player.GetComponent<ChainComboAnimation>().SetMoveDir();
				}
			}
		}
		else if (CharacterManager.Instance != null)
		{
			// Positioning resumes on the next frame after the target is reacquired.
			Target = CharacterManager.Instance.PlayerTransform;
		}
	}

	/// <summary>
	/// Outside play mode this returns the target directly and leaves the velocity untouched.
	/// </summary>
	private float smoothDampToFloat(float current, float target, ref float currentVelocity, float smoothTime)
	{
		if (Application.isPlaying)
		{
			return Mathf.SmoothDamp(current, target, ref currentVelocity, smoothTime);
		}
		return target;
	}

	private Vector3 smoothDampToVector3(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
	{
		if (Application.isPlaying)
		{
			return Vector3.SmoothDamp(current, target, ref currentVelocity, smoothTime);
		}
		return target;
	}

	private FingerGestures.SwipeDirection getDirection(Vector3 dir, float tolerance)
	{
		// Uses the camera's horizontal right axis, while both vectors are cast to Vector2, which
		// compares only their x and y.
		Vector3 v = this.myTransform.TransformDirection(Vector3.right);
		v.y = 0f;
		v = v.normalized;
		float num = Mathf.Clamp01(1f - tolerance);
		if (Vector2.Dot((Vector2)dir, (Vector2)v) >= num)
		{
			return FingerGestures.SwipeDirection.Right;
		}
		if (Vector2.Dot((Vector2)dir, (Vector2)(-v)) >= num)
		{
			return FingerGestures.SwipeDirection.Left;
		}
		return FingerGestures.SwipeDirection.None;
	}

	private bool vector3IsEqual(Vector3 x, Vector3 y, float epsilon = 0.001f)
	{
		// Uses strict bounds per axis, so a difference of exactly epsilon counts as unequal.
		return ((((x.x - epsilon) < y.x) && (y.x < (x.x + epsilon))) && (((x.y - epsilon) < y.y) && (y.y < (x.y + epsilon)))) && (((x.z - epsilon) < y.z) && (y.z < (x.z + epsilon)));
	}

	private float adjustLineOfSight(Vector3 target, Vector3 direction)
	{
		RaycastHit info;
		// On a hit within Distance this returns the hit distance minus CloserRadius, which is
		// negative if the hit lies closer than the radius; otherwise it returns Distance.
		if (Physics.Raycast(target, direction, out info, Distance, LineOfSightMask.value))
		{
			return (info.distance - CloserRadius);
		}
		return Distance;
	}

	public void PlayRaidCameraEvent(Vector3 rot, float dist, float duration)
	{
		// A call made while an event is active is ignored, not queued.
		if (isRaidCameraEvent)
			return;

		raidCameraRot = rot;
		raidCameraDist = dist;
		raidCameraOff = new Vector3(0.0f, 2.0f, 0.0f);
		// Started by name so PlayRaidClearEvent can stop it by name.
		StartCoroutine("WaitRaidCameraEvent", duration);
	}
	
	public void PlayRaidClearEvent()
	{
		// Stopping the coroutine keeps its timer from clearing isRaidCameraEvent, so the clear
		// framing stays in place.
		StopCoroutine("WaitRaidCameraEvent");
		finishEffect = true;
		isRaidCameraEvent = true;
		raidCameraOff = new Vector3(0.0f, 1.0f, 0.0f);
		raidCameraRot = new Vector3(5.0f, 180.0f, 0.0f);
		raidCameraDist = 5.0f;
	}
	
	IEnumerator WaitRaidCameraEvent(float duration)
	{
		// Raised here rather than in PlayRaidCameraEvent, so the flag lasts exactly the
		// coroutine's duration in seconds.
		isRaidCameraEvent = true;
		
		yield return new WaitForSeconds(duration);
		
		isRaidCameraEvent = false;
	}

	public void SetDistance(float d)
	{
		Distance = d;
	}

	public void SetOffset(Vector3 v)
	{
		// Turning offsetChange off keeps the facing logic from overwriting the offset; a later
		// side-view preset turns it back on.
		offsetChange = false;
		
		TargetOffset = v;
	}

	public void SetTargetSnapLag(float f)
	{
		TargetSnapLag = f;
	}
	/// <summary>
	/// Sets the given transform's yaw to 35 in quarter view and to 0 otherwise.
	/// </summary>
	public void LookAtCamera(Transform target)
	{
		if (NonCreateSingleton<OptionManager>.Instance.IsQuarterView)
		{
			target.rotation = Quaternion.Euler(new Vector3(0, 35, 0));
		}
		else
			target.rotation = Quaternion.Euler(Vector3.zero);
		
	}
}
