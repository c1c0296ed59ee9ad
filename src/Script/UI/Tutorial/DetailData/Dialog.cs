/*
 * Serializable settings for one Dialog tutorial step: which NPC speaks, plus a default LocalKey.
 */
using UnityEngine;
using System;
using Script.Data.Enum;

namespace Script.UI.Tutorial.DetailData
{
    [Serializable]
    public class Dialog
    {
        public E_TutorialNPCType NPCType;
        public int LocalKey = 762;
    }
}
