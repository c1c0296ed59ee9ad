/*
 * Row of the infinity forest ranking list, filled through IWrapContent from a DInfinityForestRank.
 * It shows the rank number, name, job name and score, a medal sprite for the top three and a job
 * icon texture. Find binds the serialized labels, sprite and texture by type.
 */
namespace Script.UI.InfinityForest.Data
{
	using UnityEngine;

	// 랭킹 바 
	public class InfinityForestRankingBar : FindComponent, IWrapContent<DInfinityForestRank>
	{
		const string PATH_OF_JOB_ICON = "Public/Texture/Basic/JobIcon/Icon ";

		[SerializeField]
		UILabel labelRank;
		[SerializeField]
		UILabel labelCharName;
		[SerializeField]
		UILabel labelJob;
		[SerializeField]
		UILabel labelPoint;
		[SerializeField]
		UISprite iconRank;
		[SerializeField]
		UITexture icon;

		GameObject myGameObject;

		void Awake()
		{
			myGameObject = this.gameObject;
		}

		public void SetActive(bool isActive)
		{
			CustomUtils.SetActive(myGameObject, isActive);
		}
		
		public void SetData(DInfinityForestRank data)
		{
			// Null data leaves the row showing whatever it held before.
			if (data == null)
			{
				return;
			}

			labelRank.text = data.rank.ToString();
			labelCharName.text = data.name;
			labelJob.text = JobUtil.GetJobName(data.job);
			labelPoint.text = data.score.ToString();
			// Ranks 1 to 3 map to the sprites "rank_1" to "rank_3"; rank 4 or any other value
			// clears the sprite name.
			switch (data.rank)
			{
				case 1:
				case 2:
				case 3:
					iconRank.spriteName = "rank_" + data.rank;
					break;
				default:
					iconRank.spriteName = null;
					break;
			}
			UICustomUtils.SetTexture(icon, Script.GameSystem.Job.BaseJob.GetClassRule3(data.job, PATH_OF_JOB_ICON, string.Empty), false);
		}

		public override void Find()
		{
			this.FindField<UILabel>();
			this.FindField<UISprite>();
			this.FindField<UITexture>();
		}
	}
}
