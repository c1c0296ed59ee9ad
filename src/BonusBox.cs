/*
 * Registers with BonusManager on Awake; a hit while enabled and alive plays the open animation,
 * then Die unregisters it.
 */
using UnityEngine;

public class BonusBox : BonusBase {
	void Awake(){
		BonusManager.Instance.AddBonus(gameObject);
		
	}
	
	public override void onHit(){
		if(IsEnable && !IsDie)
		{
			animation.Play("Item_Open");			
			Die();
		}
	}
	
	public override void Die(){
		base.Die();
		BonusManager.Instance.RemoveBonus(gameObject);
	}
}
