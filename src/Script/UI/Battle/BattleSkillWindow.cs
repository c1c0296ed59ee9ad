/*
 * Runs the four-slot battle skill bar. It maps indices 0–3 to slot components, refreshes icons
 * from SkillManager whenever the equipped skills change, and forwards cooldown values from the
 * character's skill animation to the matching slot. When a cooldown reaches zero while the window
 * is shown, that slot's Ready sprite flashes for one second. It also moves the whole skill widget
 * when the auto attack state changes. Every event subscribed in init is removed in destroy.
 */
namespace Script.UI.Battle
{
	using GameSystem.Manager;
	using UnityEngine;
    using System.Collections.Generic;
    using Script.UI.Base;

    public class BattleSkillWindow : WindowObject
	{
        private UIWidget widgetSkill;
		/// <summary>
		/// Index i of both arrays is the slot with key i in skillButtonDic, and readyColor[i] is
		/// the tween on readySpr[i].
		/// </summary>
		private UISprite[] readySpr = new UISprite[4];
		private TweenColor[] readyColor = new TweenColor[4];
		/// <summary>
		/// Keys 0–3 are also the equip slot index sent to SkillManager and the index carried by
		/// cooldown events.
		/// </summary>
		private Dictionary<int, UIBattleSkillSlot> skillButtonDic = new Dictionary<int, UIBattleSkillSlot>();

		protected override void init()
		{
			//UI 별
			skillButtonDic.Add(0, GetUIContainer.Get<UIBattleSkillSlot>("Skill01"));
			skillButtonDic.Add(1, GetUIContainer.Get<UIBattleSkillSlot>("Skill02"));
			skillButtonDic.Add(2, GetUIContainer.Get<UIBattleSkillSlot>("Skill03"));
			skillButtonDic.Add(3, GetUIContainer.Get<UIBattleSkillSlot>("Skill04"));

			widgetSkill = GetUIContainer.Get<UIWidget>("widgetSkill");

			//스킬쿨타임 변화 연결
			if (CharacterManager.Instance != null)
				CharacterManager.Instance.m_SkillAnimation.OnChangeCoolTime += setSkillUICooltime;

			if (SkillManager.IsInatance)
				SkillManager.Instance.onChangedSkillEquipInfo += updateSkill;

			// Slot i's Ready sprite is found at Skill0{i+1}/Ready, so i = 0 gives "Skill01/Ready".
			var trans = transform.FindChild("Widget/Skill");
			for (int i = 0; i < 4; i++)
			{
				readySpr[i] = trans.FindChild(string.Format("Skill0{0}/Ready", i + 1)).GetComponent<UISprite>();
				readyColor[i] = readySpr[i].GetComponent<TweenColor>();
			}

			//장착 스킬 아이콘
			updateSkill();

			if (OptionManager.Instance != null)
				OptionManager.Instance.OnAutoAttackStateChange += onAutoAttack;

			// The auto attack event only reports changes, so the current state is applied once
			// here to place the widget correctly from the start.
			bool isAutoAttack = OptionManager.Instance == null ? false : OptionManager.Instance.IsAutoAttack;
			onAutoAttack(isAutoAttack);
		}

		protected override void destroy()
		{
			//스킬쿨타임 변화 연결 해제
			if (CharacterManager.Instance != null)
				CharacterManager.Instance.m_SkillAnimation.OnChangeCoolTime -= setSkillUICooltime;

			//장착 스킬 변경 이벤트 연결 해제
			if (SkillManager.IsInatance)
				SkillManager.Instance.onChangedSkillEquipInfo -= updateSkill;

			if (OptionManager.Instance != null)
				OptionManager.Instance.OnAutoAttackStateChange -= onAutoAttack;
		}

		protected override void overrideShowWindow(bool show)
		{

		}

		protected override void onLocalize()
		{

		}

		/// <summary>
		/// Unity stops coroutines when an object is deactivated, so a flash cut short never reaches
		/// its hide step; every Ready sprite is hidden again on enable.
		/// </summary>
		private void OnEnable()
		{
			for (int i = 0; i < readySpr.Length; i++)
			{
				if (readySpr[i] != null)
				{
					readySpr[i].enabled = false;
				}
			}
		}

		private void updateSkill()
		{
			if (SkillManager.Instance == null)
				return;

			// Keys must run from 0 to Count-1 without gaps, because the loop index is used as a
			// dictionary key.
			for (int i = 0; i < skillButtonDic.Count; i++)
				skillButtonDic[i].SetData(i, SkillManager.Instance.GetEquipSkillIcon(i));
		}

		private void setSkillUICooltime(int index, float coolTimeValue)
		{
			if(skillButtonDic.ContainsKey(index))
				skillButtonDic[index].SetCooltime(coolTimeValue);

			// The flash needs an exact 0 value and a shown window; the coroutine is started by
			// name and receives the slot index.
			if (coolTimeValue == 0 && IsShow)
			{
				StartCoroutine("standBySkillReadyAnim", index);
			}
		}

        /// <summary>
        /// Both layouts keep the widget 468 wide and 100 high: -972 to -504 and -504 to -36 are
        /// both 468, and 34 to 134 and 172 to 272 are both 100. Auto attack shifts the widget 468
        /// left and 138 down.
        /// </summary>
        private void onAutoAttack(bool isAutoAttack)
        {
            if(isAutoAttack)
            {
                widgetSkill.leftAnchor.absolute = -972;
                widgetSkill.rightAnchor.absolute = -504;
                widgetSkill.bottomAnchor.absolute = 34;
                widgetSkill.topAnchor.absolute = 134;
            }
            else
            {
                widgetSkill.leftAnchor.absolute = -504;
                widgetSkill.rightAnchor.absolute = -36;
                widgetSkill.bottomAnchor.absolute = 172;
                widgetSkill.topAnchor.absolute = 272;
            }
        }

		//스킬이 ready상태가되면 애니메이션
		private System.Collections.IEnumerator standBySkillReadyAnim(int num)
		{
			// The tween is rewound before the sprite is shown so each flash starts from its first
			// color; the sprite is hidden after one second whatever the tween length.
			readyColor[num].ResetToBeginning();
			readySpr[num].enabled = true;

			readyColor[num].PlayForward();

			yield return new WaitForSeconds(1f);

			readySpr[num].enabled = false;
		}
    }
}
