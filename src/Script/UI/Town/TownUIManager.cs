/*
 * Sets up the town window when the town UI initializes. It shows all windows, subscribes the
 * window's inventory and achievement updates to their managers' events, and applies the current
 * new-item and new-achievement flags at once. destroy removes each handler, but only if its
 * manager still exists.
 */
using UnityEngine;
using Script.UI.Town;
using Script.UI.Base;
using Script.GameSystem.Manager;

namespace Script.UI.Town
{
	public class TownUIManager : UIManagerSingleton<TownUIManager>
	{
		//####################################
		// variable
		//####################################
		private TownWindow 	mTownWindow;

		//####################################
		// system function
		//####################################
		// 초기화
		protected override void init()
		{
			mTownWindow = GetWindow<TownWindow>();
			ShowWindowAll(true);

			// Each manager is used only if an instance exists. Its current flag is applied
			// immediately so the window is correct before the first event fires.
			if(InventoryManager.IsInatance)
			{
				InventoryManager.Instance.onUpdateInvenUI += mTownWindow.UpdateInventory;
				mTownWindow.UpdateInventory(InventoryManager.Instance.IsNewItem);
			}

			if (AchievementManager.IsInatance)
			{
				AchievementManager.Instance.onUpdateAchieveNew += mTownWindow.UpdateAchievement;
				mTownWindow.UpdateAchievement(AchievementManager.Instance.IsNewAchieve);
			}
		}

		// 종료
		protected override void destroy()
		{
			if(InventoryManager.IsInatance)
				InventoryManager.Instance.onUpdateInvenUI -= mTownWindow.UpdateInventory;

			if (AchievementManager.IsInatance)
				AchievementManager.Instance.onUpdateAchieveNew -= mTownWindow.UpdateAchievement;
		}
		
		protected override void __setVisible(bool visible){}
	}
}
