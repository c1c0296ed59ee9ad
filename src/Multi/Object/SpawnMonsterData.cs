/*
 * Plain holders for a spawn wave: a protocol byte, a count and spawn entries, each listing monster
 * indexes and an aggro target cid.
 */
using UnityEngine;
using Sfs2X.Util;
using System;

namespace Multi.Object
{
    public class SpawnMonsterData
    {
        public int aggroCID;   //어그로 대상 cid
        public byte size;
        public short[] monsterIndexs;
    }
    public class SpawnMonsterWaveData
    {
        public byte protocol;
        public byte count;
        public SpawnMonsterData[] spawnMonsterDatas;
    }
}
