/*
 * Collects the UIItem of each direct child in Awake and sorts them by object name, so list order
 * follows the names rather than hierarchy order.
 */
using UnityEngine;
using Script.UI.Common;
using System.Collections.Generic;

public class StageResultItemList : MonoBehaviour
{
    public List<UIItem> ItemList { get; private set; }

    private void Awake()
    {
        Transform thisTransform = transform;
        ItemList = new List<UIItem>();
        for(int i = 0; i < thisTransform.childCount; ++i)
        {
            Transform child = thisTransform.GetChild(i);
            ItemList.Add(child.GetComponent<UIItem>());
        }

        ItemList.Sort((a, b) =>
        {
            return a.name.CompareTo(b.name);
        });
    }
}
