/*
 * A character in a PvP tag team, with its cid, index and active flag; IsMain is true when its cid
 * equals the main cid.
 */
using UnityEngine;

namespace Multi.Object
{
    public class PvPTagCharInfo
    {
        public short CharIndex;       //cid -> index로 변환 받을시 대체
        public int Cid;
        public int MainCid;
        public bool IsActive;

        public PvPTagCharInfo(int mainCid, short cindex, int cid, bool isActive)
        {
            MainCid = mainCid;
            Cid = cid;
            CharIndex = cindex;
            IsActive = isActive;
        }

        public bool IsMain
        {
            get { return Cid == MainCid; }
        }
    }
}
