/*
 * Represents one owned inventory item sent by the server, along with the rule checks that decide
 * which soul-processing, costume and pet actions it may take part in. The server constructor
 * copies numbered SFS keys into the fields and resolves up to three option indices to grant data.
 * The shop and position constructors fill only the id, size, placement and flags. Each rule
 * property first passes the shared isCommonCheck gate, then tests the item type and the grade
 * group of the lazily loaded mItem. UpgradeNextGrade reuses IsUpgradeNext and IsPetEvolution, and
 * the pet checks compare base_value1 with GetPetMaxLevel.
 */
using System;
using Sfs2X.Entities.Data;
using Script.GameSystem.Job;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using UnityEngine;

public class DCharItem : DCharItemBase
{
	public readonly int cid = 0;
	public readonly int uid = 0;
	public readonly long item_no = 0;
	/// <summary>
	/// Placement of the item, assigned once by every constructor; it drives the equip, storage,
	/// costume and pet group checks below.
	/// </summary>
	public readonly ItemPos item_pos = null;
	public readonly int item_exppoint = 0;

	/// <summary>
	/// Backing field for IsNew; constructors write it through the property so that only the
	/// setter's change logic applies.
	/// </summary>
	private Boolean isNew = false;

	/// <summary>
	/// SFS에서 전해준 Item 데이터 형 (서버에서 던져주는 데이터가 ISFSobject형이면 이 생성자로 사용하시면 됩니다.)
	/// </summary>
	public DCharItem(ISFSObject obj, Script.GameSystem.Job.BaseJob.E_Gender gender, bool isNew = false) 
	{
		cid				= obj.GetInt("1");
		uid				= obj.GetInt("2");
		item_no			= obj.GetLong("3");
		item_id			= obj.GetInt("4");
		size			= obj.GetShort("5");
		upgrade			= obj.GetByte("6");
        item_pos        = ItemPos.GetByKey(obj.GetByte("7"));
		base_value1		= obj.GetShort("8");
		base_value2		= obj.GetShort("9");
		// An option index of 0 means the slot is empty, so the grant data lookup is skipped and
		// the option stays null; SkillOptionList later leaves null slots out.
		Int16 _indx		= obj.GetShort("10");
		if(_indx != 0)
			option_index1 = ItemDataManager.Instance.GetItemOptionGrantData(_indx);
				
		value1			= obj.GetShort("11");
		_indx			= obj.GetShort("12");
		if(_indx != 0)
			option_index2 = ItemDataManager.Instance.GetItemOptionGrantData(_indx);
		value2			= obj.GetShort("13");
		_indx			= obj.GetShort("14");
		if(_indx != 0)
			option_index3 = ItemDataManager.Instance.GetItemOptionGrantData(_indx);
		value3			= obj.GetShort("15");
		item_exppoint	= obj.GetInt("16");

        Gender = gender;
		// Assigned through the property: passing false matches the initial value, so construction
		// triggers no inventory refresh.
		IsNew = isNew;
		
	}

    /// <summary>
    /// Converts the raw gender byte to the enum and delegates to the main server constructor, so
    /// the item is never marked new through this path.
    /// </summary>
    public DCharItem(ISFSObject obj, Byte gender)
        : this(obj, Constants.ToEnum<BaseJob.E_Gender>(gender)) { }


    /// <summary>
    /// 상점 구매 완성품 생성 (IESsetModel에서 id와 성별만 용이)
    /// </summary>
    public DCharItem(int itemID, Script.GameSystem.Job.BaseJob.E_Gender gender, bool isNew = false)
    {
        item_id     = itemID;
        size        = 1;
        Gender      = gender;
        IsNew       = isNew;
        // Derives the placement from the item's table type, which loads mItem here, so
        // ItemDataManager needs an entry for this id for the lookup to succeed.
        item_pos = mItem.item_type.mItemPos;
    }

    public DCharItem(int itemID, ItemPos itemPos, bool isNew = false)
    {
        item_id = itemID;
        size = 1;
        item_pos = itemPos;
        IsNew = isNew;
    }

