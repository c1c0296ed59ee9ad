/*
 * Shows one invite reward: the gift through UIItem, a condition label with the needed invite
 * count, and a value label with the item's name for item gifts or the raw gift value for any other
 * type.
 */
using UnityEngine;

using Script.Data.Manager;
using Script.Data.Enum;
using Script.UI.Common;

public class LineInviteReward : BaseLocalizeLabel
{
	[SerializeField]
	private UIItem item;
	[SerializeField]
	private UILabel labelValue;
    [SerializeField]
    private UILabel labelCondition;

	private int inviteCount;
	private DGiftObject gift;

	public void SetData(DGiftObject gift, int inviteCount)
	{
		this.gift = gift;
		this.inviteCount = inviteCount;

		item.SetData(gift);
		onLocalize();
	}

	protected override void onLocalize()
	{
		// Written before the gift null check, so the condition shows even without a gift.
		labelCondition.text = LocalUtil.ToText(E_LocalizeKey.A871, inviteCount);
		
		if (gift == null)
			return;

		if (gift.gift_type.ToEnum<E_GiftType>() == E_GiftType.ITEM)
			labelValue.text = ItemDataManager.Instance.GetItem(gift.gift).Name;
		else
			labelValue.text = gift.gift.ToString();
	}
}
