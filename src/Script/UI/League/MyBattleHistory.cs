/*
 * Panel showing the player's own league attack and defence win and loss counts. onLocalize sets
 * the heading labels and then reapplies the last data, so the values survive a language change.
 * SetData stores the data, fills the four counters and shows the panel; when the data or its
 * personal tally is null, it changes nothing else.
 */
using Script.Data.Enum;
using UnityEngine;

namespace Script.UI.League
{
    /// <summary>
    /// 내 대전 정보
    /// </summary>
    public class MyBattleHistory : BaseLocalizeLabel
    {
        [SerializeField]
        UILabel labelAttckWinValue = null;
        [SerializeField]
        UILabel labelAttackLoseValue = null;
        [SerializeField]
        UILabel labelDefenceWinValue = null;
        [SerializeField]
        UILabel labelDefenceLoseValue = null;

        [SerializeField]
        UILabel labelAttack = null;
        [SerializeField]
        UILabel labelDefense = null;
        [SerializeField]
        UILabel labelAttckWin = null;
        [SerializeField]
        UILabel labelAttackLose = null;
        [SerializeField]
        UILabel labelDefenceWin = null;
        [SerializeField]
        UILabel labelDefenceLose = null;

        GameObject myGameObject = null;
        /// <summary>
        /// The last data passed to SetData, kept so onLocalize can reapply it; may be null.
        /// </summary>
        LeagueCharacterInfo leagueCharacterInfo = null;

        protected override void Awake()
        {
            myGameObject = gameObject;
            base.Awake();
        }

        protected override void onLocalize()
        {
            labelAttack.text = LocalUtil.ToText(E_LocalizeKey.A853);
            labelDefense.text = LocalUtil.ToText(E_LocalizeKey.A854);
            // The win heading and the loss heading each share one text between the attack and
            // defence columns.
            labelAttckWin.text = labelDefenceWin.text = LocalUtil.ToText(E_LocalizeKey.A538);
            labelAttackLose.text = labelDefenceLose.text = LocalUtil.ToText(E_LocalizeKey.A539);

            // With no data yet, this stores null and returns, so an early localize pass changes no
            // values.
            SetData(leagueCharacterInfo);
        }

        /// <summary>
        /// Find is empty, so every label must be assigned through serialized fields.
        /// </summary>
        public override void Find()
        {
        }

        public void SetData(LeagueCharacterInfo data)
        {
            leagueCharacterInfo = data;
            if (data == null || data.m_MyInfo == null)
                return;

            labelAttckWinValue.text = data.m_MyInfo.AttackWin.ToString();
            labelAttackLoseValue.text = data.m_MyInfo.AttackLose.ToString();
            labelDefenceWinValue.text = data.m_MyInfo.DefenceWin.ToString();
            labelDefenceLoseValue.text = data.m_MyInfo.DefenceLose.ToString();

            // The panel is shown only for valid data; a null tally leaves its visibility as it
            // was.
            SetActive(true);
        }

        public void SetActive(bool isActive)
        {
            myGameObject.SetActive(isActive);
        }
    }
}
