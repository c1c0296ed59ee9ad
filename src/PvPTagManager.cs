/*
 * Singleton that declares the PvP tag match request and event hooks. Every method body here is
 * empty, so calling them has no effect.
 */
using UnityEngine;

using Sfs2X.Entities.Data;


/// <summary>
/// PvP Room Manager
/// </summary>
public class PvPTagManager : NonCreateSingleton<PvPTagManager>
{
	void Awake()
	{

	}
	
	void Start()
	{
	}
	
	void OnDestroy()
	{
	}
	
	public void SendMatchPvPTag( int userMaxCount, bool isVIP,
								int friendCID, int friendUID,
								int itemAttackCount, int itemDefenseCount,
		int itemHPCount)
	{
        
    }

	#region Network Events

	private void AddEvent()
	{

    }


	private void RemvoeEvent()
	{
	}
    #endregion
}
