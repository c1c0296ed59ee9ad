using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.UI.Common;
using System;
using UnityEngine;

public class BuffItemInfo : BaseLocalizeLabel
{
	#region SerializeField
	[SerializeField]	private UIToggle toggle;		// 버프 선택 토글
	[SerializeField]	private UILabel labelName;		// 버프 이름 라벨
	[SerializeField]	private UIIconLabel labelPrice;	// 버프 가격 아이콘 라벨
	[SerializeField]	private GameObject goFree;		// 무료 게임 오브젝트
	[SerializeField]	private E_StageBuffType buffType;	// 버프 타입
	#endregion SerializeField

	#region property
	private int buffCost;	// 버프 가격
	private int buffEffect;	// 버프 효과
	#endregion property

	// 버프 비용 변경 이벤트
	public Action<E_StageBuffType, int> onChangedBuffCost { get; set; }

	protected override void Awake()
	{
		int index = getBuffIndex();	// 버프 인덱스 값을 얻어온다.

		buffCost = BasisType.QUEST_START_BUFF_DIA.GetInt(index);	// [ 버프 가격 ]
		buffEffect = BasisType.QUEST_START_BUFF_EFFECT.GetInt(index);	// [ 버프 효과 ]

		// [ 토글 변경시 처리 이벤트 추가 ]
		EventDelegate.Add(toggle.onChange, onChangedToggle);

		base.Awake();
	}

	protected override void onLocalize()
	{
		// An effect of 10 gives the name, then "+ 10%" on a second line.
		labelName.text = $"{getBuffName()}\n{string.Format("+ {0}%", buffEffect)}";
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	// 사용할 버프를 토글 버튼으로 선택 할때 처리
	private void onChangedToggle()
	{
		// 현재 선택된 토글 버튼과 같은가
		if (UIToggle.current == toggle)
		{
			int value = isFreeBuff() ? 0 : buffCost;
			// Selecting reports +cost and deselecting reports -cost, so the owner can keep a
			// running total. A free buff reports 0 either way. Example: cost 50 gives +50 on and
			// -50 off.
			CustomUtils.Execute(onChangedBuffCost, buffType, toggle.value ? value : -value);
		}
	}

	// 토글 리셋
	public void ResetToggle()
	{
		toggle.value = false;
	}

	// 버프 정보 갱신
	public void UpdateBuffInfo()
	{
		// 무료인가
		bool isFree = isFreeBuff();

		// When free, the price text is cleared and goFree is shown instead.
		labelPrice.LabelText = isFree ? null : buffCost.ToString();	// 버프 가격
		CustomUtils.SetActive(goFree, isFree);				// 무료인가
	}

	// 버프 인덱스 얻기
	private int getBuffIndex()
	{
		switch (buffType)
		{
		case E_StageBuffType.Buff1: return 1;
		case E_StageBuffType.Buff2: return 2;
		case E_StageBuffType.Buff3: return 3;
		case E_StageBuffType.Buff4: return 4;
		}
		// Types other than Buff1 to Buff4 read cost and effect at index 0.
		return 0;
	}

	// 버프 이름 얻기
	private string getBuffName()
	{
		switch (buffType)
		{
		case E_StageBuffType.Buff1: return LocalUtil.ToText(E_LocalizeKey.A653);
		case E_StageBuffType.Buff2: return LocalUtil.ToText(E_LocalizeKey.A654);
		case E_StageBuffType.Buff3: return LocalUtil.ToText(E_LocalizeKey.A655);
		case E_StageBuffType.Buff4: return LocalUtil.ToText(E_LocalizeKey.A656);
		}
		return string.Empty;
	}

	// 무료 버프인가
	private bool isFreeBuff()
	{
		switch (buffType)
		{
		// With no QuestManager instance, the buff counts as paid.
		case E_StageBuffType.Buff1:		return NonCreateSingleton<QuestManager>.Instance != null ? NonCreateSingleton<QuestManager>.Instance.IsFreeBuffAttack : false;
		case E_StageBuffType.Buff2:		return NonCreateSingleton<QuestManager>.Instance != null ? NonCreateSingleton<QuestManager>.Instance.IsFreeBuffDefense : false;
		case E_StageBuffType.Buff3:		return NonCreateSingleton<QuestManager>.Instance != null ? NonCreateSingleton<QuestManager>.Instance.IsFreeBuffHealth : false;
		}
		// Buff4 and any other type are never free.
		return false;
	}

	public override void Find()
	{
		// 토글
		toggle = GetComponent<UIToggle>();

		// 버프 라벨 이름
		FindComponentUtil.FindField<UILabel>(this);

		// 버프 라벨 가격
		FindComponentUtil.FindField<UIIconLabel>(this);

		// 버프 무료
		goFree = FindByName("PriceInfo/Free");
	}
}
