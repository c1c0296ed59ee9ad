/*
 * Shows a level label and class icon; when isPlayer is set it also follows the save manager's
 * level updates between Awake and OnDestroy.
 */
using UnityEngine;
using Script.GameSystem.Job;

namespace Script.UI.Control
{
	public class ControlUIPlayerStatus : MonoBehaviour
	{
		[SerializeField]
		UILabel labelLevel;
		[SerializeField]
		UITexture texIcon;

		[SerializeField]
		bool isPlayer = true;

		GameObject myGameObject = null;
		void Awake()
		{
			myGameObject = gameObject;

			if (isPlayer && SaveDataManager.IsManager)
			{
				SaveDataManager.Instance.OnUpdateLevel += onUpdateLevel;
			}
		}
		void OnDestroy()
		{
			if (isPlayer && SaveDataManager.IsManager)
			{
				SaveDataManager.Instance.OnUpdateLevel -= onUpdateLevel;
			}
		}
		private void onUpdateLevel(int level)
		{
			labelLevel.text = level.ToString();
		}

		public void UpdateWindow(int level, BaseJob.E_Job e_class, BaseJob.E_Gender e_gender = BaseJob.E_Gender.NONE)
		{
			onUpdateLevel(level);
			BaseJob baseJob = JobUtil.GetJob(e_class);
			// With no gender the icon stays unchanged; otherwise the texture path joins the icon
			// folder with the class rule for the gender text.
			if (e_gender != BaseJob.E_Gender.NONE)
			{
				string path = "Public/Texture/Basic/CharacterIcon/" + baseJob.GetClassRule("Icon ", " " + GenderUtil.GetText(e_gender));
				UICustomUtils.SetTexture(texIcon, path, false);
			}
		}

		public void SetActive(bool isActive)
		{
			// Uses the object cached in Awake, so a call before Awake fails.
			myGameObject.SetActive(isActive);
		}
	}
}
