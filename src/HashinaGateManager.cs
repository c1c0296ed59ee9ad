/*
 * Keeps gates shut while monster groups live and reopens them once all are dead. EnemyDieCheck
 * polls once a frame by restarting itself until every group in MonsterGroup is dead or null. It
 * then opens every gate and starts GateCheck, which polls until the first gate whose root and
 * check BlockEvents both report State, closes that gate's door and stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HashinaGateManager : MonoBehaviour {

	public Transform	GateRoot;
	public List<Transform> MonsterGroup = new List<Transform>();

	/// <summary>
	/// Each entry holds the gate's "Gate_Root" BlockEvent at index 0 and its "Gate_Check" at index
	/// 1; GateCheck and EnemyDieCheck rely on this order.
	/// </summary>
	List<List<BlockEvent>> gateList = new List<List<BlockEvent>>();
	// Use this for initialization
	void Awake () {
		int cnt = 0;
		for(int i=0;i<GateRoot.childCount;i++)
		{
			gateList.Add(new List<BlockEvent>());
			gateList[cnt].Add(GateRoot.GetChild(i).FindChild("Gate_Root").GetComponent<BlockEvent>());
			gateList[cnt].Add(GateRoot.GetChild(i).FindChild("Gate_Check").GetComponent<BlockEvent>());
			cnt++;
		}
	}

	void Start(){
		StartCoroutine("EnemyDieCheck");
	}

	void OnDestroy () {
		StopAllCoroutines();
	}

	IEnumerator GateCheck(){
		int cnt = 0;
		foreach(List<BlockEvent> list in gateList){
			
			if(list[0].State && list[1].State)
			{
				list[0].collider.isTrigger = false;
				GameObject go = list[0].transform.parent.FindChild("B_Door").gameObject;
				go.SetActive(true);
				StartCoroutine("GateAppear",go);
				break;
			}
			cnt++;
		}

		// cnt is below the count only when the loop broke on a matching gate, so polling stops
		// there.
		if(cnt < gateList.Count)
			yield break;
		yield return null;
		StartCoroutine("GateCheck");
	}

	IEnumerator EnemyDieCheck(){
		int cnt = 0;
		foreach(Transform tf in MonsterGroup)
		{
			if(tf == null )
			{
				cnt++;
				continue;
			}
			// Counts the group's dead or empty children: the enemy is looked up at a child's first
			// child, then one level deeper, and a child with nothing to look up counts as dead.
			int cnt2 = 0;
			for(int i=0;i<tf.childCount;i++)
			{
				if(tf.GetChild(i).childCount > 0)
				{
					GameObject go = tf.GetChild(i).GetChild(0).gameObject;
					if(EnemyManager.Instance.GetEnemy(go) != null)
					{
						if(EnemyManager.Instance.GetEnemy(go).m_AI.IsDie)
							cnt2++;
					}
					else if(go.transform.childCount > 0)
					{
						go = go.transform.GetChild(0).gameObject;
						if( EnemyManager.Instance.GetEnemy(go) != null)
						{
							if(EnemyManager.Instance.GetEnemy(go).m_AI.IsDie)
								cnt2++;
						}
						
					}
					else
						cnt2++;
					
				}
				else
					cnt2++;
			}
			if(cnt2 == tf.childCount)
				cnt++;
		}

		// Null groups are counted as dead, so a destroyed group does not keep this from
		// matching.
		if(MonsterGroup.Count == cnt)
		{
			foreach(List<BlockEvent> list in gateList){
				// With isTrigger on, the gate root no longer blocks movement physically.
				list[0].collider.isTrigger = true;
				GameObject go = list[0].transform.parent.FindChild("B_Door").gameObject;
				StartCoroutine("GateDisappear",go);
			}


			StartCoroutine("GateCheck");
			yield break;
		}
		yield return null;
		StartCoroutine("EnemyDieCheck");
	}

	IEnumerator GateAppear(GameObject go){
		// Stops a running open coroutine so it cannot deactivate the door that is now closing.
		StopCoroutine("GateDisappear");
		go.animation.Play("EF_GateClose");
		SoundManager.Instance.PlayEffect("Effect/Etc/SkyGate_03");
		yield return null;
	}

	IEnumerator GateDisappear(GameObject go){
		go.animation.Play("EF_GateOpen");
		SoundManager.Instance.PlayEffect("Effect/Etc/SkyGate_01");
		while(true)
		{
			if(!go.animation.IsPlaying("EF_GateOpen"))
			{
				go.SetActive(false);
				break;
			}
			yield return null;
		}
	}
}
