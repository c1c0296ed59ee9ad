/*
 * Stacks the UIPanel depths and UIToggle groups of separately loaded UI roots so they do not
 * overlap. Each root is wrapped in a UIDepth, which renumbers its panels one after another from a
 * start depth and its nonzero toggle groups from a start group. AddDepthManaged puts a root in one
 * of two places: on the shared running stack, whose static depth and group counters advance as
 * roots are added, or in a bucket keyed by a fixed start depth. It also parents the root under the
 * UI base transform. RemoveDepthManaged drops a root, rebuilds every depth and group from zero,
 * and places the resolution helper's border at the highest ignoreRatio mark.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.Base
{
    public class UIDepth
    {
        /// <summary>
        /// Roots without a fixed depth, kept in insertion order, which is the order sortDepth
        /// stacks them in.
        /// </summary>
        private static BetterList<UIDepth> depthList = new BetterList<UIDepth>();
        /// <summary>
        /// Roots with a fixed depth, grouped by that start value; each bucket is stacked from its
        /// own start.
        /// </summary>
        private static Dictionary<int, BetterList<UIDepth>> fixedDepthDic = new Dictionary<int, BetterList<UIDepth>>();


        private List<UIPanel> panelList = new List<UIPanel>();
        private List<UIToggle> toggleList = new List<UIToggle>();
        /// <summary>
        /// Null means the root lives in depthList; otherwise this is the key of its bucket in
        /// fixedDepthDic.
        /// </summary>
        private int? fixedDepth;
        private bool ignoreRatio;
        public GameObject CachedGameObject { get; private set; }
        /// <summary>
        /// Next free depth on the running stack; sortDepth rebuilds it from zero.
        /// </summary>
        private static int depth = 0;
        private static int group = 0;
        public UIDepth(GameObject go, int depth, int group, bool ignoreRatio)
        {
            this.ignoreRatio = ignoreRatio;
            CachedGameObject = go;
            panelList.AddRange(CachedGameObject.GetComponentsInChildren<UIPanel>(true));
            // Sorting first keeps the panels' relative order when SortDepth renumbers them.
            panelList.Sort((a, b) => { return a.depth.CompareTo(b.depth); });

            toggleList.AddRange(CachedGameObject.GetComponentsInChildren<UIToggle>(true));
            // Puts group 0 toggles first and the highest group last, which SortGroup and
            // GetToggleGroupCount rely on.
            toggleList.Sort((a, b) => { return a.group.CompareTo(b.group); });
            SortDepth(depth);
            SortGroup(group);
        }

        public int GetDepthCount()
        {
            return panelList.Count;
        }

        /// <summary>
        /// Returns the last toggle's renumbered group, the highest one, not a count of groups.
        /// </summary>
        public int GetToggleGroupCount()
        {
            if (toggleList.Count > 0)
            {
                return toggleList[toggleList.Count - 1].group;
            }

            return 0;
        }

        /// <summary>
        /// Gives the panels consecutive depths from depth and returns the next free one: a start of
        /// 10 with three panels gives 10, 11, 12 and returns 13.
        /// </summary>
        public int SortDepth(int depth)
        {
            for (int i = 0; i < panelList.Count; i++)
            {
                panelList[i].depth = depth + i;
            }
            return depth + panelList.Count;
        }
        public int SortGroup(int group)
        {
            // Incremented up front, so the result is at least group + 1 even when there are no
            // toggles.
            group++;
            if (toggleList.Count > 0)
            {
                int oldGroup = toggleList[0].group;
                for (int i = 0; i < toggleList.Count; i++)
                {
                    // Toggles in group 0 stay ungrouped and keep 0.
                    if (toggleList[i].group == 0)
                    {
                        continue;
                    }

                    // Each rise in the original group number opens a new group: a start of 5 with
                    // groups 0, 2, 2, 4 gives 0, 7, 7, 8 and returns 8.
                    if (oldGroup < toggleList[i].group)
                    {
                        oldGroup = toggleList[i].group;
                        group++;
                    }

                    toggleList[i].group = group;
                }
            }

            return group;
        }

        public static UIDepth AddDepthManaged(int? fixedDepth, GameObject panel, bool ignoreRatio = false)
        {
            UIDepth data;
            if (fixedDepth == null)
            {
                data = new UIDepth(panel, depth, group, ignoreRatio);
                depthList.Add(data);
                depth += data.GetDepthCount();
                group += data.GetToggleGroupCount();
            }
            else
            {
                // The fixed value seeds the bucket; the static running depth is left unchanged.
                int depth = fixedDepth.Value;

                data = new UIDepth(panel, depth, group, ignoreRatio);
                data.fixedDepth = fixedDepth;
                if (!fixedDepthDic.ContainsKey(depth))
                {
                    fixedDepthDic.Add(depth, new BetterList<UIDepth>());
                }
                fixedDepthDic[depth].Add(data);

                group += data.GetToggleGroupCount();

                // Restacks every bucket, so the new root lands after earlier roots that share its
                // key.
                fixedSortDepth();
            }

            Transform trans = panel.transform;
            // Reparents the root under the shared UI base and resets its local transform.
            trans.parent = UIType.CachedUIBaseTransform;
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;
            trans.localRotation = Quaternion.identity;

            return data;
        }

        public static void RemoveDepthManaged(UIDepth panel)
        {
            if (panel.fixedDepth == null)
            {
                depthList.Remove(panel);
            }
            else
            {
                fixedDepthDic[panel.fixedDepth.Value].Remove(panel);
            }

            // Rebuilds all depths and groups, closing the gap left by the removed root. Neither
            // add path calls this, so the border only changes on removal.
            sortDepth();
            sortToggleGroup();
        }

        /// <summary>
        /// Each bucket starts at its first root's first panel depth, or continues from the previous
        /// bucket when that root has no panels. Returns the start depth of the last ignoreRatio
        /// root, or int.MinValue if there is none.
        /// </summary>
        private static int fixedSortDepth()
        {
            int ratioDepth = int.MinValue;
            int fixedDepth = 0;
            foreach (BetterList<UIDepth> dataList in fixedDepthDic.Values)
            {
                if (dataList.size > 0 && dataList[0].panelList.Count > 0)
                {
                    fixedDepth = dataList[0].panelList[0].depth;
                }

                for (int i = 0; i < dataList.size; i++)
                {
                    if (dataList[i].ignoreRatio)
                        ratioDepth = fixedDepth;

                    fixedDepth = dataList[i].SortDepth(fixedDepth);
                }
            }
            return ratioDepth;
        }

        private static void sortDepth()
        {
            if (NonCreateSingleton<UIResolutionHelper>.Instance == null)
            {
                Constants.LogError("UIResolutionHelper is Null");
                return;
            }
            int ratioDepth = int.MinValue;
            int dialogDepth;
            depth = 0;
            for (int i = 0; i < depthList.size; i++)
            {
                depth = depthList[i].SortDepth(depth);
                if (depthList[i].ignoreRatio)
                {
                    // Records the next free depth after the ignoreRatio root, not its start.
                    ratioDepth = depth;
                }
            }

            dialogDepth = fixedSortDepth();

            // The border is shown only when some root is ignoreRatio, and it sits at the higher of
            // the two marks.
            if (dialogDepth != int.MinValue || ratioDepth != int.MinValue)
            {
                NonCreateSingleton<UIResolutionHelper>.Instance.BorderSetActive(true);
                if (dialogDepth > ratioDepth)
                {
                    NonCreateSingleton<UIResolutionHelper>.Instance.SetDepth(dialogDepth);
                }
                else
                {
                    NonCreateSingleton<UIResolutionHelper>.Instance.SetDepth(ratioDepth);
                }
            }
            else
            {
                NonCreateSingleton<UIResolutionHelper>.Instance.BorderSetActive(false);
            }
        }
        private static void sortToggleGroup()
        {
            // Renumbers ordinary roots first, then the buckets, each starting from the previous
            // result.
            group = 0;
            for (int i = 0; i < depthList.size; i++)
            {
                group = depthList[i].SortGroup(group);
            }
            foreach (var dataList in fixedDepthDic.Values)
            {
                for (int i = 0; i < dataList.size; i++)
                {
                    group = dataList[i].SortGroup(group);
                }
            }
        }
    }
}
