/*
 * Gathers the BlackPortal children and the PlayerLifeObject below it and controls an optional
 * block effect. StartPortal opens every portal and shows the block with appear then loop
 * animations. Each portal reports its death through DiePortal, and once none remain the block
 * plays its disappear animation and its collider is turned off.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.GameSystem.Manager;

public class BlackPortalGroup : MonoBehaviour {
	
	Transform myTransform;
	
	List<BlackPortal> portalList = new List<BlackPortal>();
	public List<BlackPortal> PortalList{
		get{
			return portalList;
		}
	}
	
	Animation blockAni = null;
	
	GameObject blockGO = null;
	
	Collider blockCollider = null;
	
	public PlayerLifeObject m_PlayerLifeObject {
        get;
        private set;
    }
	
	const string AppearAniName = "EF_BlockRoot Appear";
	const string LoopAniName = "EF_BlockRoot";
	const string DisAppearAniName = "EF_BlockRoot Disappear";
	
	void Awake(){
		myTransform = transform;
		
		foreach(BlackPortal portal in GetComponentsInChildren<BlackPortal>()){
			portalList.Add(portal);
		}
		
		m_PlayerLifeObject = GetComponentInChildren<PlayerLifeObject>();
		
		Transform effBlockTF = myTransform.FindChild("EF_Block Result");
		
		if(effBlockTF != null){		
			blockGO = effBlockTF.gameObject;
			
			blockAni = blockGO.GetComponentInChildren<Animation>();
			blockCollider = blockGO.GetComponentInChildren<Collider>();
			 
			// The block stays hidden until StartPortal.
			blockGO.SetActive(false);
		}
	}
	
	void aniAppear(){
		if(blockGO != null){
			blockGO.SetActive(true);
			
			blockAni.Play(AppearAniName);
			blockAni.PlayQueued(LoopAniName);
		}
	}
	
	void aniDisAppear(){
		if(blockGO != null){		
			blockAni.Stop();
			blockAni.Play(DisAppearAniName);
			blockCollider.enabled = false;
		}
	}
	
	public void StartPortal(){
		for(int i=0; i<portalList.Count; i++){
			portalList[i].StartPortal();
		}
		
		aniAppear();
	}
	
	public void DiePortal(BlackPortal portal){
		// Unknown or repeated portals are ignored, so each portal lowers the count only once.
		if(portalList.Contains(portal)){
			portalList.Remove(portal);
		}
		
		if(portalList.Count == 0){
			aniDisAppear();
		}
	}
}
