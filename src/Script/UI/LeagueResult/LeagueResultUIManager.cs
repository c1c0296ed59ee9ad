/*
 * Creates and closes the league result screen. CreateUI passes the result data to
 * LeagueResultWindow once the instance exists, and stores a callback that destroy invokes when the
 * screen is closed.
 */
using System;
using Script.UI.Base;
using Script.Data.Enum;

namespace Script.UI.LeagueResult {

	/// <summary>
	/// 리그 결과창 매니저
	/// </summary>
	public class LeagueResultUIManager : UIManagerSingleton<LeagueResultUIManager> {

		/// <summary>
		/// The type of the result.
		/// 결과 타입
		/// </summary>
		public enum E_LeagueResult {
			Win,	// 승리
			Lose,	// 패배
		}

		private E_LeagueResult ResultType;

		private Action onDetoryUI = null;

		protected override void init ()
		{	
			// Shows the result window as soon as the manager initializes; its data is set in the
			// CreateUI callback.
			GetWindow<LeagueResultWindow>().ShowWindow();
		}

		protected override void destroy ()
		{
			if(onDetoryUI != null) {
				onDetoryUI();
			}
		}

		protected override void __setVisible (bool visible)
		{
		}

		public static void CreateUI(E_LeagueResult resultType, int totalPoint, int getGold, E_LeagueGradeType leageGrade, Action onDestoryUI) {
			// Setting the data and callback inside the creation callback ties them to the new
			// instance, so they are available when destroy later runs.
			CreateUI((instance)=>{
				instance.GetWindow<LeagueResultWindow>().SetData(resultType, totalPoint, getGold, leageGrade);
				instance.onDetoryUI = onDestoryUI;
			});
		}
	}
}
