/*
 * Immutable character stat record for one job and level, built from a CharacterStatusDataHelper
 * table row, with the raw column values renamed into readable fields.
 */
using Script.Data.DNData;
using Script.GameSystem.Job;

namespace Script.Data.Status
{
    public class CharacterStatusData
    {
        public readonly BaseJob.E_Job Job;
        public readonly int Level;

        public readonly int Strength;
        public readonly int Intelligence;
        public readonly int Dexterity;
        public readonly int Constitution;

        public readonly int Accuracy;
        public readonly int Dodge;

        public readonly int Critical;
        public readonly int CriticalDamagePer;

        public readonly int Exp;


        public CharacterStatusData(CharacterStatusDataHelper data)
        {
            // The stored job byte is turned into a BaseJob.E_Job value by the ToEnum extension.
            this.Job = data.job.ToEnum<BaseJob.E_Job>();
            // The short level column widens to int without loss.
            this.Level = data.level;

            this.Strength = data.str;
            this.Intelligence = data.inte;
            this.Dexterity = data.dex;
            this.Constitution = data.con;

            this.Accuracy = data.accuracy;
            this.Dodge = data.dodge;

            // cri_per feeds Critical and exppoint feeds Exp; the other columns map to the stat of
            // matching name.
            this.Critical = data.cri_per;
            this.CriticalDamagePer = data.cri_damage_per;

            this.Exp = data.exppoint;
        }

        /// <summary>
        /// Field-by-field copy of another instance; being private, only code inside this class can
        /// call it.
        /// </summary>
        private CharacterStatusData(CharacterStatusData data)
        {
            this.Job = data.Job;
            this.Level = data.Level;

            this.Strength = data.Strength;
            this.Intelligence = data.Intelligence;
            this.Dexterity = data.Dexterity;
            this.Constitution = data.Constitution;

            this.Accuracy = data.Accuracy;
            this.Dodge = data.Dodge;

            this.Critical = data.Critical;
            this.CriticalDamagePer = data.CriticalDamagePer;

            this.Exp = data.Exp;
        }
    }
}
