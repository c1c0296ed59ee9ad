/*
 * Holds an inspector-editable list of content entries for the world map.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Script.UI.WorldMap
{
    public class ContentSimpleInfoList : MonoBehaviour
    {
        public List<ContentSimpleInfo> List = new List<ContentSimpleInfo>();
        
    }
}
