/*
 * Shows a read-only panel of a character's final stats taken from a FriendData, with one label per
 * stat. SetData stores the data and opens the window, and opening redraws every label through
 * UpdateWindow, which formats each value with one shared StringBuilder. Each line shows the
 * current value and, when it differs from the base value, a green bonus in parentheses. Values
 * flagged as milli are divided by ten and shown as percentages.
 */
namespace Script.UI.Inventory
{
	using Script.UI.Common;
	using System.Text;
	using Script.UI.Base;
	using Script.Data.Enum;
	using Script.Data.Status;

	public class DetailInfoWindow : WindowObject
	{
		private UIButtonHelper btnClose;
		private UILabel labelStrength;
		private UILabel labelDexterity;
		private UILabel labelIntelligence;
		private UILabel labelConstitution;
		private UILabel labelAttack;
		private UILabel labelDeffence;
		private UILabel labelHit;
		private UILabel labelCritical;
		private UILabel labelCriticalDamage;
		private UILabel labelCriticalAvoid;
		private UILabel labelAvoid;
		private UILabel labelHP;
		private UILabel labelMP;
		private UILabel labelMoveSpeed;

		/// <summary>
		/// Null when no data or no status is set; UpdateWindow treats that as nothing to draw.
		/// </summary>
		private FinalCharacterStatusData mStatus
		{
			get
			{
				if (fd == null || fd.mStatus == null) return null;

				return fd.mStatus.FinalStatus;
			}
		}

		/// <summary>
		/// Shared by both getStatusText overloads and cleared at the start of each, so only one
		/// string is built at a time.
		/// </summary>
		private StringBuilder sb = new StringBuilder();

		private FriendData fd;

		#region Override Methods

		protected override void init()
		{
			btnClose = GetUIContainer.Get<UIButtonHelper>("btnClose");
			labelStrength = GetUIContainer.Get<UILabel>("labelStrength");
			labelDexterity = GetUIContainer.Get<UILabel>("labelDexterity");
			labelIntelligence = GetUIContainer.Get<UILabel>("labelIntelligence");
			labelConstitution = GetUIContainer.Get<UILabel>("labelConstitution");
			labelAttack = GetUIContainer.Get<UILabel>("labelAttack");
			labelDeffence = GetUIContainer.Get<UILabel>("labelDeffence");
			labelHit = GetUIContainer.Get<UILabel>("labelHit");
			labelCritical = GetUIContainer.Get<UILabel>("labelCritical");
			labelCriticalDamage = GetUIContainer.Get<UILabel>("labelCriticalDamage");
			labelCriticalAvoid = GetUIContainer.Get<UILabel>("labelCriticalAvoid");
			labelAvoid = GetUIContainer.Get<UILabel>("labelAvoid");
			labelHP = GetUIContainer.Get<UILabel>("labelHP");
			labelMP = GetUIContainer.Get<UILabel>("labelMP");
			labelMoveSpeed = GetUIContainer.Get<UILabel>("labelMoveSpeed");

			EventDelegate.Add(btnClose.onClick, delegate()
			{
				ShowWindow(false);
				SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
			});
		}

		protected override void destroy() { }

		protected override void overrideShowWindow(bool show)
		{
			if (show)
			{
				UpdateWindow();
			}
		}

		protected override void onLocalize()
		{
			btnClose.LocalKey = E_LocalizeKey.A96; // 닫기
		}
		#endregion

		/// <summary>
		/// The field is overwritten even with null, so a later UpdateWindow then draws nothing.
		/// Only non-null data opens the window, and the show path redraws the labels from it.
		/// </summary>
		public void SetData(FriendData fd)
		{
			this.fd = fd;

			if (fd == null)
			{
				return;
			}

			ShowWindow(true);
		}

