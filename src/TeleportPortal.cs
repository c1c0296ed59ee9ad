/*
 * A portal that moves the player to targetPortal's position. With no preWall, it plays its
 * animation from the start. Otherwise it stays hidden with its collider off until preWall reports
 * IsEnd, then appears, turns on its collider and drifts upward. When a Player enters, it pauses
 * the game, fades the main camera out and in, moves the player and unpauses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeleportPortal : TargetAbleBase
{
    #region member Variable	
	
	[SerializeField]
	private Transform targetPortal = null;
	
	/// <summary>
	/// Gets the target portal.
	/// </summary>
	public Transform TargetPortal{
		get { return targetPortal;}
	}
	
	[SerializeField]
	private WallTrigger preWall = null;
	
	
    private GameObject myGameObject = null;
    private Animation myAnimation = null;
	
	private List<GameObject> portalChildList = new List<GameObject>();
	
	
	/// <summary>
	/// Cleared on the first player entry; IsTargetAble returns it, so the portal can be targeted
	/// only until it is used.
	/// </summary>
	private bool isFirst = true;
    #endregion member Variable

    void Start()
    {
		myGameObject = gameObject;
		myAnimation = animation;
		
		if(rigidbody == null)
		{
			Rigidbody _rigidbody = myGameObject.AddComponent<Rigidbody>();
			_rigidbody.isKinematic = true;
		}
	
        for (int i = 0; i < transform.childCount; ++i)
        {
            this.portalChildList.Add(transform.GetChild(i).gameObject);
        }
		
		if(preWall == null)
			myAnimation.Play("EF_Portal");
		else
		{
			PortalOff();
			StartCoroutine("checkPreWall");
		}
    }
	
	void OnTriggerEnter(Collider col){
		if(col.tag == "Player" )
		{
			StartCoroutine(smoothMove(targetPortal.position,col.transform));
			CharacterManager.Instance.GamePause(true);
			isFirst = false;
		}
	}
	
	
	IEnumerator smoothMove(Vector3 postion,Transform targetTF)
	{
		// Needs a SceneDarkAlpha under the main camera; it is scaled up and moved to the "All
		// Camera View" layer before the fade.
		Animation dark = Camera.main.animation;
		SceneDarkAlpha alpha = Camera.main.GetComponentInChildren<SceneDarkAlpha>();
		alpha.transform.localScale = new Vector3(10,10,1);
		alpha.gameObject.layer = LayerMask.NameToLayer("All Camera View");
		dark.Play("00_CameraFadeIn");
		
		// One second of fade, then the move, then one more second before unpausing; each trigger
		// entry starts its own run.
		yield return new WaitForSeconds(1);
		targetTF.position = targetPortal.position;

		dark.Play("00_CameraFadeOut");
		yield return new WaitForSeconds(1);		
		
		CharacterManager.Instance.GamePause(false);
	}
	
	IEnumerator checkPreWall()
	{
		while(!preWall.IsEnd)
			yield return null;
			
		PortalOn();
		// The collider stays off until the appear clip ends, so the player cannot enter while the
		// portal is appearing.
		while(animation.IsPlaying("EF_Portal Appear"))
			yield return null;
		collider.enabled = true;
		iTween.MoveAdd(myGameObject,iTween.Hash("y",0.01,"easetype",iTween.EaseType.linear,"time",50));
		
	}
    private void PortalOn()
    {
		foreach (GameObject go in portalChildList)
            go.SetActive(true);
        myAnimation.Play("EF_Portal Appear");
		// Queues "EF_Portal" to play after the appear clip finishes.
		myAnimation.PlayQueued("EF_Portal");
    }
	
	private void PortalOff()
    {
		foreach (GameObject go in portalChildList)
            go.SetActive(false);
        myAnimation.Stop();
		collider.enabled = false;
    }
	
    #region StateMachine Fuction
	public override bool IsTargetAble() { return isFirst; }

	public override bool IsAttackAble() 		{ return false; }

	protected override E_TargetType GetMyType() 		{ return E_TargetType.Portal; }

    #endregion
}
