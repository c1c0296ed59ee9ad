using UnityEngine;

using Sfs2X.Entities.Data;
using Script.UI.MessageBox;


/// <summary>
/// PvP Room Manager
/// </summary>
public class PvPTagManager : NonCreateSingleton<PvPTagManager>
{
	/// <summary>
	/// The items the match request took along; they are used once the match is found.
	/// </summary>
	private int itemAttackCount;
	private int itemDefenseCount;
	private int itemHPCount;

	void Awake()
	{

	}
	
	void Start()
	{
		AddEvent();
	}
	
	void OnDestroy()
	{
		RemvoeEvent();
	}
	
	public void SendMatchPvPTag( int userMaxCount, bool isVIP,
								int friendCID, int friendUID,
								int itemAttackCount, int itemDefenseCount,
		int itemHPCount)
	{
		this.itemAttackCount = itemAttackCount;
		this.itemDefenseCount = itemDefenseCount;
		this.itemHPCount = itemHPCount;

		SFSObject sendObject = SFSObject.NewInstance();
		sendObject.PutInt("1", userMaxCount);
		sendObject.PutByte("2", (byte)(isVIP ? 1 : 0));
		sendObject.PutInt("3", friendCID);
		sendObject.PutInt("4", friendUID);
		sendObject.PutInt("5", itemAttackCount);
		sendObject.PutInt("6", itemDefenseCount);
		sendObject.PutInt("7", itemHPCount);
		Protocol.REQUEST_MATCH_PVPTAG.Send(sendObject);
    }

	#region Network Events

	private void AddEvent()
	{
		Protocol.REQUEST_MATCH_PVPTAG.AddEvent(onMatchPvPTag);
		Protocol.RESULT_DUNGEON_MATCH_PVP.AddEvent(onResultDungeonMatchPvP);
    }


	private void RemvoeEvent()
	{
		Protocol.REQUEST_MATCH_PVPTAG.RemoveEvent(onMatchPvPTag);
		Protocol.RESULT_DUNGEON_MATCH_PVP.RemoveEvent(onResultDungeonMatchPvP);
	}

	private void onMatchPvPTag(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			MessageBoxUIManager.ShowOK(rCode.Message);
		}
	}

	/// <summary>
	/// The match is found: the items taken along are used, which tells the server this player is
	/// ready.
	/// </summary>
	private void onResultDungeonMatchPvP(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (isSuccess)
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.SendConsumeCashItemPvP(itemAttackCount > 0, itemDefenseCount > 0, itemHPCount > 0);
		}
	}
    #endregion
}
