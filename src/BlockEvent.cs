/*
 * Marks a block's trigger volume. The first player to enter sets State, which stays set, while
 * PlayerState tracks whether a player is inside right now. The block also stops its own collider
 * from colliding with the shared AI player and with any collider the pet manager passes through
 * its event. It applies this again each time those sources raise their events.
 */
using UnityEngine;

public class BlockEvent : MonoBehaviour
{
	/// <summary>
	/// Set on the first player entry and never cleared here, so it records that a player has been
	/// inside at some point.
	/// </summary>
	public bool State;
	public bool PlayerState;
	
	/// <summary>
	/// Shared by every block; while it is null, no AI player subscription or collision ignoring
	/// takes place.
	/// </summary>
	public static PlayerAI playerAI;
	public static Transform tfPlayerAI;
	
	void Start()
	{
		if(playerAI != null)
		{
			tfPlayerAI = playerAI.transform;
			
			IgnoreCollision();
			
			// Subscribes in Start and again in OnEnable, so any earlier registration is removed
			// first to keep the handler registered once.
			playerAI.blockIgnore -= new PlayerAI.BlockIgnore(IgnoreCollision);
			playerAI.blockIgnore += new PlayerAI.BlockIgnore(IgnoreCollision);
		}
	}
	
	void OnEnable()
	{
		// OnEnable also runs before Start, so on first activation the handler is added here and
		// then removed and re-added in Start.
		if(playerAI != null)
		{
			IgnoreCollision();
			playerAI.blockIgnore += new PlayerAI.BlockIgnore(IgnoreCollision);
		}
		NonCreateSingleton<PetManager>.Instance.OnBlockIgnore += new PetManager.BlockIgnoreEvent(IgnoreCollision);
		NonCreateSingleton<PetManager>.Instance.SetIgnoreCollider(collider);
	}
	
	void OnDisable()
	{
		if(playerAI != null)
			playerAI.blockIgnore -= new PlayerAI.BlockIgnore(IgnoreCollision);
		if (NonCreateSingleton<PetManager>.Instance != null)
			NonCreateSingleton<PetManager>.Instance.OnBlockIgnore -= new PetManager.BlockIgnoreEvent(IgnoreCollision);
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
		{
			State = true;
			PlayerState = true;
		}
	}
	
	void OnTriggerExit(Collider col)
	{
		// Only PlayerState is cleared on exit; State keeps its latched value.
		if(col.tag == "Player")
		{
			PlayerState = false;
		}
	}
	
	/// <summary>
	/// Reads the static playerAI when the event fires, not when the handler was added.
	/// </summary>
	void IgnoreCollision()
	{
		Physics.IgnoreCollision(playerAI.collider, collider);
	}
	void IgnoreCollision(Collider col)
	{
		Physics.IgnoreCollision(col, collider);
	}
}
