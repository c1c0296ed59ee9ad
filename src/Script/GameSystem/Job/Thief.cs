/*
 * Sets up the claw line of jobs on top of BaseJob. The constructor adds the line's nineteen claw
 * combo names to the inherited combo list and sets up the skill clips. The overrides give the
 * line's name, its character mode, its default weapon and the animation set picked by gender and
 * whether a weapon is held.
 */
namespace Script.GameSystem.Job
{
    using System.Collections.Generic;
    using UnityEngine;
    using Script.Data.Enum;

    /// <summary>
    /// The claw line (Rogue, Assassin): both share the claw combos and animation sets.
    /// </summary>
    public abstract class Thief : BaseJob
    {
        protected Thief(bool isMagicAttack)
            : base(isMagicAttack)
        {
            // The names come from the enum members through ToString, so renaming a member changes
            // the stored string; the order of these calls is the order of the list.
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo01_A.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo01_B.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo01_C.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo01_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo01_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo02_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo02_F.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo03_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo03_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo03_F.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo04_C.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo04_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo04_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo04_F.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo05_C.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo05_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo05_E.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo05_F.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.CL_Combo06_F.ToString());

            // Thi_Acv_08 is a held spin that runs for the skill's active time.
            setSkillAni("Thi", 10, 8);
        }

        protected override string lineName
        {
            get { return "Thief"; }
        }

        /// <summary>
        /// Selects the Thief character mode of CrossFadeTestManager for every job of this line.
        /// </summary>
        protected override CrossFadeTestManager.CharacterMode characterMode
        {
            get { return CrossFadeTestManager.CharacterMode.Thief; }
        }

        public override ItemType DefaultWeaponType
        {
            // Assassin defaults to the katar; any other job of this line gets the claw.
            get { return e_Job == E_Job.Assassin ? ItemType.KATAR : ItemType.CLAW; }
        }

        /// <summary>
        /// Bare hands, or the claw-and-katar set with a weapon.
        /// </summary>
        public override List<AnimationClip> GetAniList(E_Gender gender, bool isWeapon)
        {
            // Claw and katar share one weapon mode, so both default weapons of the line use the
            // same clip set; without a weapon the hand set is used.
            return getAniList(isWeapon ? E_AnimationMode.ThiClawAndKatar : E_AnimationMode.ThiHand, gender);
        }
    }
}
