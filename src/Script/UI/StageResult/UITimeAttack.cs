/*
 * Shows the stage's play time and up to three stars, then plays each star's animation in turn and
 * calls onFinishedAni when the last one ends. The panel is hidden, and the callback never fires,
 * on failure or outside a mission level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Script.GameSystem.Manager;

namespace Script.UI.StageResult
{
	public class UITimeAttack : FindComponent
	{
		GameObject myGameObject;
		[SerializeField]
		UILabel labelTimeAttack;
		[SerializeField]
		UIGrid grid;

		public System.Action onFinishedAni { get; set; }

		[SerializeField]
		List<GameObject> goStarList = new List<GameObject>(3);

		void Awake()
		{
			myGameObject = gameObject;
		}

		public void ShowUI(bool isFail, byte starCount)
		{
			if (isFail)
			{
				setActive(false);
				return;
			}
			if (!LoadingManager.LevelIsMission)
			{
				setActive(false);
				return;
			}
			setActive(true);

			var timeAttack = NonCreateSingleton<StageManager>.Instance != null ? NonCreateSingleton<StageManager>.Instance.PlayTime : 0d;
			// A play time of exactly 0 leaves the label empty.
			if (timeAttack == 0)
			{
				labelTimeAttack.text = string.Empty;
			}
			else
			{
				// Splits seconds into minutes capped at 99 and leftover seconds, e.g. 125.7 s
				// shows 2 min 5 s.
				var minutes = timeAttack / 60.0d;
				if (minutes > 99)
				{
					minutes = 99;
				}
				labelTimeAttack.text = LocalUtil.ToText( Data.Enum.E_LocalizeKey.A746, (int)minutes, (int)(timeAttack % 60) );
			}

			StartCoroutine("showStar", starCount);
		}

		IEnumerator showStar(byte countOfTimeStar)
		{
			var count = goStarList.Count;
			for (int i = 0; i < count; i++)
			{
				// Only the first starCount stars are active before the grid lays them out.
				CustomUtils.SetActive( goStarList[i], i < countOfTimeStar );
			}
			grid.Reposition();

			// Clamps to the stars that exist, e.g. a count of 5 with 3 stars plays 3.
			int minIndex = countOfTimeStar >= count ? count : countOfTimeStar;
			for (int i = 0; i < minIndex; i++)
			{
				// A star with no Animation component is skipped; otherwise the next star waits
				// until this one stops playing.
				var ani = goStarList[i].animation;
				if( ani == null )
				{
					continue;
				}
				ani.Play();
				while (ani.isPlaying)
				{
					yield return null;
				}
			}

			CustomUtils.Execute(onFinishedAni);
		}

		void setActive(bool isEnable)
		{
			CustomUtils.SetActive(myGameObject, isEnable);
		}

		public override void Find()
		{
			FindComponentUtil.FindField<UILabel>(this);
			GetComponent<UIGrid>();

			grid = FindByName<UIGrid>("Stars");

			// Rebuilds the list in order from Stars/Icon01 to Icon03.
			goStarList.Clear();
			for (int i = 1; i <= 3; i++)
			{
				string temp = "Stars/Icon0" + i;
				goStarList.Add(FindByName(temp));
			}
		}
	}
}
