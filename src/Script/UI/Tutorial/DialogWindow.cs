/*
 * Shows a tutorial NPC dialog: a portrait texture, a title built from the NPC's job and name, and
 * typewriter-animated text. Taps and skip-button presses are reported through the onClicked and
 * onSkipTutorial callbacks. SetDialog restarts the typewriter and clears isFinishedTypewriter, and
 * the typewriter's onFinished handler sets it again. OnClick uses that flag so the first tap
 * during typing only completes the text, and only a later tap raises onClicked. NPC types without
 * a case log an error and fall back to empty text or an "Img_" plus enum-name texture path.
 */
namespace Script.UI.Tutorial
{
	using UnityEngine;
	using Script.UI.Base;
	using Script.UI.Common;
	using Script.Data.Enum;

	public class DialogWindow : WindowObject {

		/// <summary>
		/// Prefix joined with getPath's file name to form the portrait texture path.
		/// </summary>
		private const string PATH = "Public/Texture/DialogImage/";
		private UITexture texture;
		private UILabel labelTitle;
		private UILabel labelDescription;
		private TypewriterEffect typewriterEffect;
		private GameObject goSkip;
		private UILabel labelSkip;
		private UIButtonHelper btnSkip;
		private Transform tf_Texture;
		/// <summary>
		/// False from SetDialog until the typewriter reports onFinished. OnClick reads it to choose
		/// between finishing the text and advancing.
		/// </summary>
		private bool isFinishedTypewriter;

		public System.Action onClicked { get; set; }

		public System.Action onSkipTutorial{ get; set; }

		protected override void init()
		{
			texture = GetUIContainer.Get<UITexture> ("texture");
			labelTitle = GetUIContainer.Get<UILabel> ("labelTitle");
			labelDescription = GetUIContainer.Get<UILabel> ("labelDescription");
			typewriterEffect = GetUIContainer.Get<TypewriterEffect> ("typewriterEffect");
			goSkip = GetUIContainer.Get<Transform> ("skip").gameObject;
			labelSkip = GetUIContainer.Get<UILabel> ("labelSkip");
			btnSkip = GetUIContainer.Get<UIButtonHelper> ("btnSkip");
			tf_Texture = texture.transform;
			EventDelegate.Add(typewriterEffect.onFinished, onFinished);
			// The skip button only forwards to onSkipTutorial; goSkip's visibility is controlled
			// separately by SetActiveBtnSkip.
			EventDelegate.Add (btnSkip.onClick, onClickedBtnSkip2);
		}

		protected override void destroy()
		{
		}

		protected override void overrideShowWindow(bool show)
		{

		}

		protected override void onLocalize()
		{
			labelSkip.text = LocalUtil.ToText (E_LocalizeKey.A1028);
		}

		private void OnClick()
		{
			// While text is still typing, a tap completes it and returns without raising
			// onClicked.
			if (isFinishedTypewriter == false) {
				this.typewriterEffect.Finish ();
				return;
			}
			CustomUtils.Execute (onClicked);
		}

		private void onFinished()
		{
			this.isFinishedTypewriter = true;
		}

		private void onClickedBtnSkip2()
		{
			CustomUtils.Execute (onSkipTutorial);						
		}

		public void SetActiveBtnSkip(bool isShowBtnSkip)
		{
			CustomUtils.SetActive (goSkip, isShowBtnSkip);
		}

		public void SetDialog(E_TutorialNPCType npcType, string desc)
		{
			// None hides the portrait by zero scale. It still goes through getNPCJob and
			// getNPCName, which log an error and return empty strings, so the title ends up empty.
			if (npcType == E_TutorialNPCType.None) {
				tf_Texture.transform.localScale = Vector3.zero;
			} else {
				UICustomUtils.SetTexture (texture, PATH + getPath (npcType), true);
			}
			// Title is the job text plus a space, then the name in brackets. Example for Amy: job
			// + " " + "[" + name + "]".
			this.labelTitle.text = getNPCJob (npcType) + getNPCName (npcType);
			this.labelDescription.text = desc;
			// The typewriter is reset and the flag cleared after the new text is assigned, so the
			// next tap completes this text rather than advancing.
			this.typewriterEffect.ResetToBeginning ();
			this.isFinishedTypewriter = false;
		}

		private string getNPCJob(E_TutorialNPCType npcType)
		{
			switch (npcType) {
			case E_TutorialNPCType.Amy : return LocalUtil.ToText (E_LocalizeKey.A1031) + " ";
			case E_TutorialNPCType.Dawin : return LocalUtil.ToText (E_LocalizeKey.A1030) + " ";
			case E_TutorialNPCType.Walter : return LocalUtil.ToText (E_LocalizeKey.A1032) + " ";
			}
			Constants.LogError("지정되지 않은 NPC 입니다 = ", npcType);
			return string.Empty;
		}

		private string getNPCName(E_TutorialNPCType npcType)
		{
			switch (npcType) {
			case E_TutorialNPCType.Amy : return "[" + LocalUtil.ToText (E_LocalizeKey.A220) + "]";
			case E_TutorialNPCType.Dawin : return "[" + LocalUtil.ToText (E_LocalizeKey.A223) + "]";// "다윈";
			case E_TutorialNPCType.Walter : return "[" + LocalUtil.ToText (E_LocalizeKey.A1029) + "]";// "월터";
			}
			Constants.LogError("지정되지 않은 NPC 입니다 = ", npcType);
			return string.Empty;
		}

		private string getPath(E_TutorialNPCType npcType)
		{
			switch (npcType) {
			case E_TutorialNPCType.Amy : return "Img_Amy";
			case E_TutorialNPCType.Dawin : return "Img_Dawin";
			case E_TutorialNPCType.Walter : return "Img_Walter";
			}
			Constants.LogError("지정되지 않은 NPC 입니다 = ", npcType);
			// Unknown types still yield a path, "Img_" followed by the enum name, after the error
			// is logged.
			return "Img_" + npcType.ToString ();
		}
	}
}
