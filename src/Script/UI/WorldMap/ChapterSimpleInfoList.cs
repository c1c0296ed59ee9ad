/*
 * Holds an inspector-editable list of chapter entries for the world map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.WorldMap
{
    public class ChapterSimpleInfoList : MonoBehaviour
    {
        public List<ChapterSimpleInfo> List = new List<ChapterSimpleInfo>();

    }
}
