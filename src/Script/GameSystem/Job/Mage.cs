/*
 * Sets up the Mage job on top of Magician: its job kind, a localized display name, a "Stf_"
 * weapon-type prefix and a fixed combo index pair.
 */
namespace Script.GameSystem.Job
{
    using UnityEngine;
    using static Constants;
    using UniRx;

    public class Mage : Magician
    {
        public Mage() : base(true)
        {
            e_Job = BaseJob.E_Job.Mage;
        }

        public override string GetJobName(string frontCat = "", string backCat = "")
        {
            return frontCat + LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A101) + backCat;
        }


        public override string GetDefaultWeaponTypeName(string frontCat = "", string backCat = "")
        {
            // For example, a frontCat of "Wpn" with no backCat gives "WpnStf_".
            return frontCat + "Stf_" + backCat;
        }

        public override Tuple<int, int> GetCreateComboIndex
        {
            get
            {
                return Tuple.Create(2,2);
            }
        }
    }
}
