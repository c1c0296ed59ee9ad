/*
 * Holds the item fields shared by the server, shop and reward item classes and derives display and
 * sale values from them. Subclasses fill the protected setters in their constructors. The table
 * Item and the skill option list are built on first access and cached in private fields. The
 * main-option methods combine base_value1, base_value2 and per-level upgrade increments from
 * ItemDataManager, and SellGold follows the same seal rule as IsSeal.
 */
using System;
using System.Collections.Generic;
using Script.Data.DNData;
using Sfs2X.Entities.Data;
using Script.GameSystem.Job;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;

public abstract class DCharItemBase
{
    /// <summary>
    /// Cache for mItem; stays null until ItemDataManager exists and returns an entry for item_id.
    /// </summary>
    private Item							item					= null;
    private List<SkillOption>		skillOptionList	= null;


    protected DCharItemBase() { /** Protected 생성자*/ }

    public int							item_id				{get; protected set; }
    public Byte							upgrade				{get; protected set; }
    public Int16						base_value1			{get; protected set; }
    public Int16						base_value2			{get; protected set; }
    public DNItemOptionGrantData		option_index1		{get; protected set; }
    public Int16						value1				{get; protected set; }
    public DNItemOptionGrantData		option_index2		{get; protected set; }
    public Int16						value2				{get; protected set; }
    public DNItemOptionGrantData		option_index3		{get; protected set; }
    public Int16						value3				{get; protected set; }
    public Int16						size				{get; protected set; }
    public BaseJob.E_Gender				Gender				{get; protected set; } // 여자캐릭터는 여자 성별로, 남자캐릭터는 남자 성별로 보여주기 위한 CheckValue



    /// <summary>
    /// 대상 Item 데이터.
    /// </summary>
    public Item mItem 
    { 
        get 
        {
            // Looked up on first access. If the manager is missing, the null result is not kept as
            // a final answer, so a later read tries again.
            if(item == null)
                item = (ItemDataManager.Instance == null ? null : ItemDataManager.Instance.GetItem(item_id));
            return item;
        } 
    }

    /// <summary>
    /// An item counts as sealed only when its table type is a seal type and base_value1 is 0; with
    /// no table entry it is never sealed.
    /// </summary>
    public Boolean							IsSeal { get { return mItem == null ? false : mItem.IsSealType && base_value1 == 0; } }
    public List<SkillOption>				SkillOptionList
    {
        get
        {
            // Built once from the three option slots in order and reused afterwards. Slots with no
            // grant data or a NONE option type are left out, so the list holds zero to three
            // entries.
            if(skillOptionList == null)
            {
                skillOptionList = new List<SkillOption>();
                addSkillOption(option_index1, value1);
                addSkillOption(option_index2, value2);
                addSkillOption(option_index3, value3);
            }
            return skillOptionList;
        }
    }

    public ItemSetOptionData                mItemSetOptionData
    {
        // Not cached: each read asks ItemDataManager again.
        get { return (ItemDataManager.Instance == null ? null : ItemDataManager.Instance.GetItemSetOptionData(this));    }
    }

	private void addSkillOption(DNItemOptionGrantData option, Int16 value) 
    {
		if(option == null)
			return;

        ItemOptionType key = option.GetItemOptionType;
        if (key == ItemOptionType.NONE)
        {
            return;
        }

		skillOptionList.Add(new SkillOption(key, value, option.soul_value));
	}

    /// <summary>
    /// ItemInfoData로 형 변환 (장비 탈착 시 동작)
    /// </summary>
    /// <returns></returns>
    public ItemInfoData ToEquipItem()
    {
        return new ItemInfoData(this);
    }

    /// <summary>
    /// 메인 옵션의 타입을 반환 (장비가 Soul계열이 아닌경우, null 리턴)
    /// </summary>
    /// <returns></returns>
    public String GetTextMainOptionType()
    {
        if (this.IsSeal)
            return null;

        if (mItem.item_type == null)
            return null;

        if (!mItem.item_type.IsSoulType)
            return null;

        if (mItem.item_type.mItemPos == null)
            return null;

        return mItem.item_type.mItemPos.MainOptionTypeText;
    }

    public int GetMainOptionValue() { return GetMainOptionValue((int)upgrade); }
    public int GetMainOptionValue(int upgrade)
    {
        if (IsSeal)
            return 0;

        if (!mItem.item_type.IsSoulType)
            return 0;

        Int16 incValue = 0;
        // Sums the increments for each level above the stored upgrade, up to the requested one.
        // For example, stored 3 and requested 5 adds the values for 5 and 4; requesting 3 or less
        // adds nothing.
        if (NonCreateSingleton<ItemDataManager>.IsInatance)
        {
            for (int i = upgrade; i > this.upgrade; i--)
            {
                incValue += NonCreateSingleton<ItemDataManager>.Instance.GetUpgradeValue(this, i);
            }
        }

        // 무기와 목걸이의 메인옵션은 포맷이 같음 (Soul 계열에서는 Max와 Min을 구분하지 않음)
        if (mItem.item_type.mItemPos == ItemPos.WEAPON || mItem.item_type.mItemPos == ItemPos.NECKLACE)
        {
            // Weapons and necklaces average their two base values with integer division: 100 and
            // 121 give 110, plus the increment.
            return (base_value1 + base_value2) / 2 + incValue;
        }
        else
        {
            return base_value1 + incValue;
        }
    }

    public String GetMainOptionValueRange()
    {
        if (IsSeal)
            return String.Empty;

        if (!mItem.item_type.IsSoulType)
            return String.Empty;

        Int16 incValue = 0;
        if (NonCreateSingleton<ItemDataManager>.IsInatance)
        {
            for (int i = upgrade; i > upgrade; i--)
            {
                incValue += NonCreateSingleton<ItemDataManager>.Instance.GetUpgradeValue(this, i);
            }
        }

        // 무기와 목걸이의 메인옵션은 포맷이 같음 (Soul 계열에서는 Max와 Min을 구분하지 않음)
        if (mItem.item_type.mItemPos == ItemPos.WEAPON || mItem.item_type.mItemPos == ItemPos.NECKLACE)
        {
            return (base_value1 + incValue) + "~" + (base_value2 + incValue);
        }
        else
        {
            return (base_value1 + incValue).ToString();
        }
    }

    public String GetTextMainOptionValue()
    {
        // Costume items show no main value; the overload taking an upgrade does not make this
        // check.
        if (this.mItem.item_type.IsCostume)
            return string.Empty;

        return GetMainOptionValue().ToString();
    }

    public String GetTextMainOptionValue(int upgrade)
    {
        return GetMainOptionValue(upgrade).ToString();
    }

    /// <summary>
    /// 판매 seal 여부 따른 판매 골드 가져옴
    /// </summary>
    public int SellGold
    {
        get
        {
            if (this.IsSeal)
            {
                // Sealed items sell for a fixed basis value instead of the table's sell_gold.
                return BasisType.UNSEALED_ITEM_SELL_GOLD.GetInt(-1);
            }
            else
            {
                return mItem.sell_gold;
            }
        }
    }

    public override string ToString()
    {
        if (this == null)
            return "Data is Null";

        // Falls back to the item id when no table entry exists, so the text still shows which id
        // lacked data.
        if (this.mItem == null)
            return "Item Data is Null : ItemCode = " + this.item_id;

        return mItem.Name;
    }
}