		/// <summary>
		/// Builds "name : value", or for milli values "name % : value%", where the stored integer
		/// is tenths of a percent. Example: calcurateValue 155 and basicValue 100 with isMilli give
		/// "15.5%" followed by a green " (+5.5%)", rounded to one decimal. Equal values leave out
		/// the bonus part. The [00FF00]…[-] pair colors the bonus inside the [c]…[/c] span.
		/// </summary>
		private string getStatusText(E_LocalizeKey key, int calcurateValue, int basicValue, bool isMilli)
		{
			sb.Length = 0;
			sb.Append(key.ToText()).Append(!isMilli ? " : " : " % : ");

			sb.Append("[c]");
			sb.Append(!isMilli ? calcurateValue : calcurateValue * 0.1);
			sb.Append(!isMilli ? string.Empty : "%");

			if (calcurateValue != basicValue)
			{
				sb.Append("[00FF00]");
				float d = (calcurateValue - basicValue) * (!isMilli ? 1 : 0.1f);
				sb.Append(" (+").Append(System.Math.Round(d, 1)).Append(!isMilli ? string.Empty : "%").Append(")");
				sb.Append("[-]");
			}

			sb.Append("[/c]");
			return sb.ToString();
		}

		/// <summary>
		/// Range variant for min~max pairs. It prints both ends and, if either end differs from its
		/// base, the difference for each end; for example 10~20 over a base of 8~15 gives "10~20
		/// (+2~5)".
		/// </summary>
		private string getStatusText(E_LocalizeKey key, int calcurateValue1, int calcurateValue2, int basicValue1, int basicValue2)
		{
			sb.Length = 0;
			sb.Append(key.ToText()).Append(" : ");

			sb.Append("[c]");
			sb.Append(calcurateValue1).Append("~").Append(calcurateValue2);

			if (calcurateValue1 != basicValue1 || calcurateValue2 != basicValue2)
			{
				sb.Append("[00FF00]");
				sb.Append(" (+").Append(calcurateValue1 - basicValue1).Append("~").Append(calcurateValue2 - basicValue2).Append(")");
				sb.Append("[-]");
			}

			sb.Append("[/c]");
			return sb.ToString();
		}

		public void UpdateWindow()
		{
			if (mStatus == null) return;

			labelStrength.text = getStatusText(E_LocalizeKey.A105, mStatus._STR, mStatus._BasicSTR, false);
			labelDexterity.text = getStatusText(E_LocalizeKey.A106, mStatus._DEX, mStatus._BasicDEX, false);
			labelIntelligence.text = getStatusText(E_LocalizeKey.A107, mStatus._INT, mStatus._BasicINT, false);
			labelConstitution.text = getStatusText(E_LocalizeKey.A108, mStatus._CON, mStatus._BasicCON, false);
			// Attack is shown as the integer mean of min and max, so 10 and 21 give 15. The base
			// mean is used for the bonus.
			labelAttack.text = getStatusText(E_LocalizeKey.A182, (mStatus._MinATK + mStatus._MaxATK) / 2, (mStatus._BasicMinATK + mStatus._BasicMaxATK) / 2, false);
			labelDeffence.text = getStatusText(E_LocalizeKey.A183, mStatus._Defence, mStatus._BasicDefence, false);
			labelHit.text = getStatusText(E_LocalizeKey.A184, mStatus._Accuracy, mStatus._BasicAccuracy, true);
			labelCritical.text = getStatusText(E_LocalizeKey.A185, mStatus._Critical, mStatus._BasicCritical, true);
			labelCriticalDamage.text = getStatusText(E_LocalizeKey.A186, mStatus._CriticalDamagePer, mStatus._BasicCriticalDamagePer, true);
			labelCriticalAvoid.text = getStatusText(E_LocalizeKey.A187, mStatus._CriticalAvoid, mStatus._BasicCriticalAvoid, true);
			labelAvoid.text = getStatusText(E_LocalizeKey.A188, mStatus._Dodge, mStatus._BasicDodge, true);
			labelHP.text = getStatusText(E_LocalizeKey.A189, mStatus._HP, mStatus._BasicHP, false);
			labelMP.text = getStatusText(E_LocalizeKey.A190, mStatus._MP, mStatus._BasicMP, false);
			// Move speed is offset by 1000 and shown as milli, so a stored 0 reads as 100% and a
			// stored 200 reads as 120%.
			labelMoveSpeed.text = getStatusText(E_LocalizeKey.A191, mStatus._MoveSpeed + 1000, mStatus._BasicMoveSpeed + 1000, true);
		}
	}
}
