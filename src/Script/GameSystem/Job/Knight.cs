/*
 * Sets up the Knight job on top of Fighter. The constructor sets the job kind and fills
 * comboAnilist with fifteen OHS combo names. Effects are three named children of an armor
 * transform. MakeEffect creates them, SetEffect finds and hides them, and StopComboCheck hides
 * those three but destroys any other combo object. GetAniList picks a fighter animation mode based
 * on whether a weapon is held.
 */
namespace Script.GameSystem.Job
{
    using System.Collections.Generic;
    using UnityEngine;
    using UniRx;

    public class Knight : Fighter
    {
        public Knight()
            : base(false)
        {
            e_Job = BaseJob.E_Job.Knight;
            // Each entry is the enum member's name from ToString, and the order of these Add calls
            // sets each entry's index in comboAnilist.
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo00_A.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo01_A.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo01_B.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo01_C.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo01_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo01_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo02_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo03_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo03_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo03_F.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo04_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo04_F.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo05_C.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo05_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.OHS_Combo05_E.ToString());
        }

        public override string GetJobName(string frontCat = "", string backCat = "")
        {
            return frontCat + LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A99) + backCat;
        }

        public override string GetDefaultWeaponTypeName(string frontCat = "", string backCat = "")
        {
            return frontCat + "Ohs_" + backCat;
        }

        public override void StopComboCheck(GameObject comboObj)
        {
            if(comboObj != null)
            {
                // These names match the three effect children that MakeEffect creates and
                // SetEffect hands out, so they are only hidden; any other object is destroyed.
                if (comboObj.name == "EF_OHS_Combo01" || comboObj.name == "EF_OHS_Combo03" || comboObj.name == "EF_OHS_Combo04")
                {
                    comboObj.SetActive(false);
                }
                else
                {
                    UnityEngine.Object.Destroy(comboObj);
                }
            }                
        }

        public override void SetEffect(Transform ArmorTF, out GameObject ef_combo01, out GameObject ef_combo02, out GameObject ef_combo03)
        {
            // The outputs start as null, so if the armor has no EF_OHS_Combo01 child, all three
            // stay null.
            ef_combo01 = null;
            ef_combo02 = null;
            ef_combo03 = null;

            // Finding the Combo01 child is taken to mean the Combo03 and Combo04 children exist
            // too; each found effect starts hidden.
            if(ArmorTF.FindChild("EF_OHS_Combo01") != null)
            {
                ef_combo01 = ArmorTF.FindChild("EF_OHS_Combo01").gameObject;
                ef_combo01.SetActive(false);

                ef_combo02 = ArmorTF.FindChild("EF_OHS_Combo03").gameObject;
                ef_combo02.SetActive(false);

                ef_combo03 = ArmorTF.FindChild("EF_OHS_Combo04").gameObject;
                ef_combo03.SetActive(false);
            }
        }

        public override void MakeEffect(Transform tfArmor)
        {
            // These create the effects whose names SetEffect and StopComboCheck look for.
            makeEffect(tfArmor, "EF_OHS_Combo01", "EF_OHS_Combo01");
            makeEffect(tfArmor, "EF_OHS_Combo03", "EF_OHS_Combo03");
            makeEffect(tfArmor, "EF_OHS_Combo04", "EF_OHS_Combo04");
        }

        public override List<AnimationClip> GetAniList(BaseJob.E_Gender gender, bool isWeapon)
        {
            // The mode defaults to FigHand, and isWeapon switches it to FigOneHand; getAniList
            // then loads the clips for that mode and gender.
            BaseJob.E_AnimationMode mode = BaseJob.E_AnimationMode.FigHand;
            if (isWeapon)
                mode = BaseJob.E_AnimationMode.FigOneHand;

            return getAniList(mode, gender);
        }

        public override Tuple<int, int> GetCreateComboIndex
        {
            get
            {
                return Tuple.Create(4,1);
            }
        }
    }
}
