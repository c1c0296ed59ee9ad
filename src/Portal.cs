/*
 * A stage exit portal that stays hidden until its condition holds, then appears. AllEnemyDieCheck
 * polls once a frame by restarting itself: bonus stages need no bonus objects left and all enemies
 * dead, infinity stages need the InfinityTowerType instance missing or clear, and other stages
 * need all enemies dead. In a multi-dungeon game it never turns on. When a Player enters, a
 * mission dungeon gets a next-zone message; otherwise the portal sound plays once, after any
 * dialog has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Portal : TargetAbleBase
{
    #region member Variable	
	public string NextStage = string.Empty;
	public bool IsBonus = false;
	public bool IsInfinity = false;
	
    private GameObject myGameObject = null;
    private Animation myAnimation = null;
	
	/// <summary>
	/// Cleared after the sound plays, so later entries do nothing; mission dungeon entries return
	/// earlier and never clear it.
	/// </summary>
	private bool once =true;
	
	private List<GameObject> portalChildList = new List<GameObject>();
    #endregion member Variable

    void Start()
    {
		myGameObject = gameObject;
		myAnimation = animation;
		
		// Adds a kinematic rigidbody if there is none, so the portal has one without being moved
		// by physics.
		if(rigidbody == null)
		{
			Rigidbody _rigidbody = myGameObject.AddComponent<Rigidbody>();
			_rigidbody.isKinematic = true;
		}
		
        for (int i = 0; i < transform.childCount; ++i)
        {
            this.portalChildList.Add(transform.GetChild(i).gameObject);
        }
        
        // Children are collected first so PortalOff can hide them; the collider stays off until
        // PortalOn.
        PortalOff();
		
		StartCoroutine("AllEnemyDieCheck");
    }
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player" && once)
		{
			if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying && NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.Mission){
				NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionNewtrokNextZone(transform);
				return;
			}
				
			
			if(DialogManager.Instance && !DialogManager.Instance.IsEndDialog)
				return;
			
			SoundManager.Instance.PlayEffect("Effect/Etc/Portal" );
			once = false;
		}
	}
	
    private void PortalOn()
    {
		foreach (GameObject go in portalChildList)
            go.SetActive(true);
        myAnimation.Play("EF_Portal Appear");
		this.collider.enabled = true;
		StartCoroutine("PortalAnimation");
		
		// Drifts the portal up by 0.01 over 50 seconds at a constant rate.
		iTween.MoveAdd(myGameObject,iTween.Hash("y",0.01,"easetype",iTween.EaseType.linear,"time",50));
    }
	
	private void PortalOff()
    {		
		foreach (GameObject go in portalChildList)
            go.SetActive(false);
        myAnimation.Stop();
		collider.enabled = false;
    }
	
    #region StateMachine Fuction
	public override bool IsTargetAble() { return myAnimation.IsPlaying("EF_Portal") || myAnimation.IsPlaying("EF_Portal Appear"); }

	public override bool IsAttackAble() 		{ return false; }

	protected override E_TargetType GetMyType() 		{ return E_TargetType.Portal; }

    #endregion

    #region CoRoutine
	private IEnumerator AllEnemyDieCheck(){
		if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
			yield break;
			
		if(IsBonus)
		{
			if(BonusManager.Instance.BonusObjectList.Count == 0 && EnemyManager.Instance.IsAllEnemyDie)
			{
				PortalOn();
				yield break;
			}
		}
		else if(IsInfinity)
		{
			if(NonCreateSingleton<InfinityTowerType>.Instance== null ||  NonCreateSingleton<InfinityTowerType>.Instance.IsClear)
			{
				PortalOn();
				yield break;
			}
		}
		else if(EnemyManager.Instance.IsAllEnemyDie)
		{
			PortalOn();
			yield break;
		}
		
		yield return null;
		StartCoroutine("AllEnemyDieCheck");
	}
	
	private IEnumerator PortalAnimation()
	{
		// Waits a frame at a time until the appear clip ends, then plays "EF_Portal".
		if(!myAnimation.IsPlaying("EF_Portal Appear")){
			myAnimation.Play("EF_Portal");
			yield break;
		}
		
		
		yield return null;
		StartCoroutine("PortalAnimation");
	}
    #endregion CoRoutine
}