    public Boolean IsNew
    {
        get { return isNew; }
        set
        {
            // Only a real change proceeds. Clearing the flag from true to false asks
            // InventoryManager to recount the remaining new items, while marking an item new sends
            // no notification.
            if (isNew == value)
            {
                return;
            }
            else
            {
                isNew = value;
            }

            if (!isNew)
            {
                if (InventoryManager.Instance != null)
                    InventoryManager.Instance.UpdateRemainNewItem();
            }
        }
    }

    /// <summary>
    /// 장착할 수 있는 Position 반환.
    /// </summary>
    public ItemPos ToEquipPosition
    {
        get
        {
            if (mItem == null)
                return null;

            // Gives where the item would go next. An equipped item goes back to the inventory of
            // its group, and an unequipped one goes to the slot its item type names. For example,
            // an equipped costume yields COS_INVEN, while an equipped item in none of the three
            // groups falls through to null.
            if (item_pos.IsCurEquipped)
            {
                if (item_pos.IsInvenGroup)
                {
                    return ItemPos.INVEN;
                }
                else if (item_pos.IsCostumeGroup)
                {
                    return ItemPos.COS_INVEN;
                }
                else if (item_pos.IsPetGroup)
                {
                    return ItemPos.PET_INVEN;
                }
            }
            else
            {
                return mItem.item_type.mItemPos;
            }
            return null;
        }
    }

    #region 소울 가공
    /// <summary>
    /// Shared gate for every rule below: the item must not be sealed, must have a position outside
    /// storage, and its table entry must have a type.
    /// </summary>
    private Boolean isCommonCheck
    {
        get
        {
            if (this.IsSeal)
                return false;
            if (item_pos == null)
                return false;
            if (item_pos.IsStorageGroup)
                return false;
            if (mItem.item_type == null)
                return false;
            return true;
        }
    }

