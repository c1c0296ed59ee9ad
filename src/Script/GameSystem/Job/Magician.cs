/*
 * Sets up the staff line of jobs on top of BaseJob. The constructor fills the inherited combo list
 * and sets up the skill clips. The overrides give the line's name, its character mode, its default
 * weapon and the animation set picked by gender and whether a weapon is held.
 */
namespace Script.GameSystem.Job
{
    using System.Collections.Generic;
    using UnityEngine;
    using Script.Data.Enum;

    /// <summary>
    /// The staff line (Mage, BattleMage): both share the staff combos and animation sets.
    /// </summary>
    public abstract class Magician : BaseJob
    {
        protected Magician(bool isMagicAttack)
            : base(isMagicAttack)
        {
            // Each entry is an enum member's name turned into a string, so renaming a member
            // changes the stored name; the list keeps the order of these calls.
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo01_A.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo02_A.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo02_B.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo02_C.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo02_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo03_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo04_C.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo04_D.ToString());
            comboAnilist.Add(Constants.ChainComboEnum.E_COMBO.ST_Combo05_D.ToString());

            // Unlike the Fighter and Thief constructors, no further indices follow the 10 here.
            setSkillAni("Mag", 10);
        }

        protected override string lineName
        {
            get { return "Magician"; }
        }

        protected override CrossFadeTestManager.CharacterMode characterMode
        {
            get { return CrossFadeTestManager.CharacterMode.Magician; }
        }

        public override ItemType DefaultWeaponType
        {
            // BattleMage defaults to the spear; every other job of this line gets the staff.
            get { return e_Job == E_Job.BattleMage ? ItemType.SPEAR : ItemType.STAFF; }
        }

        /// <summary>
        /// Bare hands, or the staff-and-spear set with a weapon.
        /// </summary>
        public override List<AnimationClip> GetAniList(E_Gender gender, bool isWeapon)
        {
            // Staff and spear share one weapon mode, so both default weapons use the same clip
            // set.
            return getAniList(isWeapon ? E_AnimationMode.MagSttafAndSpear : E_AnimationMode.MagHand, gender);
        }
    }
}
