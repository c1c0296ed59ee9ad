/*
 * Holds one ranking entry as plain public fields, such as rank, score, result counts, costs and
 * time gaps; Sort has an empty body and changes nothing.
 */
using Script.Data.Enum;
using UnityEngine;

public class PvPTagRankData
{
	public long Rank;

	public double Score;

	public bool IsMyData;

	public int WinCount;

	public int LoseCount;

	public int DrawCount;

	public int ContiWinCount;

	public int RankPoint;

	public short ItemRand;

	public short ItemRandKey;

	public long EndGapTime;

	public long RewardGapTime;

	public int RankKind;

	public int QuestID;

	public long StartRank;

	public int CunsumeCash1;

	public int CunsumeCash2;

	public int CunsumeCash3;

	public int CunsumeGold;

	public byte RewardFloa;

	public void Sort()
	{
	}
}
