using System;
using Sfs2X.Entities.Data;
using Script.GameSystem.Job;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.Data.Item;
using Script.GameSystem.Manager;
using UnityEngine;

/// <summary>
/// 아이템 자동 생성 시 (레이드상자 : 현재 사용중.) 생성 되는 형.
/// 아이템 등급별로 상점에서 판매하는 것과 유사한 형태의 결과를 가져옴.
/// 
/// 로컬에서 DB갱신이 일어나지 않음
/// </summary>
public class DCharItemGet : DCharItemBase
{

    /// <summary>
    /// 레이드 상자를 통해 임의 장비 생성할 시 사용하는 생성자.
    /// </summary>
    public DCharItemGet(ISFSObject obj, Script.GameSystem.Job.BaseJob.E_Gender gender)
	{
		// The key layout differs from DCharItem: keys "1" to "10" here, with no identity or slot
		// fields.
		size = 1;
		// id 값 부여.
		item_id = obj.GetInt("1");

		// 강화 횟수.
		upgrade			= obj.GetByte("2");

		// main_value
		base_value1		= obj.GetShort("3");
		base_value2		= obj.GetShort("4");

		// option1
		Int16 _indx		= obj.GetShort("5");
		if (_indx != 0)
		{
			option_index1 = ItemDataManager.Instance.GetItemOptionGrantData(_indx);
		}
		value1			= obj.GetShort("6");
		// option2
		_indx			= obj.GetShort("7");
		if (_indx != 0)
		{
			option_index2 = ItemDataManager.Instance.GetItemOptionGrantData(_indx);
		}
		value2			= obj.GetShort("8");
		// option3
		_indx			= obj.GetShort("9");
		if (_indx != 0)
		{
			option_index3 = ItemDataManager.Instance.GetItemOptionGrantData(_indx);
		}
		value3			= obj.GetShort("10");

		this.Gender		= gender;
	}

}
