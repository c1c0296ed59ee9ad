using System;
using Sfs2X.Entities.Data;
using Script.Data.Enum;
using Script.Data.VIP;
using Script.GameSystem.Manager;
using Script.UI.MessageBox;

/// <summary>
/// The character's action points (AP, spent on story stages) and battle points (BP, spent on the
/// other battles), as the server last sent them, each with its refill time: a UTC timestamp in
/// milliseconds at which the points are full again. The server sends both with the character
/// info, the quest start and the character updates.
/// </summary>
public class ActionPointManager : NonCreateSingleton<ActionPointManager>
{
	public int ActionPoint { get; set; }
	public long ActionPointTime { get; set; }
	public int BattlePoint { get; set; }
	public long BattlePointTime { get; set; }

	/// <summary>
	/// AP now: the refill time, once passed, has filled them to the maximum.
	/// </summary>
	public int CurrentAP
	{
		get { return currentPoint(ActionPoint, ActionPointTime, BasisType.ACTION_POINT_MAX, VIPBenefitsType.MAX_ACTIONPOINT_INCREASE); }
	}

	/// <summary>
	/// BP now: the refill time, once passed, has filled them to the maximum.
	/// </summary>
	public int CurrentBP
	{
		get { return currentPoint(BattlePoint, BattlePointTime, BasisType.BATTLE_POINT_MAX, VIPBenefitsType.MAX_BP_INCREASE); }
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Buys a full recharge of battle points with diamonds (BATTLE_POINT_CHARGING). The reply
	/// carries the points ("1"), their refill time ("2") and the diamonds left ("3").
	/// </summary>
	public void SendBattlePointCharging()
	{
		Protocol.BATTLE_POINT_CHARGING.Send(onBattlePointCharging);
	}

	private void onBattlePointCharging(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
	{
		if (!isSuccess)
		{
			MessageBoxUIManager.ShowOK(rCode.Message);
			return;
		}

		if (sfsObject.ContainsKey("1"))
			BattlePoint = sfsObject.GetInt("1");
		if (sfsObject.ContainsKey("2"))
			BattlePointTime = sfsObject.GetLong("2");
		if (sfsObject.ContainsKey("3"))
			SaveDataManager.Instance.SaveData.Dia = sfsObject.GetInt("3");
	}

	/// <summary>
	/// The stored points, or the maximum (the table's maximum plus the VIP increase) once the
	/// refill time has passed; points above the maximum are kept.
	/// </summary>
	private int currentPoint(int point, long refillTime, BasisType maxType, VIPBenefitsType vipIncrease)
	{
		TimeSpan left;
		if (refillTime <= 0 || Constants.TimeStampLeftUtc(refillTime, 0, out left))
			return point;

		int max = maxType.GetInt();
		VIPManager vip = VIPManager.Instance;
		VIPBenefitsData benefits = vip != null ? vip.MyVIPBenefitsData : null;
		int increase;
		if (benefits != null && benefits.BenefitsDic.TryGetValue(vipIncrease, out increase))
			max += increase;

		return Math.Max(point, max);
	}
}
