/*
 * Loads the three per-class cross-fade lists through BundlePatchManager during preLoad and answers
 * lookups by animation name and character mode. Whenever GetCrossFadeData returns, the result is
 * not null: an unknown mode or an unmatched name yields a new entry with FadeLength 0 and
 * IsCrossFade false, so callers can play the clip plainly. All other lifecycle hooks are empty.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using Script.Data.Manager.Base;

namespace Script.Data.Manager
{
	public class CrossFadeDataManager : BaseDataManager<CrossFadeDataManager>
	{
		private const string PATH_OF_FIGHTER = "Data/CrossFade/FighterCrossFadeData";
		private const string PATH_OF_MAGICIAN = "Data/CrossFade/MagicianCrossFadeData";
		private const string PATH_OF_THIEF = "Data/CrossFade/ThiefCrossFadeData";

		List<CrossFadeTestData> FighterAnimationNameList = new List<CrossFadeTestData>();
		List<CrossFadeTestData> MagicianAnimationNameList = new List<CrossFadeTestData>();
		List<CrossFadeTestData> ThiefAnimationNameList = new List<CrossFadeTestData>();

		protected override void setLoadEvent() { }

		protected override void preLoad()
		{
			readFighterAnimation();
			readMagicianAnimation();
			readThiefAnimation();
		}

		protected override void addEvent() { }

		protected override void removeEvent() { }

		protected override void clearData() { }

		protected override void clearCachedData() { }

		void readFighterAnimation()
		{
			// The list is built from the asset's bytes, so the TextAsset can be unloaded straight
			// after.
			TextAsset textAsset = BundlePatchManager.Instance.ResourcesLoad<TextAsset>(PATH_OF_FIGHTER);
			FighterAnimationNameList = BinarySerializeHelper.DeserializeBinaryBytes<List<CrossFadeTestData>>(textAsset.bytes);
			Resources.UnloadAsset(textAsset);
			textAsset = null;
		}

		void readMagicianAnimation()
		{
			TextAsset textAsset = BundlePatchManager.Instance.ResourcesLoad<TextAsset>(PATH_OF_MAGICIAN);
			MagicianAnimationNameList = BinarySerializeHelper.DeserializeBinaryBytes<List<CrossFadeTestData>>(textAsset.bytes);
			Resources.UnloadAsset(textAsset);
			textAsset = null;
		}

		void readThiefAnimation()
		{
			TextAsset textAsset = BundlePatchManager.Instance.ResourcesLoad<TextAsset>(PATH_OF_THIEF);
			ThiefAnimationNameList = BinarySerializeHelper.DeserializeBinaryBytes<List<CrossFadeTestData>>(textAsset.bytes);
			Resources.UnloadAsset(textAsset);
			textAsset = null;
		}

		public CrossFadeTestData GetCrossFadeData(string animationName, CrossFadeTestManager.CharacterMode charMode)
		{
			List<CrossFadeTestData> animationNameList = null;

			switch(charMode)
			{
				case CrossFadeTestManager.CharacterMode.Fighter :
					animationNameList = FighterAnimationNameList;
					break;

				case CrossFadeTestManager.CharacterMode.Magician :
					animationNameList = MagicianAnimationNameList;
					break;

				case CrossFadeTestManager.CharacterMode.Thief :
					animationNameList = ThiefAnimationNameList;
					break;

				// Not reached for the three defined modes; only a cast value outside 0 to 2 gets
				// here.
				default :
					Constants.Log("캐릭터 모드 오류입니다.: ", charMode);
					return new CrossFadeTestData(animationName);
			}

			// Exact, case-sensitive name match; if names are duplicated, the first entry wins.
			var crossFadeData = animationNameList.Find(temp => temp.AnimationName == animationName);

			if(crossFadeData == null)
			{
				// For example, a name missing from the fighter list returns new
				// CrossFadeTestData(name), which has FadeLength 0 and IsCrossFade false.
				Constants.Log("크로스페이드가 적용되지 않습니다: ", animationName);

				return new CrossFadeTestData(animationName);
			}

			return crossFadeData;
		}
	}
}