    /// <summary>
    /// 강화 가능?
    /// </summary>
    public Boolean IsUpgradable
    {
        get
        {
            if (!this.isCommonCheck)
                return false;

            if (!mItem.item_type.IsUpgradeType)
                return false;

            // D to A grades can always be upgraded, while S and H stop at level 10: an S item at
            // upgrade 9 passes and at 10 fails.
            switch (mItem.item_grade.GetGradeGroup())
            {
                case E_ItemGradeGroup.D_GROUP:
                case E_ItemGradeGroup.C_GROUP:
                case E_ItemGradeGroup.B_GROUP:
                case E_ItemGradeGroup.A_GROUP:
                    return true;
                case E_ItemGradeGroup.S_GROUP:
                case E_ItemGradeGroup.H_GROUP:
                    return upgrade < 10;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// 다음 등급에 영향을 주는 강화 10인가?
    /// </summary>
    public Boolean IsUpgradeNext
    {
        get
        {
            if (!this.isCommonCheck)
                return false;

            if (!mItem.item_type.IsUpgradeType)
                return false;

            // Only D to A grades reach the grade-raising step, and only when exactly at upgrade
            // 10; S and H grades always return false here.
            switch (mItem.item_grade.GetGradeGroup())
            {
                case E_ItemGradeGroup.D_GROUP:
                case E_ItemGradeGroup.C_GROUP:
                case E_ItemGradeGroup.B_GROUP:
                case E_ItemGradeGroup.A_GROUP:
                    return upgrade == 10;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// 분해 가능? (장착 중일 경우 분해 불가)
    /// </summary>
    public Boolean IsDecomposable
    {
        get
        {
            if (!this.isCommonCheck)
                return false;

            // Unlike IsSoul, this rejects equipped items; otherwise the rules are the same: soul
            // type and the B, A or S group.
            if (item_pos.IsCurEquipped)
                return false;

            if (!mItem.item_type.IsSoulType)
                return false;

            switch (mItem.item_grade.GetGradeGroup())
            {
                case E_ItemGradeGroup.B_GROUP:
                case E_ItemGradeGroup.A_GROUP:
                case E_ItemGradeGroup.S_GROUP:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// 강화 재료로 이용 가능한 soul계열 아이템인가?
    /// </summary>
    public Boolean IsSoul
    {
        get
        {
            if (!this.isCommonCheck)
                return false;

            if (!mItem.item_type.IsSoulType)
                return false;

            switch (mItem.item_grade.GetGradeGroup())
            {
                case E_ItemGradeGroup.B_GROUP:
                case E_ItemGradeGroup.A_GROUP:
                case E_ItemGradeGroup.S_GROUP:
                    return true;

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Costume composition accepts any unequipped costume-group item that passes the common gate;
    /// no grade rule applies.
    /// </summary>
    public Boolean IsCostumeCompose
    {
        get
        {
            if (!this.isCommonCheck)
                return false;
            if (item_pos.IsCurEquipped)
                return false;

            return item_pos.IsCostumeGroup;
        }
    }

    /// <summary>
    /// 펫 성장 가능?
    /// </summary>
    public Boolean IsPetGrowth
    {
        get
        {
            if (!this.isCommonCheck)
                return false;

            if (!item_pos.IsPetGroup)
                return false;

            // base_value1 is compared with the grade's cap from GetPetMaxLevel. A C-group pet at
            // 14 can still grow (cap 15), but at 15 it cannot. The S group can grow but is absent
            // from IsPetEvolution, so it never evolves.
            switch (mItem.item_grade.GetGradeGroup())
            {
                case E_ItemGradeGroup.D_GROUP:
                case E_ItemGradeGroup.C_GROUP:
                case E_ItemGradeGroup.B_GROUP:
                case E_ItemGradeGroup.A_GROUP:
                case E_ItemGradeGroup.S_GROUP:
                    return (base_value1 < GetPetMaxLevel());

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// 펫 진화 가능?
    /// </summary>
    public Boolean IsPetEvolution
    {
        get
        {
            if (!this.isCommonCheck)
                return false;

            if (!item_pos.IsPetGroup)
                return false;

            // Evolution is allowed only exactly at the cap, so a C-group pet needs base_value1
            // equal to 15; this complements IsPetGrowth.
            switch (mItem.item_grade.GetGradeGroup())
            {
                case E_ItemGradeGroup.D_GROUP:
                case E_ItemGradeGroup.C_GROUP:
                case E_ItemGradeGroup.B_GROUP:
                case E_ItemGradeGroup.A_GROUP:
                    return (base_value1 == GetPetMaxLevel());

                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// 다음 강화 등급
    /// </summary>
    public E_ItemGrade UpgradeNextGrade
    {
        get 
        {
            // Only items at the grade-raising point qualify. The grade letter moves up one step
            // and keeps its minus, plain or plus suffix, so B_PLUS becomes A_PLUS; every other
            // case returns NONE.
            if (IsUpgradeNext || IsPetEvolution)
            {
                switch (mItem.item_grade)
                {
                    case E_ItemGrade.D_MINUS    : return E_ItemGrade.C_MINUS;
                    case E_ItemGrade.D_GRADE    : return E_ItemGrade.C_GRADE;
                    case E_ItemGrade.D_PLUS     : return E_ItemGrade.C_PLUS;

                    case E_ItemGrade.C_MINUS    : return E_ItemGrade.B_MINUS;
                    case E_ItemGrade.C_GRADE    : return E_ItemGrade.B_GRADE;
                    case E_ItemGrade.C_PLUS     : return E_ItemGrade.B_PLUS;

                    case E_ItemGrade.B_MINUS    : return E_ItemGrade.A_MINUS;
                    case E_ItemGrade.B_GRADE    : return E_ItemGrade.A_GRADE;
                    case E_ItemGrade.B_PLUS     : return E_ItemGrade.A_PLUS;

                    case E_ItemGrade.A_MINUS    : return E_ItemGrade.S_MINUS;
                    case E_ItemGrade.A_GRADE    : return E_ItemGrade.S_GRADE;
                    case E_ItemGrade.A_PLUS     : return E_ItemGrade.S_PLUS;

                    default:
                        break;
                }
            }

            return E_ItemGrade.NONE;
        }
    }

    /// <summary>
    /// Cap per grade group, rising by 5 from 10 for D to 30 for S; any other group gets 0.
    /// </summary>
    public Int32 GetPetMaxLevel()
    {
        switch(mItem.item_grade.GetGradeGroup())
        {
            case E_ItemGradeGroup.D_GROUP: return 10;
            case E_ItemGradeGroup.C_GROUP: return 15;
            case E_ItemGradeGroup.B_GROUP: return 20;
            case E_ItemGradeGroup.A_GROUP: return 25;
            case E_ItemGradeGroup.S_GROUP: return 30;

            default: return 0;
        }
    }
    #endregion 소울 가공
}
