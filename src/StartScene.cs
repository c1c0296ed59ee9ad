/*
 * Sets up the boot scene. It reads a set of static members, initializes the UI manager, caps the
 * frame rate, reapplies the saved town graphics mode, disables screen sleep and calls
 * MDNManager.GetMdn. LoadTitle then moves on to the ManagerLoading level.
 */
using UnityEngine;

public class StartScene : MonoBehaviour 
{
	void Awake()
	{
		bool flag = false;
		// Each line reads a static member of a type; flag keeps only the last comparison, and that
		// result is what gets logged.
		flag = DataUnit.BOOLEAN != null;
		flag = Protocol.ACCOUNT_DROP != null;
		flag = ResultCode.ACCEPT_INVITE_FAIL_NOT_ROOM != null;
		flag = Constants.AssetBundle.AssetBundleNames.Data != null;
		flag = Issue.TUTORIAL_TEST != null;
		flag = Script.Data.Enum.ItemOptionType.ACCURACY_PER != null;
		flag = Script.Data.Enum.ItemPos.ARMOR != null;
		flag = Script.Data.Enum.ItemType.ARMOR != null;
		flag = Script.Data.Enum.SkillUpgradeType.SCOPE_LEVEL != null;
		flag = ResultCode.ACCEPT_INVITE_FAIL_NOT_ROOM != null;
		flag = Script.Data.Enum.BasisType.BASIS_ITEM_ID != null;
		flag = Script.GameSystem.Manager.CreateType.Armor != null;
		flag = Script.GameSystem.Manager.PlayerType.Player != null;
		flag = Script.UI.Base.UIType.TitleUIManager != null;
		flag = Script.Data.Enum.VIPBenefitsType.NONE_BENEFITS != null;
		flag = Script.Data.Enum.QuestDungeonType.MAIN != null;
		flag = ServerType.BrisaVioReal != null;

		Constants.Log(flag);

        Script.UI.Base.UIManagerSingleton.Init();
        Application.targetFrameRate = 60;		
        // Assigning the property to itself runs its setter. This stores the current value and, in
        // a town level, adjusts characters' armor and pets.
        OptionManager.Instance.TownGraphicMode = OptionManager.Instance.TownGraphicMode;
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        MDNManager.Instance.GetMdn();
	}

	public void LoadTitle()
	{
		Script.GameSystem.Manager.LoadingManager.Instance.LoadLevel("ManagerLoading");
	}
}
