/*
 * Shows a character's attack, defence, STR, INT, DEX and CON on six labels. SetData(FriendData)
 * keeps the reference and passes its mStatus on. The private overload reads FinalStatus and fills
 * each label through getStatusText, which prints the final value and, when it differs from the
 * basic value, the difference in green. A null FriendData is logged, and a null status or
 * FinalStatus leaves the labels unchanged.
 */
using UnityEngine;
using Script.Data.Status;
using System.Text;
using Script.GameSystem.Manager;

namespace Script.UI.CharacterInformation
{
    public class SimpleStatusInfo : MonoBehaviour
    {
        public UILabel LabelAtk;        //공격력
        public UILabel LabelDef;        //방어력
        public UILabel LabelStr;        //힘
        public UILabel LabelInt;        //지능
        public UILabel LabelDex;        //민첩
        public UILabel LabelCon;        //체력

        private FriendData fd;

        public void SetData(FriendData fd)
        {
            if (fd == null)
            {
                Constants.LogError("FriendData is null");
                return;
            }

            this.fd = fd;
            SetData(fd.mStatus);
        }

        private void SetData(CharacterStatus characterStatus)
        {
            var status = characterStatus == null ? null : characterStatus.FinalStatus;

            if (status == null)
            {
                return;
            }

            // 공격력 표시 (최대치+최소치 나누기 2)
            LabelAtk.text = getStatusText(
                (status._MinATK + status._MaxATK) / 2,
                (status._BasicMinATK + status._BasicMaxATK) / 2, false);

            LabelDef.text = getStatusText(status._Defence, status._BasicDefence, false);
            LabelStr.text = getStatusText(status._STR, status._BasicSTR, false);
            LabelInt.text = getStatusText(status._INT, status._BasicINT, false);
            LabelDex.text = getStatusText(status._DEX, status._BasicDEX, false);
            LabelCon.text = getStatusText(status._CON, status._BasicCON, false);
        }

        /// <summary>
        /// Wraps the text in [c]...[/c]. With isMilli, the value is shown times 0.1 (125 becomes
        /// 12.5), but the difference is always shown unscaled.
        /// </summary>
        private string getStatusText(int calcurateValue, int basicValue, bool isMilli)
        {
            StringBuilder sb = new StringBuilder();
            sb.Length = 0;
            sb.Append("[c]");
            sb.Append(!isMilli ? calcurateValue : calcurateValue * 0.1);

            if (calcurateValue != basicValue)
            {
                sb.Append("[00FF00]");
                sb.Append(" (+").Append(calcurateValue - basicValue).Append(")");
                sb.Append("[-]");
            }

            sb.Append("[/c]");
            return sb.ToString();
        }

        /// <summary>
        /// Range form. Example: final 10 and 15 against basic 8 and 12 gives 10~15 followed by
        /// (+2~3) in green.
        /// </summary>
        private string getStatusText(int calcurateValue1, int calcurateValue2, int basicValue1, int basicValue2)
        {
            StringBuilder sb = new StringBuilder();
            sb.Length = 0;
            sb.Append("[c]");
            sb.Append(calcurateValue1).Append("~").Append(calcurateValue2);

            if (calcurateValue1 != basicValue1 || calcurateValue2 != basicValue2)
            {
                sb.Append("[00FF00]");
                sb.Append(" (+").Append(calcurateValue1 - basicValue1).Append("~").Append(calcurateValue2 - basicValue2).Append(")");
                sb.Append("[-]");
            }

            sb.Append("[/c]");
            return sb.ToString();
        }

    }
}
