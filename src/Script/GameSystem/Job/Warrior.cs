/*
 * Defines a Fighter subtype whose constructor sets the job enum to Warrior and fills the inherited
 * comboAnilist with seventeen combo names, in a fixed order. Its overrides supply a localized job
 * name, a weapon type name, one combo effect looked up under an armor transform, and an animation
 * mode picked by whether a weapon is held.
 */
using UnityEngine;
using System.Collections.Generic;
using Script.Data.Enum;

namespace Script.GameSystem.Job
{
	public class Warrior :
		Fighter
	{
		public Warrior()
			: base(false)
		{
			this.e_Job = BaseJob.E_Job.Warrior;

			// Each entry is the enum member's name from ToString, so the strings match the enum
			// names exactly and keep this insertion order.
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo00_A.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo01_A.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo01_B.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo01_C.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo01_D.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo01_E.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo02_D.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo02_E.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo03_C.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo03_D.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo03_E.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo04_B.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo04_C.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo04_D.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo04_E.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo05_D.ToString());
			this.comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.THS_Combo05_E.ToString());
		}

		public override string GetJobName(string frontCat = "", string backCat = "")
		{
			return frontCat + LocalUtil.ToText(E_LocalizeKey.A100) + backCat;
		}

		public override string GetDefaultWeaponTypeName(string frontCat = "", string backCat = "")
		{
			// For example, frontCat "a" and backCat "b" give "aThs_b"; with the defaults the
			// result is "Ths_".
			return frontCat + "Ths_" + backCat;
		}

		public override void StopComboCheck(GameObject comboObj)
		{
			// A null combo object is ignored, so calling this with nothing active does no work.
			if(comboObj != null)
			{
				GameObject.Destroy(comboObj);
			}
		}

		public override void SetEffect(Transform ArmorTF, out GameObject ef_combo01, out GameObject ef_combo02, out GameObject ef_combo03)
		{
			// All three out values must be assigned before returning, so they start as null and
			// only the first can be filled below.
			ef_combo01 = null;
			ef_combo02 = null;
			ef_combo03 = null;

			// The child is looked up twice; when found it is stored and switched off until used.
			if (ArmorTF.FindChild ("EF_OHS_Combo01") != null) {
				ef_combo01 = ArmorTF.FindChild ("EF_OHS_Combo01").gameObject;
				ef_combo01.SetActive (false);
			}
		}

		public override void MakeEffect(Transform tfArmor)
		{
			this.makeEffect (tfArmor, "EF_OHS_Combo01", "EF_OHS_Combo01");
		}

		public override List<AnimationClip> GetAniList(BaseJob.E_Gender gender, bool isWeapon)
		{
			BaseJob.E_AnimationMode anilistMode = BaseJob.E_AnimationMode.FigHand;

			// Holding a weapon selects FigTwoHand; otherwise FigHand is used.
			if(isWeapon)
			{
				anilistMode = BaseJob.E_AnimationMode.FigTwoHand;
			}

			return this.getAniList(anilistMode, gender);
		}

		/// <summary>
		/// 攻撃後の上から何番目の要素に割り込んだらEndによる終了を行わないか
		/// </summary>
		public override UniRx.Tuple<int,int> GetCreateComboIndex
		{
			get
			{
				return UniRx.Tuple.Create(2,2);
			}
		}
	}
}
