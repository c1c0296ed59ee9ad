/*
 * Sets up the BattleMage job on top of Magician: its job kind, a localized display name, a
 * weapon-type name prefix and a fixed combo index pair.
 */
namespace Script.GameSystem.Job
{
    using UnityEngine;
    using UniRx;

    public class BattleMage : Magician
    {
        public BattleMage()
            : base(true)
        {
            e_Job = BaseJob.E_Job.BattleMage;
        }

        public override string GetJobName(string frontCat = "", string backCat = "")
        {
            return frontCat + LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A102) + backCat;
        }

        public override string GetDefaultWeaponTypeName(string frontCat = "", string backCat = "")
        {
            // With default arguments this returns just "Spr_"; for example, a backCat of "01"
            // gives "Spr_01".
            return frontCat + "Spr_" + backCat;
        }

        public override Tuple<int, int> GetCreateComboIndex
        {
            get
            {
                return Tuple.Create(3, 3);
            }
        }
    }
}
