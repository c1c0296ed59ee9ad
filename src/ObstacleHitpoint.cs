/*
 * A hit-counting obstacle. Each player hit, however strong, removes one from hitPoint, blinks the
 * materials and plays a hit sound. When the count reaches zero, Die destroys the Obstacle
 * component, spawns Effect, waits for the "Die" clip and removes the object from EnemyManager.
 * MultiDamage instead sets the count and the death state directly from its caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObstacleHitpoint : ObstacleHitpointBase {

	public GameObject Effect;

	Obstacle obs;
	ObstacleSound obs_Sound;

	void Awake()
	{
		myGameObject = gameObject;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Materials are gathered in Start, so a hit that lands before Start blinks nothing.
		matList.Clear();
		foreach(Renderer render in GetComponentsInChildren<Renderer>())
		{
			matList.Add(render.material);
		}
		
		foreach(Material mat in matList)
		{
			mat.SetColor("_Color", Color.black);
		}
		
		obs = GetComponent<Obstacle>();
		obs_Sound = GetComponent<ObstacleSound>();
	}
	/// <summary>
	/// -1 makes Damage ignore the obstacle; a value of 3 means three hits and then Die.
	/// </summary>
	[SerializeField] private int hitPoint = -1;
	public int GetHitPoint
	{
		get {
			return hitPoint;
		}
	}

  List<Material> matList = new List<Material>();
  public override void Damage(PlayerAttack playerAttack, FriendData fd, int attackID = 0, int attackLevel = 0)
	{
    if (hitPoint != -1 && !isDie)
		{
			StartCoroutine("DmgBlink");
			if(hitPoint > 0) {
				--hitPoint;
			}
			if(hitPoint == 0)
			{
				isDie = true;
				StartCoroutine("Die");
			}
		}
	}

	public void MultiDamage(int curHitPoint, bool IsDead)
	{
		// Once dead, further updates are dropped, so Die runs only once.
		if(isDie) return;

		StartCoroutine("DmgBlink");
		// The given count is stored as is, and death follows IsDead rather than the count.
		hitPoint = curHitPoint;
		isDie = IsDead;
		if(isDie)
		{
			StartCoroutine("Die");
		}
	}

  public override void Damage(EnemyAttack enemyAttack)
	{
		
	}

  IEnumerator DmgBlink()
	{
		if (obs_Sound != null)
		{
			obs_Sound.HitObstacle();
		}
		foreach(Material mat in matList)
		{
			mat.SetColor("_Color", Color.black);
		}
		float color = 0;
		int phase = 0;

		while(true)
		{
			switch(phase)
			{
			case 0:
				color += 15.0f * Time.deltaTime;
				if(color > 1.0f)
				{
					phase = 1;
				}
				break;
			case 1:
				color -= 15.0f * Time.deltaTime;
				if(color < 0.0f)
				{
					foreach(Material mat in matList)
					{
						mat.SetColor("_Color", Color.black);
					}
					yield break;
				}
				break;
			}

			foreach(Material mat in matList)
			{
				mat.SetColor("_Color", new Color(color, color, color));
			}
			yield return null;
		}
	}

  private IEnumerator Die()
	{
		if (obs != null)
		{
			// Only the Obstacle component is destroyed; the GameObject stays active after it
			// leaves EnemyManager.
			Destroy (obs);
		}

		if(Effect != null)
		{
			Instantiate(Effect, transform.position, Quaternion.identity);
		}
		if(animation != null)
		{
			animation.Stop();
			if(animation["Die"] != null)
			{
				animation.Play("Die");
				while(true) {
					if(!animation.isPlaying) {
						EnemyManager.Instance.RemoveEnemy(gameObject);
						break;
					}

					yield return null;
				}
			}
			else
			{
				EnemyManager.Instance.RemoveEnemy(gameObject);
			}
		}
		else
		{
			EnemyManager.Instance.RemoveEnemy(gameObject);
		}
	}
}
