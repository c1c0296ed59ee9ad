using System.Linq;
using GameServer;
using Script.GameSystem.Manager;
using Script.Data.Enum;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
	public class BattleTests : GameTest
	{
		[Fact]
		public void Explore()
		{
			ServerCharacter c = toTown("battler", "Bea", setUp: ch => { ch.ActionPoint = 30; ch.BattlePoint = 5; });
			StageManager.Instance.StartMission(10101, E_StageBuffType.None);
			waitUntil(() => LoadingManager.loadedLevelName == "Ch01_S01" && !LoadingManager.IsVisible);
			Engine.Step(60);
			System.Console.WriteLine("PLAYER " + CharacterManager.Instance.PlayerTransform.position + " enemies " + EnemyManager.Instance.GetEnemyCount);
			for (int i = 0; i < 200; i++)
			{
				Player.Program.Run("click UI Root/Control UI/ControlWindow/Widget/BtnBattle/BtnA");
				System.Console.WriteLine("PLAYER " + CharacterManager.Instance.PlayerTransform.position + " hp " + CharacterManager.Instance.m_PlayerHealth.CurHealth + " enemies " + (EnemyManager.Instance == null ? -1 : EnemyManager.Instance.GetEnemyCount) + " scene " + LoadingManager.loadedLevelName);
				if (EnemyManager.Instance != null) foreach (var e in EnemyManager.Instance.EnableEnemyList) System.Console.WriteLine("  E " + e.m_GameObject.name + " " + e.m_Transform.position + " hp " + e.m_EnemyHealth.CurrentHP);
				if (EnemyManager.Instance == null || EnemyManager.Instance.GetEnemyCount == 0) break;
			}
			waitUntil(() => active("UI Root/StageResult UI/StageRewardWindow/Widget/Cards/Card0/Back") && GameObject.Find("UI Root/StageResult UI/StageRewardWindow/Widget/Cards/Card0/Back").GetComponent<Collider2D>().enabled);
			click("UI Root/StageResult UI/StageRewardWindow/Widget/Cards/Card0/Back");
			Engine.Step(200);
			System.Console.WriteLine("VIEW " + active("UI Root/StageResult UI/StageRewardWindow/Widget/BtnViewResult"));
			click("UI Root/StageResult UI/StageRewardWindow/Widget/BtnViewResult");
			Engine.Step(200);
			foreach (var e in Engine.Errors) System.Console.WriteLine("ERR " + e);
			Player.Program.Run("tree");
		}
	}
}
