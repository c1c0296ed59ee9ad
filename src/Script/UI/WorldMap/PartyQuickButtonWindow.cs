using Sfs2X.Entities.Data;

using Script.Data.Enum;
using Script.Data.Quest;
using Script.GameSystem.Manager;
using Script.UI.Base;
using Script.UI.Common;
using Script.UI.MessageBox;

namespace Script.UI.WorldMap
{
	/// <summary>
	/// The raid party's buttons. The leader opens the room (on the first invite or on start) and
	/// starts matching once today's raid entries allow it; a player who joined someone else's
	/// room only waits for the leader.
	/// </summary>
	public class PartyQuickButtonWindow : WindowObject
	{
		private UIButtonHelper btnStart;
		private UILabel labelWait;

		private QuestData questData;
		private bool isRoomJoin;
		private bool isRoomCreated;

		protected override void init()
		{
			btnStart = GetUIContainer.Get<UIButtonHelper>("BtnStart");
			labelWait = GetUIContainer.Get<UILabel>("LabelWait");
			EventDelegate.Add(btnStart.onClick, onClickedBtnStart);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				updateButtons();
				return;
			}

			// Leaving the party screen leaves the room this player was in.
			if ((isRoomCreated || isRoomJoin) && NonCreateSingleton<MultiDungeonManager>.Instance != null)
				NonCreateSingleton<MultiDungeonManager>.Instance.SendOutDungeonDaily(null);

			isRoomCreated = false;
			isRoomJoin = false;
		}

		protected override void onLocalize()
		{
			btnStart.LocalKey = E_LocalizeKey.A1144;
			UICustomUtils.SetText(labelWait, LocalUtil.ToText(E_LocalizeKey.A457));
		}

		/// <summary>
		/// The raid stage the party goes to.
		/// </summary>
		public void SetQuestData(QuestData data)
		{
			questData = data;
			updateButtons();
		}

		/// <summary>
		/// This player entered a room through an invite, so the leader starts the raid.
		/// </summary>
		public void SetRoomJoin()
		{
			isRoomJoin = true;
			updateButtons();
		}

		/// <summary>
		/// Opens the leader's room for the stage once; false when there is no stage or this player
		/// is not the leader.
		/// </summary>
		public bool CreateRoom()
		{
			if (isRoomJoin || questData == null)
				return false;

			if (!isRoomCreated)
			{
				int maxCount = UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyWindow>().MaxMemberCount;
				isRoomCreated = StageManager.Instance.CreateRaidDungeonRoom(questData.quest_id, maxCount);
			}
			return isRoomCreated;
		}

		private void updateButtons()
		{
			if (btnStart == null)
				return;

			btnStart.SetActive(!isRoomJoin);
			btnStart.isEnabled = questData != null;
			CustomUtils.SetActive(labelWait != null ? labelWait.gameObject : null, isRoomJoin);
		}

		private void onClickedBtnStart()
		{
			SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);

			if (questData == null || isRoomJoin)
				return;

			int questID = questData.quest_id;
			// Today's raid entries, battle points and gems are checked before matching starts.
			NonCreateSingleton<QuestManager>.Instance.CheckStartRaidParty(questID, () =>
			{
				if (!CreateRoom())
					return;

				UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyMatchingWindow>().ShowWindow(true);

				SFSObject obj = SFSObject.NewInstance();
				obj.PutInt("1", questID);
				Protocol.REQUEST_MATCH_DUNGEON_RAID.Send(obj, onResponseMatch);
			}, null);
		}

		private void onResponseMatch(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
				return;

			UIManagerSingleton<WorldMapUIManager>.Instance.GetWindow<PartyMatchingWindow>().ShowWindow(false);
			MessageBoxUIManager.ShowOK(rCode.Message);
		}
	}
}
