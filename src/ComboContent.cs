/*
 * Describes one combo as serializable settings with editor tooltips. It holds the job and level
 * that unlock the combo, an attack bonus, how the attack repeats or finishes, UI and AI flags, and
 * the ordered ComboKey steps. The copy constructor builds an editable duplicate.
 */
using System;
using System.Collections.Generic;
using Script.GameSystem.Job;
/// <summary>
/// 콤보 컨텐츠
/// </summary>
[Serializable]
public class ComboContent
{
	/// <summary>
	/// Values are explicit and skip 1, so casting the integer 1 gives no named member.
	/// </summary>
	public enum E_Attribute
	{
		/// <summary>
		/// 연속공격
		/// </summary>
		ContinuousAttack = 0,

		/// <summary>
		/// 공격
		/// </summary>
		Attack = 2,

		None = 3
	}
	[TooltipCustomAttribute( "콤보 이름", "콤보 이름입니다.\n실제로 적용되는건 없습니다." )]
	public string ComboName;

	[TooltipCustomAttribute( "무기 타입", "콤보 무기 타입입니다.\n해당 무기를 꼈을때만 사용 가능해집니다.", typeof( BaseJob.E_Job ) )]
	public BaseJob.E_Job JobType = BaseJob.E_Job.Knight;

	[TooltipCustomAttribute( "콤보 사용 레벨", "콤보를 사용 가능한 레벨입니다.\n해당 레벨이 되었을때만 사용 가능해집니다." )]
	public int level;

    /// <summary>
    /// The tooltip asks for a value from 0 to 1, but nothing here checks that range.
    /// </summary>
    [TooltipCustomAttribute("공격력 증가%", "이 콤보를 사용하면 해당 값만큼 공격력이 증가합니다.\n0~1 사이의 값이여야 합니다.")]
    public float AtkIncPer;

	[TooltipCustomAttribute( "공격 방식", "ContinuousAttack: 연속공격(계속 반복되는 콤보)\nAttack: finish 동작에서 공격", typeof( ComboContent.E_Attribute ) )]
	public ComboContent.E_Attribute attribute;

	[TooltipCustomAttribute( "콤보 UI 설정", "설정시 콤보 UI에 뜹니다" )]
	public bool IsCombo;

	[TooltipCustomAttribute( "가짜 콤보 설정", "설정시 설정된 콤보는 같은 커맨드를 가진것이 있어도 최우선적으로 인식하여 설정된 콤보까지는 이 값을 사용하게 됩니다. 사용하는 이유는 앞부분 콤보를 사용할때는 배율을 다르게 하기 위해서입니다. 이 변수는 AI를 위해서 존재합니다." )]
	public bool IsFake;

	public List<ComboKey> keyList;

	public ComboContent()
	{
	}

	/// <summary>
	/// The source must not be null. keyList gets a new list, but that list holds the same ComboKey
	/// objects as the source. A null source list leaves keyList null.
	/// </summary>
	public ComboContent( ComboContent content )
	{
		ComboName = content.ComboName;
		JobType = content.JobType;
		level = content.level;
        AtkIncPer = content.AtkIncPer;
		attribute = content.attribute;
		IsCombo = content.IsCombo;
		IsFake = content.IsFake;
		if ( content.keyList != null )
			keyList = new List<ComboKey>( content.keyList );
	}
}
