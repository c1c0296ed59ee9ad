namespace Script.GameSystem.Job
{
    using Script.Data.Enum;

    /// <summary>
    /// The sword line (Knight, Warrior): each job adds its own combo clips and effects.
    /// </summary>
    public abstract class Fighter : BaseJob
    {
        protected Fighter(bool isMagicAttack)
            : base(isMagicAttack)
        {
            // Fig_Acv_04 and Fig_Acv_06 are held spins that run for the skill's active time.
            setSkillAni("Fig", 10, 4, 6);
        }

        protected override string lineName
        {
            get { return "Fighter"; }
        }

        protected override CrossFadeTestManager.CharacterMode characterMode
        {
            get { return CrossFadeTestManager.CharacterMode.Fighter; }
        }

        public override ItemType DefaultWeaponType
        {
            get { return e_Job == E_Job.Warrior ? ItemType.TWOHAND_SWORD : ItemType.ONEHAND_SWORD; }
        }
    }
}
