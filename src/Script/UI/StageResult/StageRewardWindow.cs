/*
 * Runs the card pick that follows a stage clear. It asks the server for rewards through
 * QUEST_REWARD and fills StageResultCardList with the cards that come back. The player may then
 * open cards while a count of picks remains. Each card click spends one pick and sends a request
 * naming the slot. Each reply updates the cards, the Dia balance and the remaining count. When
 * nothing remains, the last cards are opened and the view-result and Dia-priced open-more buttons
 * appear; buying another pick reshuffles the cards and adds one pick, so the cycle repeats.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.UI.Base;
using Script.UI.Common;
using System;
using static Protocol;
using Sfs2X.Entities.Data;
using Script.UI.MessageBox;
using Script.GameSystem.Manager;
using Script.Data.Item;
using Script.Data.Enum;

namespace Script.UI.StageResult
{
	public class StageRewardWindow : WindowObject
	{
		UICostButtonHelper btnMoreOpen;
		UIButtonHelper btnViewResult;
		StageResultCardList resultCardList;
		UILabel labelTitle;
		UILabel labelOpenCount;

		/// <summary>
		/// Remaining picks as last reported by the server. Zero or below means no free picks are
		/// left, and costOpenMoreCard uses how far below zero it is.
		/// </summary>
		short remainReward = 0;
		/// <summary>
		/// Setting this also rewrites labelOpenCount, so it must not be set before init has looked
		/// up the label.
		/// </summary>
		int pOpenAbleCount
		{
			get { return openAbleCount; }
			set
			{
				openAbleCount = value;
				labelOpenCount.text = LocalUtil.ToText(E_LocalizeKey.A620, openAbleCount);
			}
		}
		int openAbleCount = 0;
		int questID;
		int gainGold;
		byte clearChallenge1;
		byte clearChallenge2;
		byte clearChallenge3;
		byte starCount;
		/// <summary>
		/// Card slot the player picked, or -1 before any pick; sendQuestReward uses it to tell the
		/// first request from a pick.
		/// </summary>
		int selectedIndex = -1;

		public Action onClickedResult { get; set; }

		protected override void init()
		{
			btnMoreOpen = GetUIContainer.Get<UICostButtonHelper>("btnMoreOpen");
			btnViewResult = GetUIContainer.Get<UIButtonHelper>("btnViewResult");
			resultCardList = GetUIContainer.Get<StageResultCardList>("resultCardList");
			labelTitle = GetUIContainer.Get<UILabel>("labelTitle");
			labelOpenCount = GetUIContainer.Get<UILabel>("labelOpenCount");

			EventDelegate.Add(btnMoreOpen.onClick, onClickedMoreOpen);
			EventDelegate.Add(btnViewResult.onClick, onClickedViewResult);
			btnMoreOpen.SetActive(false);
			btnViewResult.SetActive(false);

			resultCardList.onClickedCard = onClickedCard;
			resultCardList.onOpenedLastCards = onOpenedLastCards;

			// destroy removes this same handler, so server replies stop reaching the window once
			// it is destroyed.
			QUEST_REWARD.AddEvent(onReceiveReward);
		}

		protected override void destroy()
		{
			QUEST_REWARD.RemoveEvent(onReceiveReward);
		}

		protected override void overrideShowWindow(bool show)
		{
		}

		protected override void onLocalize()
		{
			labelTitle.text = LocalUtil.ToText(E_LocalizeKey.A337);
			btnMoreOpen.ButtonText = LocalUtil.ToText(E_LocalizeKey.A338);
			btnViewResult.ButtonText = LocalUtil.ToText(E_LocalizeKey.A339);
		}

		void onClickedViewResult()
		{
			_playEffect(E_SoundPath.BtnSelect01);
			CustomUtils.Execute(onClickedResult);
		}

		void onClickedMoreOpen()
		{
			_playEffect(E_SoundPath.BtnSelect01);
			// Runs only if the Dia cost can be paid. Both buttons stay locked until
			// onOpenedLastCards runs again.
			if (CustomUtils.CoinCheck(btnMoreOpen.Cost, E_CoinType.Dia, true))
			{
				resultCardList.CardShuffle(0f);
				btnMoreOpen.isEnabled = false;
				btnViewResult.isEnabled = false;
				++pOpenAbleCount;
			}
		}

		/// <summary>
		/// Called by the card list on a click: records the slot, spends one pick and asks the
		/// server for that card.
		/// </summary>
		void onClickedCard(int index)
		{
			selectedIndex = index;
			--pOpenAbleCount;
			sendQuestReward();
		}

		void onReceiveReward(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
		{
			if (isSuccess)
			{
				ShowWindow(true);
				// Key 1 holds the full reward set, and the card list is rebuilt from it in the
				// order received.
				if (sfsObject.ContainsKey("1"))
				{
					var rewards = sfsObject.GetSFSArray("1");
					var count = rewards.Count;
					List<DCharQuestReward> rewardList = new List<DCharQuestReward>( count );
					for (int i = 0; i < count; ++i)
					{
						rewardList.Add(new DCharQuestReward(rewards.GetSFSObject(i)));
					}
					resultCardList.SetData(rewardList, true);
				}

				if (sfsObject.ContainsKey("2"))
				{
					// Key 2 is the reward revealed under the picked slot, paired with the
					// selectedIndex stored in onClickedCard.
					int selectReward = sfsObject.GetByte("2");
					resultCardList.OpenSelectCard(selectedIndex, selectReward);
				}

				if (sfsObject.ContainsKey("3") && SaveDataManager.Instance != null)
				{
					// Key 3 replaces the locally saved Dia balance with the server's value.
					SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("3");
				}

				// Key 4 is read on every success. A value of 0 or less ends picking: the count
				// goes to 0 and the rest of the cards are opened, which leads to
				// onOpenedLastCards.
				remainReward = sfsObject.GetShort("4");
				if (remainReward > 0)
				{
					pOpenAbleCount = remainReward;
				}
				else
				{
					pOpenAbleCount = 0;
					resultCardList.OpenLastCards();
				}
			}
			else
			{
				MessageBoxUIManager.ShowOK( rCode.Message);
			}
		}

		void onOpenedLastCards()
		{
			btnViewResult.isEnabled = true;
			btnViewResult.SetActive(true);
			// Open-more stays visible but is disabled once every card is face up.
			btnMoreOpen.isEnabled = !resultCardList.IsAllOpend;
			btnMoreOpen.SetActive(true);

			btnMoreOpen.Cost = costOpenMoreCard();
		}

		/// <summary>
		/// Free while picks remain. Otherwise the base Dia cost doubles once for each step below
		/// zero; with a base of 10, a remainReward of 0 gives 10, -1 gives 20 and -2 gives 40.
		/// </summary>
		int costOpenMoreCard()
		{
			if (remainReward > 0)
			{
				return 0;
			}

			int defaultCost = BasisType.QUEST_REWARD_MORE_DIA.GetInt(-1);
			for (int i = 0; i > remainReward; --i)
			{
				defaultCost += defaultCost;
			}
			return defaultCost;
		}

		/// <summary>
		/// Stores the clear results and sends a request at once. With selectedIndex at its initial
		/// -1, that request carries these results.
		/// </summary>
		public void SetQuestInfo(int questID, int gainGold, byte clearChallenge1, byte clearChallenge2, byte clearChallenge3, byte starCount)
		{
			this.questID = questID;
			this.gainGold = gainGold;
			this.clearChallenge1 = clearChallenge1;
			this.clearChallenge2 = clearChallenge2;
			this.clearChallenge3 = clearChallenge3;
			this.starCount = starCount;

			sendQuestReward();
		}

		/// <summary>
		/// Rebuilds the window from a reward list already in hand, with no server request. When no
		/// picks remain it calls onOpenedLastCards at once so the buttons appear.
		/// </summary>
		public void SetQuestInfo(int questID, short remainReward, List<DCharQuestReward> rewardList)
		{
			ShowWindow(true);
			this.questID = questID;
			this.remainReward = remainReward;
			resultCardList.SetData( rewardList, remainReward > 0);

			if (remainReward > 0)
			{
				pOpenAbleCount = remainReward;
			}
			else
			{
				pOpenAbleCount = 0;
				onOpenedLastCards();
			}
		}

		void setQuestInfo(int questID, int gainGold, byte clearChallenge1, byte clearChallenge2, byte clearChallenge3, byte starCount)
		{
			this.questID = questID;
			this.gainGold = gainGold;
			this.clearChallenge1 = clearChallenge1;
			this.clearChallenge2 = clearChallenge2;
			this.clearChallenge3 = clearChallenge3;
			this.starCount = starCount;
		}

		void sendQuestReward()
		{
			SFSObject obj = SFSObject.NewInstance();
			obj.PutInt("1", questID);
			// The slot is sent 1-based, so the initial -1 goes out as 0.
			obj.PutByte("2", (byte)(selectedIndex+1));
			if (selectedIndex < 0)
			{
				obj.PutInt("4", gainGold);
				obj.PutByte("5", clearChallenge1);
				obj.PutByte("6", clearChallenge2);
				obj.PutByte("7", clearChallenge3);
				obj.PutByte("8", starCount);
			}
			else
			{
				// On a pick, 1 is sent when no free picks remained at the last reply, and 0
				// otherwise.
				obj.PutByte("3", remainReward <= 0 ? (byte)1 : (byte)0);
			}

			QUEST_REWARD.Send(obj);
		}
	}
}
