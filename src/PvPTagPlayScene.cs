/*
 * Places every character in a tag PvP match once MultiDungeonManager reports that the dungeon has
 * loaded. Spawn points tagged "PlayerPosition" are sorted, active characters take them in order,
 * and inactive characters are moved far away. Awake subscribes the load handler and OnDestroy
 * unsubscribes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPTagPlayScene : MonoBehaviour
{
	void Awake()
	{
		NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent += onDungeonLoadCompleteEvent;
	}
	
	void OnDestroy()
	{
		// This check lets unsubscribing be skipped when the manager no longer exists.
		if (NonCreateSingleton<MultiDungeonManager>.Instance != null)
		{
			NonCreateSingleton<MultiDungeonManager>.Instance.OnDungeonLoadCompleteEvent -= onDungeonLoadCompleteEvent;
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}


	private void onDungeonLoadCompleteEvent(ResultCode rCode)
	{
		SetPosition();
	}

	private void SetPosition()
	{
		Constants.Log("SetPosition:", NonCreateSingleton<MultiDungeonManager>.Instance.UserMaxCount);
		// 캐릭 포지션 설정
		string playerPositionTag = "PlayerPosition";
		GameObject[] playerPosition = GameObject.FindGameObjectsWithTag(playerPositionTag);
		// Sorting by name length, then ordinally, puts PlayerPosition2 before PlayerPosition10,
		// matching numeric order.
		System.Array.Sort(playerPosition, (a, b) => a.name.Length != b.name.Length ? a.name.Length.CompareTo(b.name.Length) : string.CompareOrdinal(a.name, b.name));
		List<Multi.Object.PvPTagCharInfo> mainList = NonCreateSingleton<MultiDungeonManager>.Instance.GetPvPTagCharInfoAll();
		int userMaxCount = NonCreateSingleton<MultiDungeonManager>.Instance.UserMaxCount;
		// Uses integer division: 6 entries with 2 users expects 3 spawn points. A mismatch is only
		// logged.
		if (mainList.Count / userMaxCount != playerPosition.Length)
		{
			Constants.LogError("ERROR!! PvPTagPlayScene.SetPosition()");
		}
		Constants.Log("mainList.Count:", mainList.Count / userMaxCount, " playerPosition.Leng:", playerPosition.Length);
		// 소팅 된 순서대로
		int activeIndex = 0;
		for (int i = 0; i < mainList.Count; i++)
		{
			int charIndex = mainList[i].CharIndex;
			int cid = mainList[i].Cid;
      Transform playerTransform = null;
			// The local player's character is matched by CharIndex and uses the local player
			// transform.
			if (charIndex == NonCreateSingleton<MultiDungeonManager>.Instance.PlayerPvPTagCharInfo.CharIndex)
			{
				playerTransform = CharacterManager.Instance.PlayerTransform;
			}
			else
			{
				Multi.Object.MultiCharacter mChar = NonCreateSingleton<MultiDungeonManager>.Instance.GetMultiCharacterData(charIndex);
				// Remote characters without FriendData are skipped.
				if(mChar.FriendData == null) continue;
				playerTransform = mChar.FriendData.transform;
			}
			
			if(playerTransform == null)
			{
        Constants.LogError("ERROR!!  SetPosition playerTransform NULL!");
			}
			
			playerTransform.GetComponent<PlayerAttack>().IsPVP = true;
			
			// An active character needs the next spawn point to be named PlayerPosition plus
			// activeIndex+1. Otherwise an error is logged, activeIndex stays the same, and the
			// next active character checks the same point.
			if (mainList[i].IsActive)
			{
				// 모두 테그 존
				if (playerPosition[activeIndex].name.Equals(playerPositionTag + (activeIndex + 1).ToString()))
				{
					Transform pp_tf = playerPosition[activeIndex].transform;
					playerTransform.parent = pp_tf;
					playerTransform.localPosition = Vector3.zero;
					playerTransform.localRotation = Quaternion.identity;
					// Parenting to the spawn point and zeroing the local pose copies its position
					// and rotation. Reparenting to its parent keeps that world pose, because
					// assigning a parent preserves the world transform.
					playerTransform.parent = pp_tf.parent;
					Constants.Log("Active SetPosition:", cid, " : ", charIndex);
					activeIndex++;
				}
				else
				{
					Constants.LogError("ERROR!!  SetPosition PlayerPosition Name Error!!:", playerPosition[activeIndex].name);
				}
			}
			else
			{
				// 비활성화 시킴. 난 테그 존을 사용하지 않음.
				playerTransform.position = new Vector3(-5000f, -5000f, -5000f);
				// Inactive characters are parked at -5000 on every axis, away from play.
				playerTransform.localRotation = Quaternion.identity;
				Constants.Log("DeActive SetPosition:", cid, " : ", charIndex);
			}
		}
	}
}
