using UnityEngine;
using Sfs2X.Entities.Data;
using Script.UI.Base;
using Script.UI.Battle;
using Script.UI.StageResult;

/// <summary>
/// 하루살이의 숲 스테이지 오브젝트들 관리
/// (배치 몬스터 생성2 참조)
/// </summary>
public class InfinityForestManager : NonCreateSingleton<InfinityForestManager>
{
	/// <summary>
	/// Where the next waves come: a child for each position of the stage's monster table, named by
	/// its number.
	/// </summary>
	public Transform MonsterPositions;

	private int wave = 1;
	private int score;
	private int gold;

	void Start()
	{
		EnemyManager.Instance.onAllEnemyDied += onWaveClear;
		CharacterManager.Instance.m_PlayerHealth.onPlayerDie += onPlayerDie;
		Protocol.INFINITY_FOREST_WAVE.AddEvent(onInfinityForestWave);
	}

	void OnDestroy()
	{
		if (EnemyManager.Instance != null)
			EnemyManager.Instance.onAllEnemyDied -= onWaveClear;
		if (CharacterManager.Instance != null)
			CharacterManager.Instance.m_PlayerHealth.onPlayerDie -= onPlayerDie;
		Protocol.INFINITY_FOREST_WAVE.RemoveEvent(onInfinityForestWave);
	}

	/// <summary>
	/// The wave's last monster is down: the server counts the wave.
	/// </summary>
	private void onWaveClear()
	{
		SFSObject sfsObject = SFSObject.NewInstance();
		sfsObject.PutShort("1", (short)wave);
		Protocol.INFINITY_FOREST_WAVE.Send(sfsObject);
	}

	/// <summary>
	/// The run's points and gold so far come back; the next wave starts at the stage's places.
	/// </summary>
	private void onInfinityForestWave(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
			return;

		score = sfsObject.GetInt("1");
		gold = sfsObject.GetInt("2");
		wave++;

		BattleUIManager battleUI = UIManagerSingleton<BattleUIManager>.Instance;
		battleUI.GetWindow<BattleGainInfoWindow>().onGainPoint(score);
		battleUI.GetWindow<BattleGainInfoWindow>().onNowWave(wave);
		battleUI.InfinityWave(wave);

		foreach (Transform position in MonsterPositions)
			EnemyManager.Instance.CreateMonster(position, int.Parse(position.name), true);
	}

	/// <summary>
	/// The run ends with the player's death: the result shows the wave reached.
	/// </summary>
	private void onPlayerDie(bool isDie)
	{
		if (isDie)
			StageResultUIManager.CreateUI(instance => instance.ResultInfinityForest((short)wave, score, gold));
	}
}
