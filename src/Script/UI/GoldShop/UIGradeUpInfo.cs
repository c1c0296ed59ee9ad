using System;
using Script.Data.Enum;
using Script.Data.Item;
using Script.Data.Manager;
using Script.UI.Common;
using Script.UI.GoldShop;
using UnityEngine;

namespace Script.UI.GoldShop
{
	/// <summary>
	/// 장비 업그레이드 과정 표시기
	/// </summary>
	public class UIGradeUpInfo : FindComponent
	{
		// Field
		private GameObject myGameObject;
		[SerializeField]
		private UICostButtonHelper costBtn;
		[SerializeField]
		private UISprite spriteBefore;
		[SerializeField]
		private UISprite spriteAfter;

		public UIGradeUpInfo()
		{
		}

		// Property

		public Action onClickBtn	// 버튼 클릭 이벤트
		{
			get;
			set;
		}

		/// <summary>
		/// 버튼 텍스트
		/// </summary>
		public string ButtonText
		{
			set {
				if (costBtn == null) return;

				costBtn.ButtonText = value;
			}
		}

		/// <summary>
		/// 버튼 지역화 처리
		/// </summary>
		public E_LocalizeKey LocalKey
		{
			set {
				if (costBtn == null) return;

				costBtn.LocalKey = value;
			}
		}

		/// <summary>
		/// 코스트 설정
		/// </summary>
		public int Cost
		{
			// Cost and IsEnable have no null check on costBtn, unlike ButtonText and LocalKey.
			set { costBtn.Cost = value; }
			get { return costBtn.Cost; }
		}

		public bool IsEnable
		{
			set { costBtn.isEnabled = value; }
		}

		// Function

		private void Awake()
		{
			myGameObject = gameObject;

			// The click is forwarded through onClickBtn, so a handler assigned after Awake still
			// receives it.
			EventDelegate.Add(costBtn.onClick, onClickedBtn);
		}

		private void onClickedBtn()
		{
			CustomUtils.Execute(onClickBtn);
		}

		/// <summary>
		/// 창 초기화
		/// </summary>
		public void Reset()
		{
			setActive(false);
		}

		/// <summary>
		/// 등급 설정
		/// </summary>
		/// <param name="before">이전 아이템 등급</param>
		/// <param name="after">현재 아이템 등급</param>
		public void SetGrade(E_ItemGrade before, E_ItemGrade after)
		{
			// The object is activated before the sprites are set, so the grades show right away.
			setActive(true);
			UICustomUtils.SetSprite(spriteBefore, ItemGradeUtil.GetSpriteGradeText(before), true);
			UICustomUtils.SetSprite(spriteAfter, ItemGradeUtil.GetSpriteGradeText(after), true);
		}

		private void setActive(bool isEnable)
		{
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		/// <summary>
		/// 컴포넌트 검색
		/// </summary>
		public override void Find()
		{
			costBtn = GetComponentInChildren<UICostButtonHelper>();
			spriteBefore = this.FindByName<UISprite>("scale/before");
			spriteAfter = this.FindByName<UISprite>("scale/after");
		}
	}
}
