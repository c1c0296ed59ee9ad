/*
 * Loads character attack settings into a two-level dictionary, attack id then attack level. Each
 * request gets a new AttackInfo built from the stored one. The reader is registered at order 1
 * through the base class, and clearData empties the dictionary when the manager loading scene is
 * loaded again.
 */
using System.Collections.Generic;
using Multi.Object;
using Script.Data.DNData;
using Script.Data.Manager.Base;

namespace Script.Data.Manager
{
	public class CharAttackInfoDataManager : BaseDataManager<CharAttackInfoDataManager>
	{
        //key 어택 아이디, key 레벨, value 어택인포)
        private Dictionary<int, Dictionary<int, AttackInfo>> charAttackInfoDataDic;

        #region method

        protected override void setLoadEvent()
        {
            _setLoadEvent( this.readcharAttackInfoData, 1 );
        }

        protected override void preLoad()
        {
        }

        protected override void addEvent()
        {
        }

        protected override void removeEvent()
        {
        }

        protected override void clearData()
        {
            if ( this.charAttackInfoDataDic != null ) {
                this.charAttackInfoDataDic.Clear();
            }
        }

        protected override void clearCachedData()
        {
        }

        /// <summary>
        /// A null table leaves existing data untouched, and progress is i / count before each row.
        /// attack_level is a byte widened to int. A repeated id and level pair keeps the first row
        /// and only logs the rest.
        /// </summary>
        private void readcharAttackInfoData( ref float progress )
        {
            List<CharAttackInfoDataHelper> helperList = SQLiteManager.Instance.GameDatabase.ReadTable<CharAttackInfoDataHelper>();
            if ( helperList == null ) {
                return;
            }

            int count = helperList.Count;
            if ( this.charAttackInfoDataDic == null ) {
                this.charAttackInfoDataDic = new Dictionary<int, Dictionary<int, AttackInfo>>();
            }

            this.charAttackInfoDataDic.Clear();

            for ( int i = 0; i < count; ++i ) {
                progress = (float) i / count;

                if ( helperList[i] == null ) {
                    continue;
                }

                int attackID = helperList[i].attack_id;
                int attackLevel = helperList[i].attack_level;

                if(!charAttackInfoDataDic.ContainsKey(attackID))
                {
                    charAttackInfoDataDic.Add(attackID, new Dictionary<int,AttackInfo>());
                }

                if ( this.charAttackInfoDataDic[attackID].ContainsKey( attackLevel ) )
                {
                    Constants.LogError( "겹치는 값이 존재합니다 : attackID = ", attackID, ", attackLevel = ", attackLevel );
                }
                else
                {
                    this.charAttackInfoDataDic[attackID].Add( attackLevel, new Multi.Object.AttackInfo( helperList[i] ));
                }
            }
        }

        /// <summary>
        /// Ids up to 10000 pass unchanged. A larger id keeps its thousands, gets 100 added and
        /// keeps its last two digits, so 23456 gives 23000 + 100 + 56 = 23156 and reads the same
        /// entry as 23156. A missing id or level is logged and null is returned.
        /// </summary>
        public Multi.Object.AttackInfo GetCharAttackInfoData( int attackID, int attackLevel )
        {
            //용해판일 경우 아이디 전환
            attackID = (attackID <= 10000 ? attackID: (attackID/1000)*1000+100+attackID%100);

            if ( this.charAttackInfoDataDic.ContainsKey( attackID ) )
            {
                if( this.charAttackInfoDataDic[attackID].ContainsKey( attackLevel ) )
                {
                    // A new AttackInfo is constructed from the stored one rather than handing out
                    // the stored instance.
                    return new Multi.Object.AttackInfo( this.charAttackInfoDataDic[attackID][attackLevel] );
                }
                else
                {
                    Constants.LogError( "해당하는 AttackID의 AttackLevel이 없습니다: ID: ", attackID, ", Level: ", attackLevel );
                }
            }

            Constants.LogError( "해당하는 AttackID가 없습니다: ", attackID);

            return null;
        }
        #endregion
    }
}
