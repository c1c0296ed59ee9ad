/*
 * Shows the items queued for decomposition in a fixed set of slots and runs the disassemble
 * effect. The finish stage needs two signals: PlayAni's coroutine sets isTime after SelectTime
 * seconds, and OnServerReceive sets isServerReceive. Whichever of the two arrives second triggers
 * the slot finish effects and clears the list. The disassemble effect stays visible until its
 * Animation stops; LateUpdate then hides it and raises onEndAnimation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Script.Data.Item;
using Script.GameSystem.Job;
using Script.GameSystem.Manager;
using Script.UI.Common;
using Script.UI.GoldShop;
using UnityEngine;

namespace Script.UI.GoldShop
{
	/// <summary>
	/// 해체창 표시기
	/// </summary>
	public class UIDecomposeList : FindComponent
	{
		// Field
		[SerializeField]
		private GameObject EF_Disassemble;
		[SerializeField]
		private List<UIDecomposeItem> slotList = new List<UIDecomposeItem>();

		private Animation ani;
		private bool isAniPlay;
		private bool isTime;			// 연출 대기 시간 일시 True
		private bool isServerReceive;	// 서버 수신 완료 일시 True

		/// <summary>
		/// The number of seconds the effect runs before the finish stage may fire; 1.4 by default.
		/// </summary>
		public float SelectTime = 1.4f;

		private List<DCharItem> itemInfoList = new List<DCharItem>();

		// Property

		public Action<DCharItem> onClickedItem		// 아이템 슬롯 클릭 이벤트
		{
			get;
			set;
		}

		public Action onEndAnimation	// 연출 종료시 처리 이벤트
		{
			get;
			set;
		}

		public List<DCharItem> mItemInfoList
		{
			get {
				return itemInfoList;
			}
			set {
				// Assigning the same list instance only redraws it, because clearing first would
				// also empty the source. Any other list is copied, so later changes to the
				// caller's list are not seen, and null gives an empty list.
				if (value == itemInfoList) { updateWindow(); return; }
				itemInfoList.Clear();
				if (value != null) {
					itemInfoList.AddRange(value);
				}
				updateWindow();
			}
		}

		// Function

		private void Awake()
		{
			for (int n = 0; n < slotList.Count; n++) {
				slotList[n].onClickedItemInfo = onClickedItemInfo;
			}

			ani = EF_Disassemble.animation;
			if (ani != null) {
				ani.playAutomatically = true;	// Awake에서 움직임
			}

			// The effect is detached from its parent and placed at the world origin with unit
			// scale. Because it is no longer a child, OnDestroy destroys it separately.
			Transform tf = EF_Disassemble.transform;
			tf.parent = null;
			tf.position = Vector3.zero;
			tf.localScale = Vector3.one;

			CustomUtils.SetActive(EF_Disassemble, false);
		}

		private void OnDestroy()
		{
			if (EF_Disassemble) {
				Destroy(EF_Disassemble);
			}
		}

		private void LateUpdate()
		{
			if (ani == null) return;
			if (!isAniPlay) return;
			// The effect is hidden only after PlayAni has set isAniPlay and the animation has
			// finished.
			if (ani.isPlaying) return;

			stopFinishAni();
		}

		/// <summary>
		/// 아이템 클릭 처리
		/// </summary>
		/// <param name="itemInfo">아이템 정보</param>
		private void onClickedItemInfo(DCharItem itemInfo)
		{
			CustomUtils.Execute(onClickedItem, itemInfo);
		}

		/// <summary>
		/// 창 초기화
		/// </summary>
		public void Reset()
		{
			itemInfoList.Clear();
			updateWindow();
		}

		/// <summary>
		/// 애니 처리
		/// </summary>
		public void PlayAni()
		{
			StartCoroutine("playAni");
		}

		private IEnumerator playAni()
		{
			CustomUtils.SetActive(EF_Disassemble, true);
			isAniPlay = true;

			yield return new WaitForSeconds(SelectTime);
			isTime = true;
			
			playFinishAni();
		}

		/// <summary>
		/// 서버 응답 도착시 호출 처리
		/// </summary>
		public void OnServerReceive()
		{
			isServerReceive = true;			// 서버 수신 완료 설정
			playFinishAni();
		}

		private void playFinishAni()
		{
			// Example: a server reply at 0.5 s sets isServerReceive but isTime is still false, so
			// nothing happens. At 1.4 s the coroutine sets isTime and calls this again, and both
			// flags now pass. Both are then cleared, so the next run needs both signals again.
			if (isTime && isServerReceive) {
				isTime = false;
				isServerReceive = false;

				// The slot effects start before Reset, while the slots still hold their items,
				// because each slot's PlayAni returns when its ItemInfo is null.
				playFinishEffect();
				Reset();
			}
		}

		private void stopFinishAni()
		{
			isAniPlay = false;
			CustomUtils.SetActive(EF_Disassemble, false);
            CustomUtils.Execute(onEndAnimation);
        }

		private void playFinishEffect()
		{
			for (int n = 0; n < slotList.Count; n++) {
				slotList[n].PlayAni();
			}
		}

		/// <summary>
		/// 창 갱신
		/// </summary>
		private void updateWindow()
		{
			int size = itemInfoList != null ? itemInfoList.Count : 0;
			for (int n = 0; n < slotList.Count; n++) {
				// Slots beyond the list's count receive null, and items beyond the number of slots
				// are not shown.
				slotList[n].SetData((n >= size) ? null : itemInfoList[n]);
			}
		}

		/// <summary>
		/// 컴포넌트 검색
		/// </summary>
		public override void Find()
		{
			// Rebuilds the slot list from the direct children that carry UIDecomposeItem, in child
			// order, and calls Find on each one.
			slotList.Clear();

			foreach (Transform child in transform) {
				UIDecomposeItem item = child.GetComponent<UIDecomposeItem>();
				if (item == null) continue;
				item.Find();
				slotList.Add(item);
			}

			EF_Disassemble = FindByName("EF_Disassemble");
		}
	}
}
