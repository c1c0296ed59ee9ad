/*
 * Extension methods that test single status flags inside a combined E_ActiveOptionType value, such
 * as the one Active builds from its data row.
 */
namespace Script.Data.Enum
{
    static class ActionOptionTypeUtil
    {
        /// <summary>
        /// 넉백그로기 체크
        /// </summary>
        public static bool IsBlow(this E_ActiveOptionType activeType)
        {
            return IsCheck(activeType, E_ActiveOptionType.Blow); 
        }

        /// <summary>
        /// 기절 체크
        /// </summary>
        public static bool isStun(this E_ActiveOptionType activeType)
        {
            return IsCheck(activeType, E_ActiveOptionType.Stun); 
        }

        /// <summary>
        /// 빙결 체크
        /// </summary>
        public static bool isFrozen(this E_ActiveOptionType activeType)
        {
            return IsCheck(activeType, E_ActiveOptionType.Frozen); 
        }

        /// <summary>
        /// 화상 체크
        /// </summary>
        public static bool isBurn(this E_ActiveOptionType activeType)
        {
            return IsCheck(activeType, E_ActiveOptionType.Burn); 
        }

        /// <summary>
        /// 감속 체크
        /// </summary>
        public static bool isSlow(this E_ActiveOptionType activeType)
        {
            return IsCheck(activeType, E_ActiveOptionType.Slow); 
        }

        // 체크
        private static bool IsCheck(E_ActiveOptionType activeType, E_ActiveOptionType checkType)
        {
            // True only when every bit of checkType is set: for Stun | Burn, isBurn is true and
            // isFrozen false. A checkType of None would always pass, but each caller here passes
            // one named flag.
            return (activeType & checkType) == checkType;
        }
    }
}
