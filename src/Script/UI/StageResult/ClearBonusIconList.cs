/*
 * Fills five bonus labels from a list of bonus amounts. On ShowUI it reveals each nonzero bonus's
 * object in turn, waits until that object turns itself off, and then adds that bonus to the main
 * total label.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using Script.Data.Enum;

namespace Script.UI.StageResult
{
public class ClearBonusIconList : MonoBehaviour
{
    [SerializeField]
    private UILabel labelMain = null;

    [SerializeField]
    private UILabel labelMission = null;

    [SerializeField]
    private UILabel labelPet = null;

    [SerializeField]
    private UILabel labelEvent = null;

    [SerializeField]
    private UILabel labelVIP = null;

    [SerializeField]
    private UILabel labelBuff = null;

    [SerializeField]
    private List<GameObject> goBonusList = new List<GameObject>();

    private List<int> bonusList = new List<int>();


    /// <summary>
    /// Needs at least five entries: indices 0 to 4 feed the mission, pet, event, VIP and buff
    /// labels. The list is kept for the later reveal sequence.
    /// </summary>
    public void InitBonus(List<int> bonusList)
    {
        this.bonusList = bonusList;
        labelMission.text = " + " + bonusList[0] + "(" + LocalUtil.ToText(E_LocalizeKey.A253) + ")";
        labelPet.text     = " + " + bonusList[1] + "(" + LocalUtil.ToText(E_LocalizeKey.A171) + ")";
        labelEvent.text   = " + " + bonusList[2] + "(" + LocalUtil.ToText(E_LocalizeKey.A579) + ")";
        labelVIP.text     = " + " + bonusList[3] + "(" + "VIP" + ")";
        labelBuff.text    = " + " + bonusList[4] + "(" + LocalUtil.ToText(E_LocalizeKey.A244) + ")";
    }

    public void ShowUI()
    {
        StartCoroutine("production");
    }
    IEnumerator production()
    {
        yield return null;
        for (int i = 0; i < goBonusList.Count; i++)
        {
            if (bonusList[i] > 0)
            {
                goBonusList[i].SetActive(true);
                // Waits one frame at a time until the shown object deactivates itself, so the
                // bonuses play strictly one after another.
                while (goBonusList[i].activeSelf)
                    yield return null;

                // labelMain must already hold integer text. For example, 100 with a bonus of 30
                // becomes 130.
                labelMain.text = ( int.Parse(labelMain.text) + bonusList[i]).ToString();
            }
        }
    }
}
}
