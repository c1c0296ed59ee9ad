/*
 * Runs a character's chain combo attacks and the AI's scripted combos. Local or joystick input
 * enters Attack, which asks ChainComboManager through NextCombo to advance the 1-based
 * comboNumber/comboIndex pair. Attack then reads the matching ComboKey, turns the character,
 * scales every timing by AttackSpeed, plays effects and clips, and starts FinishCheck, which
 * closes the combo window and calls ResetCombo. Remote MultiPlayer copies skip those checks and
 * take the indices they are given. AI characters play keys from aiComboList in coroutines that
 * poll the Animation each frame. Awake, then Init with the Animation, must run before any attack,
 * and the flags isAttack, isFinish, isMoveAble and combo are shared by all these coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using Script.GameSystem;
using Script.GameSystem.Manager;
using Script.GameSystem.Job;
using Script.UI.Base;
using Script.UI.Battle;

/// <summary>
/// 플레이어의 chainCombo연계 공격을 담당하는 클래스
/// chainCombo 원리 : attack item을 일정 시간이 지나기 전에 입력받으면
/// chainCombo가 이루어진다.
/// </summary>
public class ChainComboAnimation : MonoBehaviour
{
	/// <summary>
	/// Per-mille speed: 1000 is normal. Timings are divided by AttackSpeed/1000 and clip speed is
	/// set to that ratio, so 2000 turns a 0.6s finishStartTime into 0.3s.
	/// </summary>
	public int AttackSpeed = 1000;
	Animation ani;

	/// <summary>
	/// Animation of the key played last, written by Attack and by the AI coroutines.
	/// </summary>
	public Constants.ChainComboEnum.E_COMBO GetCombo{
		get{
			return e_Combo;
		}
	}

	private Constants.ChainComboEnum.E_COMBO e_Combo;
	private Transform myTransform;

	/// <summary>
	/// True only while an Attack-attribute key is before its finish start time; Attack refuses new
	/// input while it is set.
	/// </summary>
	[ReadOnly]
	public bool combo = false;
	private PlayerInput playerInput;
	private PlayerMovement playerMovement;
	private PlayerAnimation playerAnimation;
	private PlayerAttack playerAttack;
	private PlayerHealth playerHealth;
	private SkillAnimation skillAnimation;
	private PlayerEffect playerEffect;

	private Vector3 forward;
	private Vector3 right = Vector3.zero;

	private Transform cameraTransform;

	/// <summary>
	/// Set by FinishCheck from the finish start time until the combo window ends; AttackCheck reads
	/// it to tell attacking from finishing.
	/// </summary>
	private bool isFinish = false;
	public bool IsFinish {
		get {
			return isFinish;
		}
		set {
			isFinish = value;
		}
	}
	/// <summary>
	/// Set when FinishCheck starts and cleared at the finish start time.
	/// </summary>
	private bool isAttack = false;
	public bool IsAttack{
		get{
			return isAttack;
		}
		set{
			isAttack = value;
		}
	}
	/// <summary>
	/// Cleared during an attack or AI combo and set again at MoveableStartTime, at the window's
	/// end, or when a combo is stopped.
	/// </summary>
	private bool isMoveAble = true;
	public bool IsMoveAble{
		get{ 
			return isMoveAble;
		}
		set{
			isMoveAble = value;
		}
	}

	/// <summary>
	/// Child transform named "armor", used as the spawn point in DelayCreateGameobject.
	/// </summary>
	private Transform armor;

	GameObject comboObj1;
	GameObject comboObj2;

	/// <summary>
	/// Passed by ref to ComboContinueCheck so the manager can treat the first key of a chain
	/// differently; ResetCombo sets it back to true.
	/// </summary>
	bool firstCombo = true;

	/// <summary>
	/// Every component is looked up on this same GameObject. The lists are created here so
	/// ResetCombo and NextCombo never see them unassigned.
	/// </summary>
	void Awake() {
		playerInput = GetComponent<PlayerInput>();
		playerMovement = GetComponent<PlayerMovement>();
		playerAnimation = GetComponent<PlayerAnimation>();
		skillAnimation = GetComponent<SkillAnimation>();
		playerEffect = GetComponent<PlayerEffect>();
		playerAttack = GetComponent<PlayerAttack>();
		playerHealth = GetComponent<PlayerHealth>();
		fd = GetComponent<FriendData>();
		IndexList = new List<int>();
		ComboCommandList = new List<Constants.ChainComboEnum.E_AttackKey>();
	}

	/// <summary>
	/// Unity calls this on scene load; the camera may differ, so the move axes are read again along
	/// with a full reset. Init also calls it directly.
	/// </summary>
	void OnLevelWasLoaded(int level){
		ResetCombo();
		SetMoveDir();
	}

	//AI가 공격할 리스트
	private List<ComboContent> aiComboList;
	private ComboContent dashCombo;
	private ComboContent magicCombo;
	FriendData fd = null;
	public bool IsAIComboPlay {
		get {
			return isAIComboPlay;
		}
	}
	private bool isAIComboPlay = false;

	/// <summary>
	/// True only for SupportPlayer and LeaguePlayer, which lets Attack start FinishCheck for them.
	/// </summary>
	public bool IsAI{
		get{
			return fd.mPlayerType == PlayerType.SupportPlayer || fd.mPlayerType == PlayerType.LeaguePlayer;
		}
	}

	public BaseJob.E_Job Job {
		get {
			return fd.CharacterJob;
		}
	}

	int maxComboIndex;
	List<ComboContent> comboList;
	/// <summary>
	/// Fetched from the manager on first use together with maxComboIndex for the current Job, then
	/// cached; a later Job change does not refetch it.
	/// </summary>
	List<ComboContent> getComboList {
		get {
			if( comboList == null )
				ChainComboManager.Instance.GetComboList( out comboList, out maxComboIndex, Job );
			return comboList;
		}
	}
	/// <summary>
	/// Becomes 1 after the first successful NextCombo, so 0 means no key has been played in this
	/// chain.
	/// </summary>
	int comboIndex;	// 같은 combo 내에서의 attack combo 번호
	public int ComboIndex{
		get{
			return comboIndex;
		}
	}
	public ComboKey CurrentKey{
		get{
			// Both numbers are 1-based. With comboNumber 2 and comboIndex 3 this returns
			// getComboList[1].keyList[2]; with comboNumber -1 or comboIndex 0 it returns null.
			if( getComboList.Count > comboNumber - 1 && 0 <= comboNumber - 1 && getComboList[comboNumber-1].keyList.Count > comboIndex - 1 && 0 <= comboIndex - 1 )
				return getComboList [comboNumber - 1].keyList [comboIndex - 1];
			return null;
		}
	}
	public ComboContent.E_Attribute CurrentAtrribute {
		get {
			if( getComboList.Count > comboNumber - 1 && 0 <= comboNumber - 1 )
				return getComboList[comboNumber-1].attribute;
			return ComboContent.E_Attribute.None;
		}
	}
	public float CurrentIncAtkPer {
		get {
			if( getComboList.Count > comboNumber - 1 && 0 <= comboNumber - 1 )
				return getComboList[comboNumber-1].AtkIncPer;
			return 0;
		}
	}

	List<int> IndexList; // comboNumber 리스트
	/// <summary>
	/// -1 means no combo content is selected yet.
	/// </summary>
	int comboNumber = -1; // combo 번호 {1, 2, 3, 4, 5} combo 번호에 해당하는 attack을 콤보연계함.
	public int ComboNumber{ 
		get{ 
			return comboNumber;
		}
		// Accepts only positive values or -1; 0 and other negatives are silently ignored. Attack
		// and NextCombo's ref argument write the field directly and skip this check.
		set{
			if( value > 0 || value == -1 )
				comboNumber = value;
		}
	}
	/// <summary>
	/// Commands that can follow the current key, filled by DeDuplication, tested by IsNextComboAble
	/// and shown by PrintComboText.
	/// </summary>
	List<Constants.ChainComboEnum.E_AttackKey> ComboCommandList;	// 입력받을 다음 커맨드.
    /// <summary>
    /// Ends the chain. The combo window labels and PrevComboKey are cleared only for the local
    /// player or a joystick multiplayer character, only when LabelDelete is true and the battle UI
    /// exists. FinishCheck passes false for continuous attacks to keep the labels.
    /// </summary>
    public void ResetCombo(bool LabelDelete = true)
    {
        comboIndex = 0;
        ComboNumber = -1;
        if( IndexList != null ) IndexList.Clear();
        if( ComboCommandList != null ) ComboCommandList.Clear();
        firstCombo = true;
        if ( fd.mPlayerType == PlayerType.Player || MultiDungeonManager.Instance.IsJoystickMultiPlayer( transform ) ) {
            if( LabelDelete && true == UIManagerSingleton<BattleUIManager>.IsCreated ) {
                UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleComboWindow>().ComboCommand1Active = Constants.ChainComboEnum.E_AttackKey.None;
                UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleComboWindow>().ComboCommand2Active = Constants.ChainComboEnum.E_AttackKey.None;
                UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleComboWindow>().ComboCommand3Active = Constants.ChainComboEnum.E_AttackKey.None;
                UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleComboWindow>().ComboCommand4Active = false;
                UIManagerSingleton<BattleUIManager>.Instance.GetWindow<BattleComboWindow>().ComboCommand5Active = false;
                ChainComboManager.Instance.PrevComboKey = Constants.ChainComboEnum.E_AttackKey.None;
            }
        }
    }

    /// <summary>
    /// 플레이어, AI등에서 공격시에 콤보 애니메이션에 따른 콤보 정보를 넘겨주는 함수
    /// 단, 없으면 null값을 반환
    /// </summary>
    /// <param name="comboNum">현재 연계되는 콤보의 번호 (1~5)</param>
    /// <param name="comboIndex">해당 콤보 내의 키</param>
    /// <returns></returns>
    public ComboKey GetComboKey(int comboNum, int comboIndex )
    {
        // Same bounds as CurrentKey but for caller-supplied 1-based numbers; anything out of range
        // yields null.
        if (getComboList.Count > comboNum - 1 && 0 <= comboNum - 1 && getComboList[comboNum - 1].keyList.Count > comboIndex - 1 && 0 <= comboIndex - 1 )
            return getComboList[comboNum - 1].keyList[comboIndex - 1];
        return null;
    }

	/// <summary>
	/// Projects the camera's forward and right onto the ground plane so stick input maps to ground
	/// directions. When Camera.main is null it falls back to a tag lookup.
	/// </summary>
	public void SetMoveDir(){
		if (Camera.main != null)
			cameraTransform = Camera.main.transform;
		else {
			GameObject MainCamera = GameObject.FindWithTag ( "MainCamera" );
			cameraTransform = MainCamera.transform;
		}

		forward = cameraTransform.TransformDirection( Vector3.forward );
		// Zeroing y before normalizing keeps full length on the ground: a pitched forward
		// (0,-0.5,0.866) becomes (0,0,0.866) and then (0,0,1).
		forward.y = 0;
		forward = forward.normalized;
		
		right = cameraTransform.TransformDirection( Vector3.right );
		right.y = 0;
		right = right.normalized;
	}

	/// <summary>
	/// Resets the flags, keeps the Animation and finds the armor child.
	/// </summary>
	public void Init(Animation anim){
		isFinish = false;
		isAttack = false;
		isMoveAble = true;
		combo = false;

		ani = anim;
		myTransform = transform;
		armor = myTransform.FindChild( "armor" );
		if( ani != null )
		{
			// Each job combo clip and its "_finish" clip is put on layer -1 with WrapMode.Once so
			// it stops at its end, which the IsPlaying polls in the AI coroutines depend on.
			foreach( string aniName in fd.CharacterBaseJob.GetComboAniList ) {
				setAnimationLayer( aniName, -1 );
				setAnimationWarpMode( aniName, WrapMode.Once );
			}
		} else {
			Constants.LogError( "애니메이션 가져오기 에러" );
		}

		// Characters not driven by local input get an AI pool.
		if( fd.mPlayerType == null ||
		   fd.mPlayerType == PlayerType.PlayerView ||
		   fd.mPlayerType == PlayerType.SupportPlayer ||
		   fd.mPlayerType == PlayerType.LeaguePlayer )
		{
			SetComboAnim( false );

			// Support characters keep dash and magic out of the random pool so random picks never
			// land on them; they are played only through the typed AIAttackRandomCombo. The dash
			// content also loses its key whose animation is Dash.
			if(fd.IsSupport){
				dashCombo = aiComboList.Find( a => a.keyList[0].key == Constants.ChainComboEnum.E_AttackKey.D_ash);
				magicCombo = aiComboList.Find( a => a.keyList[0].key == Constants.ChainComboEnum.E_AttackKey.M_agic);
				
				if( dashCombo != null ) {
					aiComboList.Remove( dashCombo );
                    ComboKey key = dashCombo.keyList.Find(a => a.startAni2 == Constants.ChainComboEnum.E_COMBO.Dash);
                    if (key != null)
                        dashCombo.keyList.Remove(key);
				}
				if(magicCombo != null)
					aiComboList.Remove( magicCombo );
			}
		}
		// Finishes with the same reset and camera capture as a scene load.
		OnLevelWasLoaded(0);
	}

	public void StopCombo(){
		// Coroutines started by name can only be stopped by name, which is why both are started
		// with strings.
		StopCoroutine ("FinishCheck");
		StopCoroutine ("DelayCreateGameobject");

		combo = false;
		IsFinish = false;
		IsAttack = false;
		IsMoveAble = true;

		// Lets the job stop the two effect objects that the last PlayEffect handed back.
		fd.CharacterBaseJob.StopComboCheck( comboObj1 );
		fd.CharacterBaseJob.StopComboCheck( comboObj2 );
	}

	/* 
	 * 공격 키를 누르면 PlayerAnimation에서 호출됨. 
	 *  chainCombo를 위해서 공격을 chainCombo 스택에 push 해준다.
	 */
	public bool Attack(Constants.ChainComboEnum.E_AttackKey skill, int comboIdx=0, int comboNum = -1)
	{
		// Only computed for non-Player types; for the local player it is always false.
		bool IsJoystickMultiPlayer = fd.mPlayerType != PlayerType.Player ? MultiDungeonManager.Instance.IsJoystickMultiPlayer( transform ) : false;
		// Remote copy: no input gating, indices come straight from the caller, and comboNumber is
		// written past the setter's check.
		if( tag == "MultiPlayer" && !IsJoystickMultiPlayer )
		{
			comboIndex = comboIdx;
			comboNumber = comboNum;
		}
		else
		{			
			// Any blocking state returns false before the combo state changes.
			if( combo || skillAnimation.IsSkillActive || !playerMovement.isControllable || playerAnimation.IsCantMoveStatus ) { return false; }
			switch (skill){
			case Constants.ChainComboEnum.E_AttackKey.A_ttack:
				if( !NextCombo( Constants.ChainComboEnum.E_AttackKey.A_ttack, IsJoystickMultiPlayer ) )
					return false;
				
				// && binds before ||, so the state is sent when the local player is in a playing
				// multi dungeon, or for any joystick multiplayer character.
				if( fd.mPlayerType == PlayerType.Player && MultiDungeonManager.Instance.IsDungeonPlaying ||
				   IsJoystickMultiPlayer ) {
                    playerInput.SetSendChainComboAttackState(skill,comboIndex, ComboNumber);
				}
                break;
			case Constants.ChainComboEnum.E_AttackKey.M_agic:
				if( !NextCombo( Constants.ChainComboEnum.E_AttackKey.M_agic, IsJoystickMultiPlayer ) )
					return false;
				
				if( fd.mPlayerType == PlayerType.Player && MultiDungeonManager.Instance.IsDungeonPlaying ||
				   IsJoystickMultiPlayer ) {
					playerInput.SetSendChainComboAttackState(skill,comboIndex, ComboNumber);
				}
                break;
			// Dash only when it is off cooldown and no attack is running. It still advances the
			// chain so a later key can follow the dash, ignoring NextCombo's result, and always
			// returns false, so no attack clip or FinishCheck starts here.
			case Constants.ChainComboEnum.E_AttackKey.D_ash:
				if( !playerAnimation.DashCoolDownCheck &&
				   !playerAnimation.AttackCheck() )
				{
					playerAnimation.Dash(0.4f, 9, 0, 0);
					NextCombo( Constants.ChainComboEnum.E_AttackKey.D_ash, IsJoystickMultiPlayer );
					
					if( fd.mPlayerType == PlayerType.Player && MultiDungeonManager.Instance.IsDungeonPlaying ||
					    IsJoystickMultiPlayer ) {
						playerInput.SetSendChainComboAttackState(skill,comboIndex, ComboNumber);
					}
				}
                return false;
			}
		}
		
		// Relies on NextCombo or the received indices having left a valid pair; CurrentKey is null
		// otherwise.
		e_Combo = CurrentKey.startAni2;

		// Only locally controlled characters turn toward the stick before striking.
		if( fd.mPlayerType == PlayerType.Player || IsJoystickMultiPlayer ) {
			if (playerInput.Position != Vector2.zero) {
				Vector3 moveDir;
				if (playerInput.IsWorldCoordMove) {
					// World mode maps stick x to -X and stick y to -Z, so input (1,0) faces the
					// character along -X; otherwise the camera axes from SetMoveDir are used.
					moveDir = playerInput.Position.x * Vector3.left + playerInput.Position.y * Vector3.back;
				} else {
					moveDir = playerInput.Position.x * right + playerInput.Position.y * forward;
				}
				if (moveDir != Vector3.zero) {
					myTransform.rotation = Quaternion.LookRotation( moveDir );
				}
			}
		}
		
		// The order [finish start, finish duration, moveable start] matches how FinishCheck reads
		// indices 0 to 2. At AttackSpeed 1250 a 0.5s finish start becomes 0.4s.
		List<float> time = new List<float>();
		ComboKey comboInfo = CurrentKey;
		time.Clear();
		time.Add( comboInfo.finishStartTime / (AttackSpeed/1000.0f) );
		time.Add( comboInfo.finishDuration / (AttackSpeed/1000.0f) );
		time.Add( comboInfo.MoveableStartTime / (AttackSpeed/1000.0f) );

		if( comboInfo.moveForwardDuration != 0 ) {		
			// Delay and duration shrink with speed while forward speed grows by the same ratio.
			StartCoroutine ( playerAnimation.MoveForward( comboInfo.moveForwardDelay / (AttackSpeed/1000.0f), comboInfo.moveForwardDuration / (AttackSpeed/1000.0f), new Vector3( 100000, 0, comboInfo.moveForwardSpeed * (AttackSpeed/1000.0f) ) ) );
		}

		if( comboInfo.shakeTime != 0 ) {
			CameraEffect.ShakeCamera( comboInfo.shakeTime / (AttackSpeed/1000.0f), comboInfo.shakePower, comboInfo.shakeDelay / (AttackSpeed/1000.0f) );
		}

		// ST_Combo01_A also spawns a delayed ball. If its "_finish" clip is still playing, the
		// main clip restarts at 0.1s, effects get a 0.1 offset and the ball comes after 0.2s.
		// Otherwise the clip starts at 0 and the ball after 0.35s.
		if( e_Combo == Constants.ChainComboEnum.E_COMBO.ST_Combo01_A ) {
			ArrayList list = new ArrayList();
			if( ani.IsPlaying( Constants.ChainComboEnum.E_COMBO.ST_Combo01_A.ToString() +"_finish") ) {				
				ani.Stop();
				ani[Constants.ChainComboEnum.E_COMBO.ST_Combo01_A.ToString()].time = 0.1f;
				playerEffect.PlayEffect( e_Combo, comboInfo.Power, comboInfo.IsEffectExit, comboInfo.EffectExitTime / (AttackSpeed/1000.0f), comboInfo.isDownAttack, comboInfo.isBlowAttack, comboInfo.isStunAttack, comboInfo.isFrozenAttack, comboInfo.isBurnAttack, comboInfo.isSlowAttack, comboInfo.plusSpeed, out comboObj1, out comboObj2, comboInfo.SateRate, AttackSpeed, 0.1f );

				float time2 = 0.2f;
				// The list order (delay, prefab, down, blow, plusSpeed, optional attack ID) must
				// match how DelayCreateGameobject unpacks it; the ID is added only in a playing
				// multi dungeon, which makes Count 6.
				list.Add( time2 );
				list.Add( CharacterManager.Instance.GetEffects("EF_ST_Combo01_Ball") );
				list.Add( comboInfo.isDownAttack );
				list.Add( comboInfo.isBlowAttack );
				list.Add( comboInfo.plusSpeed );
				if( MultiDungeonManager.Instance.IsDungeonPlaying )
					list.Add( MultiDungeonManager.Instance.GetAttackIDChainCombo( Job, comboIndex, comboNumber ) );
				StartCoroutine ( "DelayCreateGameobject", list );
			} else {
				ani.Stop();
				ani[Constants.ChainComboEnum.E_COMBO.ST_Combo01_A.ToString()].time = 0f;
				playerEffect.PlayEffect( e_Combo, comboInfo.Power, comboInfo.IsEffectExit, comboInfo.EffectExitTime / (AttackSpeed/1000.0f), comboInfo.isDownAttack, comboInfo.isBlowAttack, comboInfo.isStunAttack, comboInfo.isFrozenAttack, comboInfo.isBurnAttack, comboInfo.isSlowAttack, comboInfo.plusSpeed, out comboObj1, out comboObj2, comboInfo.SateRate, AttackSpeed );

				float time2 = 0.35f;
				list.Add( time2 );
				list.Add( CharacterManager.Instance.GetEffects("EF_ST_Combo01_Ball") );
				list.Add( comboInfo.isDownAttack );
				list.Add( comboInfo.isBlowAttack );
				list.Add( comboInfo.plusSpeed );
				if( MultiDungeonManager.Instance.IsDungeonPlaying )
					list.Add( MultiDungeonManager.Instance.GetAttackIDChainCombo( Job, comboIndex, comboNumber ) );
				StartCoroutine ( "DelayCreateGameobject", list );
			}	
		} else {
			playerEffect.PlayEffect( e_Combo, comboInfo.Power, comboInfo.IsEffectExit, comboInfo.EffectExitTime / (AttackSpeed/1000.0f), comboInfo.isDownAttack, comboInfo.isBlowAttack, comboInfo.isStunAttack, comboInfo.isFrozenAttack, comboInfo.isBurnAttack, comboInfo.isSlowAttack, comboInfo.plusSpeed, out comboObj1, out comboObj2, comboInfo.SateRate, AttackSpeed );
		}
		// DashAttack keys start no clip here.
		if (e_Combo != Constants.ChainComboEnum.E_COMBO.DashAttack) {
			AnimationPlayAndCrossFadeQueued(fd.CharacterBaseJob.GetCrossFadeData((e_Combo).ToString()));
		}
		
		if( fd.mPlayerType == PlayerType.Player || IsAI || IsJoystickMultiPlayer ) {
			// Stopping first means one window runs at a time. A chained press during the finish
			// window restarts the timing, so the earlier window never reaches its reset.
			StopCoroutine( "FinishCheck" );
			StartCoroutine ( "FinishCheck", time );
		}

		return true;
	}

	/// <summary>
	/// True when the key is among the commands the current key can chain into.
	/// </summary>
	public bool IsNextComboAble( Constants.ChainComboEnum.E_AttackKey key ) {
		return ComboCommandList.Contains( key );
	}

	/// <summary>
	/// key에 의한 입력 받기
	/// firstCombo가 0, comboIndex가 0에 해당
	/// </summary>
	/// <param name="key">Key.</param>
	public bool NextCombo(Constants.ChainComboEnum.E_AttackKey key, bool isMultiJoystickPlay = false ){
		// Runs three manager checks in order, and the first failure returns false before
		// comboIndex moves. Their ref arguments let the manager update firstCombo, IndexList,
		// ComboCommandList and comboNumber.
		List<ComboContent> comboList = getComboList;

		// A true result here means the chain may not go further.
		if( ChainComboManager.Instance.ComboIndexCheck( comboIndex, maxComboIndex, this ) )
			return false;

		if( !ChainComboManager.Instance.ComboContinueCheck( key, ref firstCombo, comboIndex, comboList, ref IndexList, fd ) )
			return false;
		
		if( !ChainComboManager.Instance.DeDuplication( ref ComboCommandList, comboIndex, ref comboNumber, comboList, IndexList, this ) )
			return false;
		
		// Incremented only after all checks pass, so the first accepted key gives comboIndex 1,
		// matching CurrentKey's 1-based lookup.
		comboIndex ++;
		
		if( fd.mPlayerType == PlayerType.Player || isMultiJoystickPlay ) {
            ChainComboManager.Instance.PrintComboText(comboIndex, comboNumber,ComboCommandList );
		}

		return true;
	}

	/// <summary>
	/// Unpacks the list Attack or playAIAni built; attackID stays 0 unless a sixth element is
	/// present.
	/// </summary>
	IEnumerator DelayCreateGameobject( ArrayList list ) {
		float time = (float) list[0];
		GameObject gameObject = list[1] as GameObject;
		bool isDownAttack = (bool) list[2];
		bool isBlow = (bool) list[3];
		float plusSpeed = (float)list[4];
        int attackID = 0;
        if (list.Count == 6)
        {
            attackID = (int)list[5];
        }

		yield return new WaitForSeconds ( time );
		
		GameObject go = (GameObject)Instantiate( gameObject );
		// Parenting to armor and zeroing the local pose puts the object at armor's world pose.
		// Unparenting afterwards keeps that pose but stops it following the character.
		go.transform.parent = armor.transform;

		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.parent = null;
		
		go.SetActive( true );

		// Every collider is made a trigger, and every ColliderAttack is set from this attack with
		// a zeroed level and damage count.
		Collider[] colliders = go.GetComponentsInChildren<Collider>();
		foreach( Collider col in colliders ) {
			col.isTrigger = true;
		}

		ColliderAttack[] cattack = go.GetComponentsInChildren<ColliderAttack>();
		foreach( ColliderAttack ca in cattack ) {
			ca.IsDownAttack = isDownAttack;
			ca.IsBlow = isBlow;
			ca.PlusSpeed = plusSpeed;
			ca.AttackerTF = myTransform;
			ca.m_PlayerAttack = playerAttack;
            ca.attackID = attackID;
            ca.attackLevel = 0;
            ca.damageCount = 0;
            // Enemies are always targets; in PVP the Player flag is ORed in so players are hit
            // too.
            ca.attackTarget = ColliderAttack.AttackTarget.Enemy;
            if (playerAttack.IsPVP)
            {
                // 플레이어 어택
                ca.attackTarget |= ColliderAttack.AttackTarget.Player;
            }
		}
	}

	/// <summary>
	/// 콤보를 끝내는 시간을 체크함
	/// </summary>
	/// <returns>The check.</returns>
	IEnumerator FinishCheck( List<float> time ) {
		// Each frame compares elapsed time to the window. Example, Attack attribute with start
		// 0.4, duration 0.3, moveable 0.2: movement returns at 0.2; at 0.4 combo and isAttack
		// clear and isFinish sets, so Attack accepts a chained key; at 0.7 the chain resets.
		float finishStartTime = time[0];
		float finishDuration = time[1];
		float deltaTime = 0.0f;
		float moveAbleStartTime = time[2];

		bool firstCheck = true;

		// Continuous attacks never set combo, so Attack is not blocked by it during them.
		if( CurrentAtrribute == ComboContent.E_Attribute.Attack )
			combo = true;
		isAttack = true;
		isMoveAble = false;

		// Read once, so the branch is fixed for the whole window.
		ComboContent.E_Attribute attribute = CurrentAtrribute;

		while( true ) {
			switch( attribute ) {
				case ComboContent.E_Attribute.Attack:
				{
					// The else-if keeps the finish start and the end from firing on the same
					// frame; with a zero duration the reset follows one frame later.
					if( firstCheck && finishStartTime <= deltaTime ) {
						combo = false;
						isFinish = true;
						isAttack = false;
						firstCheck = false;
					} else if( finishStartTime + finishDuration <= deltaTime ) {
                        ResetCombo();
						isFinish = false;
						isMoveAble = true;
						yield break;
					}

					if( !isMoveAble && moveAbleStartTime <= deltaTime )
						isMoveAble = true;
				}
					break;
				case ComboContent.E_Attribute.ContinuousAttack:
				{
					if( firstCheck && finishStartTime <= deltaTime ) {
						combo = false;
						// Continuous attacks reset the chain at the finish start but keep the UI
						// labels.
						ResetCombo( false );
						isFinish = true;
						isAttack = false;
						firstCheck = false;
					} else if( finishStartTime + finishDuration <= deltaTime ) {
                        ResetCombo();
						isFinish = false;
						isMoveAble = true;
						yield break;
					}

					if( !isMoveAble && moveAbleStartTime <= deltaTime )
						isMoveAble = true;
				}
					break;
				// Any other attribute, including None when comboNumber is out of range, resets at
				// once.
				default:
                    ResetCombo();
                    Constants.Log("default, ResetCombo");
					yield break;
			}
			
			// Time is added after the checks, so the first frame checks with 0.
			deltaTime += Time.deltaTime;
			
			yield return null;
		}
	}

	/// <summary>
	/// True while movement is locked by an attack, except that ST_Combo01_A never locks movement
	/// here.
	/// </summary>
	public bool AttackCheckMovement() {
		if( !isMoveAble && e_Combo != Constants.ChainComboEnum.E_COMBO.ST_Combo01_A )
			return true;
		return false;
	}

	/// <summary>
	/// chainComboAnimation의 종료 시까지 리턴 true
	/// </summary>
	/// <returns><c>true</c> if this instance is play chain combo animation; otherwise, <c>false</c>.</returns>
	public bool IsPlayChainComboAnimation() {
		if( e_Combo != Constants.ChainComboEnum.E_COMBO.ST_Combo01_A && null != ani ) {
			if( ani.IsPlaying( e_Combo.ToString()) || ani.IsPlaying( e_Combo.ToString() +"_finish" ) ) {
				return true;
			}
		}
		return false;
	}

	public bool AttackCheck() {
		return IsAttack && !IsFinish;
	}

	/// <summary>
	/// The Animation indexer gives null for absent states, so a clip without a "_finish" part is
	/// still handled.
	/// </summary>
	void setAnimationLayer( string strAni, int layer ) {
		if( ani[strAni] != null )
			ani[strAni].layer = layer;
		if( ani[strAni+"_finish"] != null )
			ani[strAni+"_finish"].layer = layer;
	}
	void setAnimationWarpMode( string strAni, WrapMode wrapMode ) {
		if( ani[strAni] != null )
			ani[strAni].wrapMode = wrapMode;
		if( ani[strAni+"_finish"] != null )
			ani[strAni+"_finish"].wrapMode = wrapMode;
	}

	/// <summary>
	/// Speed is set before each play, so an AttackSpeed change applies from the next clip.
	/// </summary>
	void AnimationPlay( string strAni ) {
		if (ani [strAni] != null) {
			ani [strAni].speed = AttackSpeed / 1000f;
			ani.Play (strAni);
		}
	}
	
	void AnimationPlayQueued( string strAni ) {
		if (ani [strAni] != null) {
			ani [strAni].speed = AttackSpeed / 1000f;
			ani.PlayQueued (strAni);
		}
	}

	void AnimationCrossFade( string strAni, float fadeLength ) {
		if (ani [strAni] != null) {
			ani [strAni].speed = AttackSpeed / 1000f;
			ani.CrossFade (strAni, fadeLength);
		}
	}

	void AnimationCrossFadeQueued( string strAni, float fadeLength, QueueMode queueMode ) {
		if (ani [strAni] != null) {
			ani [strAni].speed = AttackSpeed / 1000f;
			ani.CrossFadeQueued (strAni, fadeLength, queueMode);
		}
	}
	
	/// <summary>
	/// With a "_finish" clip, the main clip plays now and the finish is queued behind it, by
	/// crossfade or by plain queue. Without one, the clip crossfades in at once or simply plays.
	/// </summary>
	void AnimationPlayAndCrossFadeQueued(CrossFadeTestData cfd)
	{
		string strAni = cfd.AnimationName;
		float fadeLength = cfd.FadeLength;
		
		if( ani[strAni+"_finish"] != null) {
			if( cfd.IsCrossFade ) {
				AnimationPlay (strAni);
				AnimationCrossFadeQueued (strAni + "_finish", fadeLength, QueueMode.CompleteOthers);
			} else {
				AnimationPlay (strAni);
				AnimationPlayQueued( strAni+"_finish" );
			}
		}
		else {
			if( cfd.IsCrossFade ) {
				AnimationCrossFadeQueued (strAni, fadeLength, QueueMode.PlayNow);
			} else {
				AnimationPlay( strAni );
			}
		}
	}

	/// <summary>
	/// Ignored while an AI combo runs or when comboIndex is outside the pool. A tuple is passed
	/// because the string overload takes one argument, and that overload lets StopAIAttack stop it
	/// by name. comboCnt -1 plays the whole content.
	/// </summary>
	public void AIAttackCombo( int comboIndex, int comboCnt = -1, bool isCreateScene = false)
	{
		if( !isAIComboPlay && null != aiComboList && aiComboList.Count > comboIndex ) {
			StartCoroutine( "StartAIComboAttack", Tuple.Create( comboIndex, comboCnt, isCreateScene) );
		}
	}

	/// <summary>
	/// Started from an IEnumerator, so the name-based StopCoroutine cannot reach it; clearing
	/// isAIComboPlay ends its loop instead.
	/// </summary>
	public void AIContinueAttackCombo(ComboContent combo, int size)
	{
		if( !isAIComboPlay && null != combo ) {
			StartCoroutine( StartAIContinueComboAttack(combo, size) );
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, giving 0 to Count-1. An empty pool gives 0,
	/// which AIAttackCombo rejects.
	/// </summary>
	public void AIAttackRandomCombo(int comboCnt = -1) {
		if( null != aiComboList ) {
			AIAttackCombo( Random.Range( 0, aiComboList.Count ), comboCnt );
		}
	}
	/// <summary>
	/// Dash and magic types replay their single content 1 to 3 times; ComboN types pick a random
	/// content and stop after N key changes.
	/// </summary>
	public void AIAttackRandomCombo(Constants.AIAttackEnum.AIAttakType type) {
		switch( type )
		{
		case Constants.AIAttackEnum.AIAttakType.DashAttack:
			AIContinueAttackCombo(dashCombo, 1);
			break;
		case Constants.AIAttackEnum.AIAttakType.M_Attack1:			
			AIContinueAttackCombo(magicCombo, 1);
			break;
		case Constants.AIAttackEnum.AIAttakType.M_Attack2:			
			AIContinueAttackCombo(magicCombo, 2);
			break;
		case Constants.AIAttackEnum.AIAttakType.M_Attack3:			
			AIContinueAttackCombo(magicCombo, 3);
			break;
		case Constants.AIAttackEnum.AIAttakType.Combo1:			
			AIAttackCombo( Random.Range( 0, aiComboList.Count ), 1 );
			break;
		case Constants.AIAttackEnum.AIAttakType.Combo2:			
			AIAttackCombo( Random.Range( 0, aiComboList.Count ), 2 );
			break;
		case Constants.AIAttackEnum.AIAttakType.Combo3:			
			AIAttackCombo( Random.Range( 0, aiComboList.Count ), 3 );
			break;
		case Constants.AIAttackEnum.AIAttakType.Combo4:			
			AIAttackCombo( Random.Range( 0, aiComboList.Count ), 4 );
			break;
		case Constants.AIAttackEnum.AIAttakType.Combo5:			
			AIAttackCombo( Random.Range( 0, aiComboList.Count ), 5 );
			break;
		case Constants.AIAttackEnum.AIAttakType.Combo6:			
			AIAttackCombo( Random.Range( 0, aiComboList.Count ), 6 );
			break;
		default:			
			AIAttackRandomCombo(-1);
			break;
		}
	}

	/// <summary>
	/// Clearing isAIComboPlay also ends StartAIContinueComboAttack on its next frame.
	/// </summary>
	public void StopAIAttack() {
		isMoveAble = true;
		isAIComboPlay = false;
		StopCoroutine( "StartAIComboAttack" );
		StopCombo ();
	}

	/// <summary>
	/// Plays the first key and looks one ahead. When the current clip stops, the next key plays;
	/// with comboCnt 2, keys 0, 1 and 2 play and the loop ends after the second change, triggering
	/// a random skill for non-support characters.
	/// </summary>
	IEnumerator StartAIComboAttack( Tuple<int, int, bool> tuple ) {
		int comboIndex = tuple.Item1;
		int comboCnt = tuple.Item2;
		bool isCreateScene = tuple.Item3;
		
		isAIComboPlay = true;
		isMoveAble = false;

		int keyIndex = 0;
		int cnt = 0;
		if( aiComboList[comboIndex].keyList.Count > 0 ) {
			ComboKey currentKey = aiComboList[comboIndex].keyList[keyIndex];
			ComboKey nextKey = getAINextKey( comboIndex, ref keyIndex );
			playAIAni( currentKey, isCreateScene );

			while( isAIComboPlay ) {
				if( !ani.IsPlaying( currentKey.startAni2.ToString() ) ) {
					e_Combo = currentKey.startAni2;
					if( null == nextKey ) {
						break;
					} else {
						playAIAni( nextKey, isCreateScene );
						currentKey = nextKey;
						nextKey = getAINextKey( comboIndex, ref keyIndex );
						if( -1 != comboCnt ) {
							cnt ++;
							if( comboCnt == cnt ) {
								if(fd.IsSupport == false)
									skillAnimation.RandomAIActive();
								break;
							}
						}
					}
				}
				yield return null;
			}
			
			// Waits only while the last key's "_finish" clip reports playing and leaves on the
			// first frame it does not.
			while( isAIComboPlay ) {
				if( !ani.IsPlaying( currentKey.startAni2.ToString() + "_finish" ) ){
					break;
				}
				yield return null;
			}
		}

		isMoveAble = true;			
		isAIComboPlay = false;
	}

	/// <summary>
	/// Replays the content's first key; size below 1 becomes 1, and size 3 plays it three times,
	/// one after another.
	/// </summary>
	IEnumerator StartAIContinueComboAttack( ComboContent combo, int size = 1 ) {
		isAIComboPlay = true;
		isMoveAble = false;

		if(size < 1)
			size = 1;

		if( combo.keyList.Count > 0 ) {
			ComboKey currentKey = combo.keyList[0];
			playAIAni( currentKey );
			
			while( isAIComboPlay ) {
				if( !ani.IsPlaying( currentKey.startAni2.ToString() ) ) {
					e_Combo = currentKey.startAni2;
					if(--size <= 0)
						break;
					playAIAni( currentKey );
				}
				yield return null;
			}
		}
		
		isMoveAble = true;			
		isAIComboPlay = false;
	}

	/// <summary>
	/// Pre-increments keyIndex and returns null once it passes the content's last key.
	/// </summary>
	ComboKey getAINextKey( int comboIndex, ref int keyIndex ) {
		keyIndex ++;
		if( aiComboList[comboIndex].keyList.Count > keyIndex ) {
			return aiComboList[comboIndex].keyList[keyIndex];
		}
		return null;
	}

	/// <summary>
	/// A create-scene call only plays the clip: no movement, effects or regen stop. Otherwise it
	/// repeats Attack's effect logic without turning, camera shake or FinishCheck, and the attack
	/// ID uses the chain's comboIndex field, not the AI content index.
	/// </summary>
	void playAIAni( ComboKey key, bool isCreateScene = false ) {
		if( isCreateScene ) {
			AnimationPlayAndCrossFadeQueued(fd.CharacterBaseJob.GetCrossFadeData((key.startAni2).ToString ()));
			return;
		}
		if (key.moveForwardDuration != 0) {		
			StartCoroutine (playerAnimation.MoveForward (key.moveForwardDelay / (AttackSpeed / 1000.0f), key.moveForwardDuration / (AttackSpeed / 1000.0f), new Vector3 (100000, 0, key.moveForwardSpeed * (AttackSpeed / 1000.0f))));
		}
		
		if(key.startAni2 == Constants.ChainComboEnum.E_COMBO.ST_Combo01_A) {
			ArrayList list = new ArrayList();
			if( ani.IsPlaying( Constants.ChainComboEnum.E_COMBO.ST_Combo01_A.ToString() +"_finish") ) {				
				ani.Stop();
				ani[Constants.ChainComboEnum.E_COMBO.ST_Combo01_A.ToString()].time = 0.1f;
				playerEffect.PlayEffect( key.startAni2, key.Power, key.IsEffectExit, key.EffectExitTime / (AttackSpeed/1000.0f), key.isDownAttack, key.isBlowAttack, key.isStunAttack, key.isFrozenAttack, key.isBurnAttack, key.isSlowAttack, key.plusSpeed, out comboObj1, out comboObj2, key.SateRate, AttackSpeed, 0.1f );
				
				float time = 0.2f;
				list.Add( time );
				list.Add( CharacterManager.Instance.GetEffects("EF_ST_Combo01_Ball") );
				list.Add( key.isDownAttack );
				list.Add( key.isBlowAttack );
				list.Add( key.plusSpeed );
				if( MultiDungeonManager.Instance.IsDungeonPlaying )
					list.Add( MultiDungeonManager.Instance.GetAttackIDChainCombo( Job, comboIndex, comboNumber ) );
				StartCoroutine ( "DelayCreateGameobject", list );
			} else {
				ani.Stop();
				ani[Constants.ChainComboEnum.E_COMBO.ST_Combo01_A.ToString()].time = 0f;
				playerEffect.PlayEffect( key.startAni2, key.Power, key.IsEffectExit, key.EffectExitTime / (AttackSpeed/1000.0f), key.isDownAttack, key.isBlowAttack, key.isStunAttack, key.isFrozenAttack, key.isBurnAttack, key.isSlowAttack, key.plusSpeed, out comboObj1, out comboObj2, key.SateRate, AttackSpeed );
				
				float time = 0.35f;
				list.Add( time );
				list.Add( CharacterManager.Instance.GetEffects("EF_ST_Combo01_Ball") );
				list.Add( key.isDownAttack );
				list.Add( key.isBlowAttack );
				list.Add( key.plusSpeed );
				if( MultiDungeonManager.Instance.IsDungeonPlaying )
					list.Add( MultiDungeonManager.Instance.GetAttackIDChainCombo( Job, comboIndex, comboNumber ) );
				StartCoroutine ( "DelayCreateGameobject", list );
			}	
		} else {
			playerEffect.PlayEffect( key.startAni2, key.Power, key.IsEffectExit, key.EffectExitTime / (AttackSpeed/1000.0f), key.isDownAttack, key.isBlowAttack, key.isStunAttack, key.isFrozenAttack, key.isBurnAttack, key.isSlowAttack, key.plusSpeed, out comboObj1, out comboObj2, key.SateRate, AttackSpeed );
		}
		
		if( key.startAni2 != Constants.ChainComboEnum.E_COMBO.DashAttack ) {
			AnimationPlayAndCrossFadeQueued ( fd.CharacterBaseJob.GetCrossFadeData((key.startAni2).ToString()));
		}

		// Each AI key stops health regeneration.
		playerHealth.StopRegen ();
	}

	/// <summary>
	/// Replaces the AI pool; Init calls it with false before any dash and magic removal.
	/// </summary>
	public void SetComboAnim( bool isDirection){
		aiComboList = ChainComboManager.Instance.GetFriendComboList( fd, isDirection );
	}


}
