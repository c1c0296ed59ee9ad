/*
 * Reads the roulette table into a list kept in database order and a dictionary by roulette ID, and
 * collects the gift IDs of rows whose gift type is 1. A row with a repeated ID is logged and left
 * out of the dictionary, but it stays in the list, because the list is the database result itself.
 * Asking for the full list first hands the collected gift IDs to the item manager.
 */
using System.Collections.Generic;
using Script.Data.DNData;

namespace Script.Data.Manager
{
    public class RouletteDataManager : Base.BaseDataManager<RouletteDataManager>
    {
        Dictionary<byte, RouletteData> rouletteDataDic = new Dictionary<byte, RouletteData>();
        List<RouletteData> rouletteDataList = new List<RouletteData>();
        List<int> itemIDList = new List<int>();

        public RouletteDataManager() : base() { }

        protected override void setLoadEvent()
        {
            _setLoadEvent(readRouletteData, 2);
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
            // Empties the dictionary and the ID list but leaves the last list that was read in
            // place.
            if (rouletteDataDic != null)
            {
                rouletteDataDic.Clear();
            }

            if (itemIDList != null)
                itemIDList.Clear();
        }

        protected override void clearCachedData()
        {
        }

        /// <summary>
        /// 룰렛 데이터 획득.
        /// </summary>
        /// <param name="progress"></param>
        private void readRouletteData(ref float progress)
        {
            var data = SQLiteManager.Instance.GameDatabase.ReadTable<RouletteData>();
            if (data == null)
                return;

            int count = data.Count;

            rouletteDataDic.Clear();
            itemIDList.Clear();

            this.rouletteDataList = data;

            for (int idx = 0; idx < count; ++idx)
            {
                // Progress runs from 0 up to (count - 1) / count, for example 0, 0.25, 0.5, 0.75
                // for four rows; it is not set to 1 here.
                progress = (float)idx / (float)count;

                if (data[idx] == null)
                    continue;

                byte id = data[idx].id;
                if (rouletteDataDic.ContainsKey(data[idx].id))
                {
                    Constants.LogError("중복된 데이터가 존재합니다 id = ", id);
                    continue;
                }
                rouletteDataDic.Add(id, data[idx]);


                if (data[idx].gift_type == 1)
                    itemIDList.Add(data[idx].gift);
            }
        }


        public RouletteData GetRouletteData(byte id)
        {
            if (rouletteDataDic.ContainsKey(id))
                return rouletteDataDic[id];
            else
                return null;
        }

        public List<RouletteData> GetRouletteDataList()
        {
            // Item data for the gift type 1 rows is requested again on every call, before the list
            // is returned.
            readItemData();
            return this.rouletteDataList;
        }

        private void readItemData()
        {
            if (itemIDList.Count > 0)
            {
                ItemDataManager.Instance.ReadItemList(itemIDList);
            }
        }
    }
}
