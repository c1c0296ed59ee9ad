/*
 * Shows one character class: its job name, its description and four stats, each drawn as a row of
 * up to five pips. SetData stores the class and fills the labels. Init sets the localized stat
 * captions and redraws any class already stored, so data set before Init still appears.
 */
using Script.Data.Enum;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Script.UI.Character.Data
{
	public class ClassInfo : MonoBehaviour
	{
		public UILabel labelClass;

		public UILabel labelDescription;

		public UILabel labelStrength;

		public UILabel labelDexterity;

		public UILabel labelIntelligence;

		public UILabel labelCobstitution;

		public Transform strength;

		public Transform dexterity;

		public Transform intelligence;

		public Transform cobstitution;

		private ClassData classData;

		public ClassInfo()
		{
		}

		public void Init()
		{
			this.labelStrength.text = LocalUtil.ToText(E_LocalizeKey.A105);
			this.labelDexterity.text = LocalUtil.ToText(E_LocalizeKey.A106);
			this.labelIntelligence.text = LocalUtil.ToText(E_LocalizeKey.A107);
			this.labelCobstitution.text = LocalUtil.ToText(E_LocalizeKey.A108);
			if (this.classData != null)
			{
				this.SetData(this.classData);
			}
		}

		public void SetData(ClassData _data)
		{
			this.classData = _data;
			this.labelClass.text = JobUtil.GetJobName(this.classData.characterJob, string.Empty, string.Empty);
			this.labelDescription.text = this.classData.description;
			this.SetStatus(this.classData.status);
		}

		private void SetStatus(ClassData.Status _status)
		{
			// Each stat row needs at least five children. A stat of 3 turns on children 0 to 2 and
			// hides 3 and 4; values above 5 show all five, and zero or less shows none.
			for (int i = 0; i < 5; i++)
			{
				this.strength.GetChild(i).gameObject.SetActive(i < _status.Str);
				this.dexterity.GetChild(i).gameObject.SetActive(i < _status.Dex);
				this.intelligence.GetChild(i).gameObject.SetActive(i < _status.Int);
				this.cobstitution.GetChild(i).gameObject.SetActive(i < _status.Cob);
			}
		}
	}
}
