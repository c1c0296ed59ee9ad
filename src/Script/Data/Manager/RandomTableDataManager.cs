/*
 * Serves numbers from a fixed table read from the game database instead of a runtime generator. A
 * cursor, reset to zero by clearData or set by SetIndex, picks the entry to read and advances
 * after each draw, so the same start always replays the same sequence. GetRandom maps a draw into
 * a range by remainder.
 */
using System;

namespace Script.Data.Manager
{
    public class RandomTableDataManager : Base.BaseDataManager<RandomTableDataManager>
    {
        public RandomTableDataManager() : base() { }

        int seed = 0;
        int[] arrayRandomTable;

        protected override void setLoadEvent()
        {
            _setLoadEvent(readRandomTableData, -1);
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
            this.seed = 0;

            if (this.arrayRandomTable != null)
                this.arrayRandomTable = null;
        }

        protected override void clearCachedData()
        {
        }

        private void readRandomTableData(ref float progress)
        {
            progress = 0.0f;

            arrayRandomTable = SQLiteManager.Instance.GameDatabase.GetRandomTable();

            progress = 1.0f;
        }

        /// <summary>
        /// 번호를 지정하여 랜덤 값을 가져오도록 함...
        /// </summary>
        public void SetIndex(int seed)
        {
            this.seed = seed;
        }

        /// <summary>
        /// 최소값과 최대값 지정.
        /// : 테이블으로 가져온 값에 최소값과 최대값을 비례해서 가져오도록 함...
        /// </summary>
        public int GetRandom(int min, int max)
        {
            // When min exceeds max, the range becomes one wide and the result is always min: (5,
            // 2) gives max 6 and dis 1, and any value % 1 is 0.
            if (min > max)
                max = min+1;

            int dis = max - min;
            int value = getRandom();
            // Example: min 10, max 15 and a table value of 23 give 23 % 5 = 3, so the result is
            // 13. Equal bounds skip the remainder and return min.
            if (dis != 0)
                dis = value % Math.Abs(dis);

            int random = min + dis;

            return random;
        }

        public int GetRandomData(int index)
        {
            if (index >= arrayRandomTable.Length)
                return -1;
            
            return arrayRandomTable[index];
        }

        /// <summary>
        /// seed로 접근하여 랜덤값을 가져오도록함...
        /// </summary>
        private int getRandom()
        {
			if (this.arrayRandomTable != null)
			{
				int result = 0;

				// Wraps once the cursor reaches the end: cursor 12 on a 10-entry table reads entry
				// 2.
				if(arrayRandomTable.Length <= seed)
                {
                    seed = seed % arrayRandomTable.Length;
                }

				result = (int)arrayRandomTable.GetValue(seed);
				++seed;

				return result;
			}

			return -1;
        }
    }
}
