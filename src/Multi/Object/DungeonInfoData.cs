/*
 * Holds a dungeon's name, description, start and end times, quest IDs and the player's rank; a new
 * instance has an empty quest list and -1 rank values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Multi.Object
{
    public class DungeonInfoData {
        public int Seq;
        public string DungeonName;
        public string DungeonDesc;
        public long StartTime;
        public long EndTime;
        public List<int> QuestIDList;

        public int RankSeq;
        public long MyRank;
        public double MyRankPoint;

        public DungeonInfoData()
        {
            QuestIDList = new List<int>();

            MyRank = -1;
            MyRankPoint = -1;
        }
    }
}
