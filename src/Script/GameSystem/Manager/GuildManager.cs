/*
 * Holds the player's guild state: ID, position, name and a skill list. Any GUILD_STATUS_CHANGE
 * message triggers a GUILD_MY request with guild info on page 0. The GUILD_MY response then sets
 * GuildID and GuildPosition, and a failed response resets both. clearServerData does nothing, so
 * these values survive a server-data clear.
 */
using Script.GameSystem.Manager.Base;

namespace Script.GameSystem.Manager
{

    /// <summary>
    /// 길드 정보에 대한 model 역할을 한다.
    /// </summary>
    public class GuildManager : BaseManager<GuildManager>
    {
        public enum E_GuildPosition
        {
            None       = 0,
            /// <summary>
            /// 단원
            /// </summary>
            Member     = 1,
            /// <summary>
            /// 부길드장
            /// </summary>
            PartMaster = 2,
            /// <summary>
            /// 길드장
            /// </summary>
            Master     = 3
        }

        public E_GuildPosition GuildPosition { get; set; }

        private int guildID;
        /// <summary>
        /// The setter skips equal values, so OnChangeGuildID fires only on a real change, including
        /// the change to 0 on a failed GUILD_MY.
        /// </summary>
        public int                             GuildID
        {
            get { return guildID; }
            set
            {
                if( guildID == value )
                {
                    return;
                }

                guildID = value;
                OnChangeGuildID.Execute( guildID );
            }
        }

        public string GuildName { get; set; }

        /// <summary>
        /// Public and never filled or cleared by the code here.
        /// </summary>
        public System.Collections.Generic.List<GuildSkill> GuildSkillList =
            new System.Collections.Generic.List<GuildSkill>();

        public System.Action<int>                   OnChangeGuildID;

        protected override void addEvent()
        {
            Protocol.GUILD_STATUS_CHANGE.AddEvent( onGuildStatusChange );
            Protocol.GUILD_MY.AddEvent( onGuildMy );
        }

        protected override void removeEvent()
        {
            Protocol.GUILD_STATUS_CHANGE.RemoveEvent( onGuildStatusChange );
            Protocol.GUILD_MY.RemoveEvent( onGuildMy );
        }

        protected override void clearServerData()
        {
        }

        public void SendGuildMy(bool isNeedGuildInfo, int page)
        {
            Sfs2X.Entities.Data.SFSObject sendData = Sfs2X.Entities.Data.SFSObject.NewInstance();
            // 1 asks the server to include guild info and 0 leaves it out.
            sendData.PutByte( "1", ( byte )( isNeedGuildInfo ? 0x01 : 0x00 ) );
            sendData.PutInt( "2", page );
            Protocol.GUILD_MY.Send( sendData );
        }

        private void onGuildStatusChange( bool isSuccess,
                                          Sfs2X.Entities.Data.SFSObject sfsObject,
                                          ResultCode rCode )
        {
            // The incoming status message is not read, and the success flag is ignored. Any change
            // simply triggers a full reload of the player's guild.
            SendGuildMy( true, 0 );
        }

        private void onGuildMy(bool isSuccess, Sfs2X.Entities.Data.SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess == true)
            {
                if (sfsObject.ContainsKey("1") == true)
                {
                    // [1] int guild_id
                    GuildID = sfsObject.GetInt("1");
                }
                
                if (sfsObject.ContainsKey("2") == true)
                {
                    // [2] byte 길드 직위
                    GuildPosition = Constants.ToEnum<E_GuildPosition>(sfsObject.GetByte("2"));
                }
            }
            else
            {
                // Failure clears guild membership locally. Setting GuildID to 0 notifies
                // OnChangeGuildID when it was nonzero.
                GuildID       = 0;
                GuildPosition = E_GuildPosition.None;
            }
        }
    }
}
