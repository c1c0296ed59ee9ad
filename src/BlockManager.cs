/*
 * Controls the way forward to the next area. Two seconds after start it checks once per frame
 * whether every monster group has been cleared. When they are, it turns every wall into a passable
 * trigger, plays each wall effect's disappear clip and starts checking which branch the player has
 * entered. The first branch whose two BlockEvents have both set State is either reported to the
 * multi-dungeon manager or sealed behind the player, and the roads of all other branches are
 * hidden. Each coroutine polls by starting itself again by name after yielding a frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Block manager. 다음맵으로 가는 조건들을 체크하여 맵을 개방하고 몬스터 그룹이 모두 죽었는지등을 체크하여 맵이동을 제어하는 스크립트 이다...
/// </summary>
public class BlockManager : MonoBehaviour
{
	/// <summary>
	/// One entry per child of BlockRoot, holding [0] the Wall_Root block and [1] the Wall_Check
	/// block; WallCheck and EnemyDieCheck rely on this order.
	/// </summary>
	List<List<BlockEvent>> blockList = new List<List<BlockEvent>>();
	
	public Transform BlockRoot;
	
	void Awake()
	{
		int a = 0;
		for(int i = 0; i < BlockRoot.childCount; i++)
		{
			blockList.Add(new List<BlockEvent>());
			blockList[a].Add(BlockRoot.GetChild(i).FindChild("Wall_Root").GetComponent<BlockEvent>());
			blockList[a].Add(BlockRoot.GetChild(i).FindChild("Wall_Check").GetComponent<BlockEvent>());
			a++;
		}
	}
	
	public List<Transform> MonsterGroup = new List<Transform>();
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(2.0f);
		StartCoroutine("EnemyDieCheck");
	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Stops at the first branch, in list order, whose two blocks are both set, so cnt ends as that
	/// branch's index. If no branch qualifies, cnt equals blockList.Count, the road hiding is
	/// skipped, and the check repeats next frame. Example: with three branches and branch 1
	/// entered, cnt is 1, so the roads of branches 0 and 2 are hidden.
	/// </summary>
	IEnumerator WallCheck()
	{
		int cnt = 0;
		foreach(List<BlockEvent> list in blockList)
		{
			if(list[0].State && list[1].State)
			{
				// In a multiplayer dungeon the choice is only sent, and the coroutine ends without
				// sealing the wall or hiding any roads.
				if(NonCreateSingleton<MultiDungeonManager>.Instance.IsDungeonPlaying)
				{
					NonCreateSingleton<MultiDungeonManager>.Instance.SendMissionNewWorkChoiceFork(list[0], list[1]);
					yield break;
				}
				
				// Making Wall_Root solid again closes the chosen branch behind the player.
				list[0].collider.isTrigger = false;
				GameObject eff = list[0].transform.parent.FindChild("EF_Wall").gameObject;
				eff.SetActive(true);
				StartCoroutine("BlockAppear", eff);
				
				break;
			}
			cnt++;
		}

		if(cnt < blockList.Count)
		{
			for(int i = 0; i < blockList.Count; i++)
			{
				if(i != cnt)
				{
					blockList[i][0].transform.parent.FindChild("Road").gameObject.SetActive(false);
				}
			}
			
			yield break;
		}
		
		yield return null;

		StartCoroutine("WallCheck");
	}

	/// <summary>
	/// A group counts as cleared when every child is either empty, holds an event object the enemy
	/// manager doesn't know and that has no children, or holds a dead enemy on that object or on
	/// its first child. Example: three spawn points, two with dead enemies and one empty, give cnt2
	/// = 3 and the group counts as cleared.
	/// </summary>
	IEnumerator EnemyDieCheck()
	{
		int cnt = 0;
		
		foreach(Transform tf in MonsterGroup)
		{
			if(tf == null)
			{
				cnt++;
				continue;
			}
			
			int cnt2 = 0;
			
			for(int i = 0; i < tf.childCount; i++)
			{
				if(tf.GetChild(i).childCount > 0)
				{
					GameObject eventObj = tf.GetChild(i).GetChild(0).gameObject;
					
					if (EnemyManager.Instance.GetEnemy (eventObj) != null)
					{
						if (EnemyManager.Instance.GetEnemy (eventObj).m_AI.IsDie)
							cnt2++;
					}
					else if (eventObj.transform.childCount > 0)
					{
						eventObj = eventObj.transform.GetChild (0).gameObject;
						if (EnemyManager.Instance.GetEnemy (eventObj) != null && EnemyManager.Instance.GetEnemy (eventObj).m_AI.IsDie)
						{
							cnt2++;
						}
					}
					else
					{
						cnt2++;
					}
				}
				else
				{
					cnt2++;
				}
			}
			
			if(cnt2 == tf.childCount)
				cnt++;
		}
		
		// Null (destroyed) groups count as cleared.
		if(MonsterGroup.Count == cnt)
		{
			foreach(List<BlockEvent> list in blockList)
			{
				list[0].collider.isTrigger = true;
				GameObject eff = list[0].transform.parent.FindChild("EF_Wall").gameObject;
				StartCoroutine("BlockDisappear", eff);
			}
			
			StartCoroutine("WallCheck");
			
			yield break;
		}
		
		yield return null;
		
		StartCoroutine("EnemyDieCheck");
	}
	
	IEnumerator BlockAppear(GameObject go)
	{
		// Stops every running BlockDisappear on this manager so that none of them deactivates the
		// wall effect that was just shown again.
		StopCoroutine("BlockDisappear");
		go.animation.Play("EF_BlockRoot Appear");
		for (;;)
		{
			if (!go.animation.IsPlaying("EF_BlockRoot Appear"))
			{
				// Once the one-shot appear clip finishes, it switches to the EF_BlockRoot clip.
				go.animation.Play("EF_BlockRoot");
				break;
			}
			yield return null;
		}
	}
	
	IEnumerator BlockDisappear(GameObject go)
	{
		go.animation.Play("EF_BlockRoot Disappear");
		for (;;)
		{
			if (!go.animation.IsPlaying("EF_BlockRoot Disappear"))
			{
				// The effect object stays inactive until WallCheck activates it again.
				go.SetActive(false);
				break;
			}
			yield return null;
		}
	}
}
