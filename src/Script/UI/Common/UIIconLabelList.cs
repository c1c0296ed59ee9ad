/*
 * Shows a list of strings on the icon labels found under this object, one string per label. Find
 * collects the labels, and SetTextList has nothing to fill until it has run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Script.UI.Common
{
	public class UIIconLabelList : FindComponent 
	{
        [SerializeField]
		private List<UIIconLabel> labelList = new List<UIIconLabel>();

        /// <summary>
        /// 지정된 스트링 리스트만큼 라벨을 세팅하고, 리스트보다 많은 라벨은 빈 문자열로 비운다.
        /// 이 때, 비워진 라벨의 오브젝트 스케일은 지정된 emptyScale로 설정한다.
        /// </summary>
		public void SetTextList(List<string> stringList, Vector3 emptyScale = default(Vector3))
        {
            // A null list counts as empty, so every label is cleared. Strings beyond the number of
            // labels are dropped: with 3 labels and 5 strings, only the first 3 appear.
            int count = (stringList == null) ? 0 : stringList.Count;

            for (int i = 0; i < labelList.Count; ++i)
            {
                if (i <= count - 1)
                {
                    labelList[i].transform.localScale = Vector3.one;
                    labelList[i].LabelText = stringList[i];
                }
                else
                {
                    // emptyScale defaults to the zero vector, which collapses unused labels unless
                    // the caller passes another scale.
                    labelList[i].transform.localScale = emptyScale;
                    labelList[i].LabelText = string.Empty;
                }
            }
        }
            

        public override void Find()
        {
            labelList.Clear();
            UILabel[] labels = GetComponentsInChildren<UILabel>();
            foreach(UILabel label in labels)
            {
                // Only labels with at least one child transform are kept. Each kept label gets a
                // UIIconLabel, which is added if missing.
                if (label.transform.childCount == 0)
                    continue;

                UIIconLabel iconLabel = label.GetComponent<UIIconLabel>();
                if (iconLabel == null)
                    iconLabel = label.gameObject.AddComponent<UIIconLabel>();

                iconLabel.Find();
                labelList.Add(iconLabel);
            }
        }
	}
}
