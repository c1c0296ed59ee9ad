using System.Collections.Generic;
using Script.Data.Enum;

namespace Script.Data.VIP
{
    /// <summary>
    /// The benefits of one VIP level, by benefit type, in the order of the type keys.
    /// </summary>
    public class VIPBenefitsData
    {
        readonly int vipLevel;
        readonly Dictionary<VIPBenefitsType, int> benefitsDic = new Dictionary<VIPBenefitsType, int>();

        public VIPBenefitsData(int vipLevel)
        {
            this.vipLevel = vipLevel;
        }

        public int VIPLevel
        {
            get { return vipLevel; }
        }

        public Dictionary<VIPBenefitsType, int> BenefitsDic
        {
            get { return benefitsDic; }
        }

        /// <summary>
        /// False when the level already has this benefit; the first value is kept.
        /// </summary>
        public bool AddBenefits(VIPBenefitsType type, int value)
        {
            if (type == null || benefitsDic.ContainsKey(type))
            {
                return false;
            }

            benefitsDic.Add(type, value);
            return true;
        }
    }
}
