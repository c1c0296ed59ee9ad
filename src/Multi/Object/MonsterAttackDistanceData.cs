/*
 * Pairs a monster's transform with the transforms used for attack-distance checks; if none are
 * given, the monster's own transform is added to that same list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Multi.Object
{
    public class MonsterAttackDistanceData
    {
        public Transform MonsterTransform;
        public List<Transform> DistanceCheckTFList;

        public MonsterAttackDistanceData(Transform monsterTF, List<Transform> distanceCheckTFList)
        {
            MonsterTransform = monsterTF;
            DistanceCheckTFList = distanceCheckTFList;

            if (DistanceCheckTFList.Count == 0)
                DistanceCheckTFList.Add(monsterTF);
        }
    }
}
