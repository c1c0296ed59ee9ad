/*
 * A bonus statue that reports hits to BonusManager; Disable shows a wall effect child and widens
 * the collider, and Enable hides the wall and shrinks the collider.
 */
using UnityEngine;

public class BonusStatue : BonusBase {
	
	private GameObject efWall = null;
	private CapsuleCollider capCollider = null;
	public GameObject ballLight = null;
	
	void Awake(){
		capCollider = GetComponent<CapsuleCollider>();
		// Needs a child with this exact name; Awake then calls Enable, so statues start enabled.
		efWall = transform.FindChild("EF_Wall Column").gameObject;
		Enable();
	}
	
	public override void onHit(){
		if(IsEnable && !IsDie)
		{
			BonusManager.Instance.onHitTarget(gameObject);
			Die();
		}
	}
	
	public override void Disable(){
		
		isEnable = false;
		efWall.SetActive(true);
		
		capCollider.radius = 1.0f;
	}
	
	public override void Enable(){
		isEnable = true;
		efWall.SetActive(false);
		
		capCollider.radius = 0.3f;
	}
	
	public override void Die(){
		base.Die();
		
		ballLight.SetActive(false);
		animation.Play("Statue_Die");
	}
}
