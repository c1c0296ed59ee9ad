/*
 * Base state for bonus objects: a dead flag and an enabled flag, with empty virtual hooks that
 * subclasses override.
 */
using UnityEngine;

public class BonusBase : MonoBehaviour {
	[SerializeField] protected bool isDie;
	
	[SerializeField] protected bool isEnable = true;
	
	
	public bool IsDie{ get {return isDie;}}
	public bool IsEnable{ get {return isEnable;}}
	
	public virtual void onHit(){ }
	
	public virtual void Disable(){}
	public virtual void Enable(){}
	
	public virtual void Die(){ isDie = true;}
	
}
