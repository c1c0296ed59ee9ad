/*
 * Describes one step of a combo: the input key, the animation and the window in which the next
 * input is taken. It also holds movement and rotation, effect unlinking, knockback, status
 * effects, screen shake, forward movement and a list of power values. The copy constructor copies
 * every field, so any new field must be added there too or copies will lose it.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class ComboKey
{
    [TooltipCustomAttribute("콤보 이름", "콤보 이름입니다.")]
    public string ComboName;

    [TooltipCustomAttribute("콤보 키", "A, M 등의 키를 설정가능합니다.", typeof(Constants.ChainComboEnum.E_AttackKey))]
    public Constants.ChainComboEnum.E_AttackKey key;

    [TooltipCustomAttribute("콤보 애니메이션", "_finish가 붙은 애니메이션은 추가할 필요가 없습니다.", typeof(Constants.ChainComboEnum.E_COMBO))]
    public Constants.ChainComboEnum.E_COMBO startAni2;

    [TooltipCustomAttribute("콤보 입력 시작 시간", "_finish 시작 시간입니다. (콤보가 입력되는 시간)")]
    public float finishStartTime;

    [TooltipCustomAttribute("콤보 입력 유지 시간", "콤보 입력이 유지되는 시간입니다.")]
    public float finishDuration;

    [TooltipCustomAttribute("콤보중 회전 가능", "설정되어 있으면 콤보중에 회전이 가능해 집니다.")]
    public bool IsRotAble;

    /// <summary>
    /// The tooltip says this must be earlier than the input window; nothing in this class checks
    /// that.
    /// </summary>
    [TooltipCustomAttribute("움직임 가능 시간", "설정된 시간 뒤에 움직임이 가능해지며 콤보 입력 시작시간~유지시간 보다 작아야 작동됩니다.")]
    public float MoveableStartTime;

    [TooltipCustomAttribute("이펙트 링크 해제", "설정시에 설정된 시간 뒤에 캐릭터에 링크된 이펙트의 링크를 해제합니다.")]
    public bool IsEffectExit;

    [TooltipCustomAttribute("링크 해제 시간", "설정된 시간 뒤에 캐릭터에 링크된 이펙트가 링크 해제됩니다.")]
    public float EffectExitTime;

    [TooltipCustomAttribute("밀려나는 양", "이 콤보에 맞고 적이 뒤로 밀려나는 정도입니다.")]
    public float plusSpeed;

    [TooltipCustomAttribute("다운 공격", "설정시 다운된 대상을 공격가능합니다.")]
    public bool isDownAttack;

    [TooltipCustomAttribute("띄우기", "설정시 공격을 받은 대상은 공중에 뜹니다.")]
    public bool isBlowAttack;
    [TooltipCustomAttribute("기절 공격", "설정시 공격을 받은 대상은 기절합니다.")]
    public bool isStunAttack;
    [TooltipCustomAttribute("빙결 공격", "설정시 공격을 받은 대상은 빙결됩니다.")]
    public bool isFrozenAttack;
    [TooltipCustomAttribute("화상 공격", "설정시 공격을 받은 대상은 화상에 걸립니다.")]
    public bool isBurnAttack;
    [TooltipCustomAttribute("느려짐 공격", "설정시 공격을 받은 대상은 이동속도가 줄어듭니다.")]
    public bool isSlowAttack;
    /// <summary>
    /// Per its tooltip, one probability is shared by all six status flags above. It is stored as
    /// given, with no range check.
    /// </summary>
    [TooltipCustomAttribute("상태이상 확률", "위의 상태이상 공격들의 확률을 설정합니다. (다수 설정시에도 공통 확률)")]
    public float SateRate;

    [TooltipCustomAttribute("화면 흔들림 시작 시간", "화면 흔들림이 시작하는 시간입니다.\n강한 공격등의 이펙트 용도입니다.")]
    public float shakeDelay;
    [TooltipCustomAttribute("화면 흔들림 유지 시간", "화면 흔들림이 유지되는 시간입니다.")]
    public float shakeTime;

    [TooltipCustomAttribute("흔들림 강도", "화면을 흔드는 강도입니다.\n너무 강하면 정신이 없습니다.")]
    public float shakePower;
    [TooltipCustomAttribute("전방이동 시작 시간", "콤보를 사용하면서 앞으로 이동되기 시작하는 시간입니다.")]
    public float moveForwardDelay;
    [TooltipCustomAttribute("전방이동 유지 시간", "앞으로 이동되는 유지 시간입니다.")]
    public float moveForwardDuration;
    [TooltipCustomAttribute("전방이동 속도", "앞으로 이동하는 속도입니다.")]
    public float moveForwardSpeed;

    /// <summary>
    /// Starts as an empty list rather than null, so a freshly built key can be copied without the
    /// AddRange below failing.
    /// </summary>
    public List<float> Power = new List<float>();

    public ComboKey() { }

    /// <summary>
    /// The source must not be null. Every scalar field is copied by value.
    /// </summary>
    public ComboKey(ComboKey ckey)
    {
        ComboName = ckey.ComboName;
        key = ckey.key;
        startAni2 = ckey.startAni2;
        finishStartTime = ckey.finishStartTime;
        finishDuration = ckey.finishDuration;
        IsRotAble = ckey.IsRotAble;
        MoveableStartTime = ckey.MoveableStartTime;
        IsEffectExit = ckey.IsEffectExit;
        EffectExitTime = ckey.EffectExitTime;
        plusSpeed = ckey.plusSpeed;

        isDownAttack = ckey.isDownAttack;
        isBlowAttack = ckey.isBlowAttack;
        isStunAttack = ckey.isStunAttack;
        isFrozenAttack = ckey.isFrozenAttack;
        isBurnAttack = ckey.isBurnAttack;
        isSlowAttack = ckey.isSlowAttack;
        SateRate = ckey.SateRate;

        shakeTime = ckey.shakeTime;
        shakePower = ckey.shakePower;
        shakeDelay = ckey.shakeDelay;
        moveForwardDuration = ckey.moveForwardDuration;
        moveForwardSpeed = ckey.moveForwardSpeed;
        moveForwardDelay = ckey.moveForwardDelay;

        // Copies the floats into this key's own list, so later changes to either list do not
        // affect the other. A null source list makes AddRange throw.
        Power.AddRange( ckey.Power );

    }
}
