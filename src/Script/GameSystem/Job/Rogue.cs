/*
 * Sets up the Rogue job on top of Thief, passing false to the base constructor. It supplies the
 * job kind, a localized display name, a "Clw_" weapon-type prefix and a fixed combo index pair.
 */
namespace Script.GameSystem.Job
{
    using UnityEngine;
    using UniRx;

    public class Rogue : Thief
    {
        public Rogue() : 
            base(false)
        {
            e_Job = BaseJob.E_Job.Rogue;
        }

        public override string GetJobName(string frontCat = "", string backCat = "")
        {
            return frontCat + LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A103) + backCat;
        }

        public override string GetDefaultWeaponTypeName(string frontCat = "", string backCat = "")
        {
            // For example, a frontCat of "A" and a backCat of "B" give "AClw_B".
            return frontCat + "Clw_" + backCat;
        }

        public override Tuple<int, int> GetCreateComboIndex
        {
            get
            {
                return Tuple.Create(3, 2);
            }
        }
    }
}
