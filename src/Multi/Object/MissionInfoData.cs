/*
 * Builds and holds a mission's layout per zone: monsters, portals, traps and roads. Monster slots
 * come first from a server byte stream through MissionDataInfo.Read.
 * MissionZoneInfo.SetMissionZoneGO then scans the loaded scene and attaches transforms to those
 * slots by Index. Roads are built last because they look up monsters by transform and portals by
 * Index. The BinaryWriter and BinaryReader pairs must keep the same field order, and the Clear
 * methods drop scene references before the lists are emptied.
 */
using UnityEngine;
using System.Collections.Generic;
using Sfs2X.Util;
using System.IO;
using System;

namespace Multi.Object
{
    /// <summary>
    /// One monster slot. Index, Grade, Level and AI come from the server stream, while MonsterID,
    /// position, name and transform come from a scene scan.
    /// </summary>
    public class MissionMonsterGO
    {
        /// <summary>
        /// This is the slot's running position across all zones, passed in by MissionDataInfo.Read
        /// rather than read from the stream.
        /// </summary>
        public short TotalIndex;
        public short Index;
        public byte Grade;
        public short Level;
        public short AI;
        public byte GroupID;
        public short MonsterID;
        public string MonsterName;

        public Transform PositionTrans;
        public float fX;
        public float fY;
        public float fZ;

        public MissionMonsterGO()
        {
        }

        /// <summary>
        /// Reads a short, a byte and two shorts, 7 bytes in all, in the packet's order.
        /// </summary>
        public void Read(ByteArray bytes, short totalIndexCount)
        {
            TotalIndex = totalIndexCount;
            Index = bytes.ReadShort();
            Grade = bytes.ReadByte();
            Level = bytes.ReadShort();
            AI = bytes.ReadShort();
        }

        /// <summary>
        /// Drops only the scene transform and the name; the numeric fields are kept.
        /// </summary>
        public void Clear()
        {
            PositionTrans = null;
            MonsterName = null;
        }

        public override string ToString()
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();
            stb.Append("[MissionMonsterGO]" + Index + ",");
            stb.Append(Grade + ",");
            stb.Append(Level + ",");
            stb.Append(AI + ",");
            stb.Append(MonsterID + ",");
            stb.Append(fX + ",");
            stb.Append(fY + ",");
            stb.Append(fZ + ",");
            return stb.ToString();
        }

        /// <summary>
        /// Writes Index, MonsterID and three floats, 16 bytes per monster, which ReadForEditor
        /// reads back in the same order; Grade, Level, AI and the name are not stored.
        /// </summary>
        public static void WriteForEditor(BinaryWriter writer, MissionMonsterGO data)
        {
            writer.Write(data.Index);
            writer.Write(data.MonsterID);
            writer.Write(data.fX);
            writer.Write(data.fY);
            writer.Write(data.fZ);
        }

        public static MissionMonsterGO ReadForEditor(BinaryReader reader)
        {
            MissionMonsterGO data = new MissionMonsterGO();
            data.Index = reader.ReadInt16();
            data.MonsterID = reader.ReadInt16();
            data.fX = reader.ReadSingle();
            data.fY = reader.ReadSingle();
            data.fZ = reader.ReadSingle();
            return data;
        }

        /// <summary>
        /// With no list, it returns a new list of every monster found. With a list, it changes that
        /// same list in place: entries with a matching Index get the scene transform plus the ID or
        /// name, and unmatched scene entries are added.
        /// </summary>
        public static List<MissionMonsterGO> GetMissionSceneMonsterList(List<MissionMonsterGO> monsterPreGos = null)
        {
            List<MissionMonsterGO> missionMonsters = monsterPreGos;

            if(missionMonsters == null)
                missionMonsters = new List<MissionMonsterGO>();

            GameObject[] enemyPositions = GameObject.FindGameObjectsWithTag("EnemyPosition");

            Debug.Log("eps:" + enemyPositions.Length);

            // The counter sets Index only in the second layout, as 1-based order of the tagged
            // objects.
            int monsterTotalIndex = 1;
            int zoneIdx = 1;

            if(enemyPositions.Length > 0)
            {
                // Only the first tagged object's name chooses the layout. In the first layout each
                // tagged object is a container of numerically named children; in the second, each
                // tagged object is one monster.
                if(enemyPositions[0].name.Contains("Monster Position"))
                {
                    foreach(GameObject emp in enemyPositions)
                    {
                        foreach(Transform enemyTrans in emp.transform)
                        {
                            string enemyIndex = enemyTrans.name;
                            MissionMonsterGO data = new MissionMonsterGO();
                            // A child named "12" gets Index 12 and MonsterID 12; a name that is
                            // not an integer makes Parse throw.
                            data.Index = (short)int.Parse(enemyIndex);
                            data.MonsterID = (short.Parse(enemyIndex));
                            data.fX = enemyTrans.position.x;
                            data.fY = enemyTrans.position.y;
                            data.fZ = enemyTrans.position.z;
                            data.PositionTrans = enemyTrans;

                            // When no list was passed, the new list has no server entries yet, so
                            // there is nothing to match.
                            if(monsterPreGos == null)
                                missionMonsters.Add(data);
                            else
                            {
                                // A matched slot keeps its server Grade, Level and AI and gains
                                // the scene transform and ID.
                                MissionMonsterGO foundGO = missionMonsters.Find(a => a.Index == data.Index);

                                if(foundGO == null)
                                {
                                    missionMonsters.Add(data);
                                }
                                else
                                {
                                    foundGO.PositionTrans = data.PositionTrans;
                                    foundGO.MonsterID = data.MonsterID;
                                }
                            }
                            monsterTotalIndex++;
                        }

                        zoneIdx++;
                    }
                }
                else
                {
                    foreach(GameObject emp in enemyPositions)
                    {
                        string monsterName = emp.name;
                        MissionMonsterGO data = new MissionMonsterGO();
                        // The third object returned by FindGameObjectsWithTag gets Index 3, so
                        // matching with server slots depends on that return order.
                        data.Index = (short)monsterTotalIndex;
                        Debug.Log("monsterName:" + monsterName);
                        data.MonsterName = monsterName;
                        data.fX = emp.transform.position.x;
                        data.fY = emp.transform.position.y;
                        data.fZ = emp.transform.position.z;
                        data.PositionTrans = emp.transform;

                        if(monsterPreGos == null)
                            missionMonsters.Add(data);
                        else
                        {
                            MissionMonsterGO foundGO = missionMonsters.Find(a => a.Index == data.Index);

                            if(foundGO == null)
                            {
                                missionMonsters.Add(data);
                            }
                            else
                            {
                                foundGO.PositionTrans = data.PositionTrans;
                                // In this layout the name is copied instead of MonsterID, which
                                // stays as it was.
                                foundGO.MonsterName = data.MonsterName;
                            }
                        }
                        monsterTotalIndex++;
                    }
                }
            }
            return missionMonsters;
        }
    }

    /// <summary>
    /// A portal with a 1-based Index, the name of its next stage and its scene transform.
    /// </summary>
    public class MissionPortalGO
    {
        public byte Index;
        public string Next;

        public Transform transform;

        public MissionPortalGO()
        {
        }

        /// <summary>
        /// Reads only the Index byte from the server stream.
        /// </summary>
        public void Read(ByteArray bytes)
        {
            Index = bytes.ReadByte();
        }

        public void Clear()
        {
            transform = null;
        }

        /// <summary>
        /// Writes the Index byte, the name length as one byte, then the characters. For example,
        /// Index 2 with Next "S3" writes 2, 2, 'S', '3'.
        /// </summary>
        public static void Write(BinaryWriter writer, MissionPortalGO data)
        {
            writer.Write(data.Index);
            writer.Write((byte)data.Next.Length);
            writer.Write(data.Next.ToCharArray());
        }

        /// <summary>
        /// Reads the length byte first, then exactly that many characters.
        /// </summary>
        public static MissionPortalGO Read(BinaryReader reader)
        {
            MissionPortalGO data = new MissionPortalGO();
            data.Index = reader.ReadByte();
            byte nextLength = reader.ReadByte();
            data.Next = new string(reader.ReadChars(nextLength));
            return data;
        }

        /// <summary>
        /// Each object tagged Portal is expected to carry a Portal component, whose NextStage
        /// becomes Next. Indexes start at 1 in the order the objects are returned.
        /// </summary>
        public static List<MissionPortalGO> GetMissionScenePortalList()
        {
            List<MissionPortalGO> portalPointss = new List<MissionPortalGO>();

            GameObject[] portalGos = GameObject.FindGameObjectsWithTag("Portal");

            int portalIdx = 1;
            foreach(GameObject emo in portalGos)
            {
                Portal curPortal = emo.GetComponent<Portal>();

                MissionPortalGO data = new MissionPortalGO();
                data.Index = (byte)portalIdx;
                data.Next = curPortal.NextStage;
                data.transform = emo.transform;

                portalPointss.Add(data);

                portalIdx++;
            }

            return portalPointss;
        }

        public override string ToString()
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();

            stb.Append("[MissionPortalGO]" + Index + ",");
            stb.Append(Next + ",");
            return stb.ToString();
        }
    }

    /// <summary>
    /// A trap or breakable obstacle: its type, state option, state rate as a percent, hit count and
    /// position.
    /// </summary>
    public class MissionTrapGO
    {
        public short Index;
        public byte type;
        public byte eState;
        public byte eStateRate;
        public byte HitCount;
        public float fX;
        public float fY;
        public float fZ;

        public Transform transform;

        public MissionTrapGO()
        {
        }

        public void Clear()
        {
            transform = null;
        }

        /// <summary>
        /// True only for traps that got a hit count from an ObstacleHitpoint.
        /// </summary>
        public bool IsAbleHitCount()
        {
            return HitCount > 0;
        }

        /// <summary>
        /// Writes Index, four bytes and three floats, 18 bytes per trap, in the order ReadForEditor
        /// expects.
        /// </summary>
        public static void WriteForEditor(BinaryWriter writer, MissionTrapGO data)
        {
            writer.Write(data.Index);
            writer.Write(data.type);
            writer.Write(data.eState);
            writer.Write(data.eStateRate);
            writer.Write(data.HitCount);
            writer.Write(data.fX);
            writer.Write(data.fY);
            writer.Write(data.fZ);
        }

        public static MissionTrapGO ReadForEditor(BinaryReader reader)
        {
            MissionTrapGO data = new MissionTrapGO();
            data.Index = reader.ReadInt16();
            data.type = reader.ReadByte();
            data.eState = reader.ReadByte();
            data.eStateRate = reader.ReadByte();
            data.HitCount = reader.ReadByte();
            data.fX = reader.ReadSingle();
            data.fY = reader.ReadSingle();
            data.fZ = reader.ReadSingle();
            return data;
        }

        /// <summary>
        /// Works in two passes. Every Obstacle becomes a trap numbered from 1, taking the hit count
        /// of any ObstacleHitpoint on the same transform. Each ObstacleHitpoint that was never
        /// matched then becomes a trap with type and state 0.
        /// </summary>
        public static List<MissionTrapGO> GetMissionSceneTrapList()
        {
            ObstacleHitpoint[] obstacleHitPointList = UnityEngine.Object.FindObjectsOfType<ObstacleHitpoint>();  //ObstcleHitPoint
            // A copy into a List, so matched hit points can be removed and only unmatched ones
            // reach the second pass.
            List<ObstacleHitpoint> haveHitList = new List<ObstacleHitpoint>(obstacleHitPointList);

            List<MissionTrapGO> trapInfoList = new List<MissionTrapGO>();
            Obstacle[] obstacles = UnityEngine.Object.FindObjectsOfType<Obstacle>();
            Debug.Log("Obstacles:" + obstacles.Length);
            int index = 0;
            for(; index < obstacles.Length; index++)
            {
                MissionTrapGO daWriter = new MissionTrapGO();
                daWriter.Index = (short)(index + 1);
                daWriter.type = (byte)obstacles[index].e_Type;
                daWriter.eState = (byte)obstacles[index].m_ObstacleData.actionOption;
                // The rate is stored as a whole percent: 0.25 becomes 25, and the cast drops
                // fractions, so 0.255 also gives 25.
                daWriter.eStateRate = (byte)(obstacles[index].m_ObstacleData.StateRate * 100f);

                daWriter.fX = obstacles[index].transform.position.x;
                daWriter.fY = obstacles[index].transform.position.y;
                daWriter.fZ = obstacles[index].transform.position.z;
                daWriter.transform = obstacles[index].transform;

                // Matching is by the exact same transform, so a hit point on a child object does
                // not count.
                ObstacleHitpoint fHitPointComp = haveHitList.Find(x => x.transform == obstacles[index].transform);
                if(fHitPointComp != null)
                {
                    daWriter.HitCount = (byte)fHitPointComp.GetHitPoint;
                    haveHitList.Remove(fHitPointComp);
                }

                trapInfoList.Add(daWriter);
            }

            foreach(ObstacleHitpoint obHpPoint in haveHitList)
            {
                MissionTrapGO daWriter = new MissionTrapGO();
                // After the first loop, index equals the obstacle count, so with 3 obstacles the
                // leftover hit points get Index 4, 5 and so on.
                daWriter.Index = (short)(index + 1);
                daWriter.type = 0;
                daWriter.eState = 0;
                daWriter.eStateRate = 0;

                daWriter.fX = obHpPoint.transform.position.x;
                daWriter.fY = obHpPoint.transform.position.y;
                daWriter.fZ = obHpPoint.transform.position.z;
                daWriter.transform = obHpPoint.transform;
                daWriter.HitCount = (byte)obHpPoint.GetHitPoint;

                trapInfoList.Add(daWriter);

                index++;
            }
            return trapInfoList;
        }

        public override string ToString()
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();

            stb.Append("[MissionTrapGO]" + Index + ",");
            stb.Append(type + ",");
            stb.Append(eState + ",");
            stb.Append(eStateRate + ",");
            stb.Append(HitCount + ",");
            stb.Append(fX + ",");
            stb.Append(fY + ",");
            stb.Append(fZ + ",");
            return stb.ToString();
        }
    }

    /// <summary>
    /// A road in a zone. Index is 1 by default, 2 for Front and 3 for Back. It also holds the
    /// linked portal's Index, the Indexes of its monsters, and its BlockEvents, with the root
    /// before the check.
    /// </summary>
    public class MissionRoadGO
    {
        public byte Index;
        public byte Portal;
        public List<short> MonsterIDs;

        public List<BlockEvent> blockEventList;

        public MissionRoadGO(byte index = 1)
        {
            Index = index;
            MonsterIDs = new List<short>();
            blockEventList = new List<BlockEvent>();
        }

        /// <summary>
        /// Empties the monster and block lists; Index and Portal are kept.
        /// </summary>
        public void Clear()
        {
            MonsterIDs.Clear();
            blockEventList.Clear();
        }

        /// <summary>
        /// Writes Index, Portal, the count as a short and then each ID; three monsters take 1+1+2+6
        /// = 10 bytes. The block events are not written.
        /// </summary>
        public static void Write(BinaryWriter writer, MissionRoadGO data)
        {
            writer.Write(data.Index);
            writer.Write(data.Portal);
            writer.Write((short)data.MonsterIDs.Count);
            foreach(short monsterID in data.MonsterIDs)
                writer.Write(monsterID);
        }

        public static MissionRoadGO Read(BinaryReader reader)
        {
            MissionRoadGO data = new MissionRoadGO();
            data.Index = reader.ReadByte();
            data.Portal = reader.ReadByte();
            short monsterIDCount = reader.ReadInt16();
            for(int i = 0; i < monsterIDCount; i++)
            {
                data.MonsterIDs.Add(reader.ReadInt16());
            }
            return data;
        }

        /// <summary>
        /// Makes one road for each BlockEvent whose name contains Wall_Check. It then collects the
        /// Wall_Root events under the same parent, the monsters placed under the parent's Road
        /// child, and the portal whose EF_Block ancestor faces the same side.
        /// </summary>
        public static List<MissionRoadGO> GetMissionSceneRoadList(List<MissionMonsterGO> monsterGos, List<MissionPortalGO> portalGOs)
        {
            List<MissionRoadGO> roadInfoList = new List<MissionRoadGO>();
            BlockEvent[] blockEvents = UnityEngine.Object.FindObjectsOfType<BlockEvent>();

            foreach(BlockEvent be in blockEvents)
            {
                if(be.name.Contains("Wall_Check"))
                {
                    MissionRoadGO roadData = new MissionRoadGO();
                    Transform parentTf = be.transform.parent;

                    // If the parent name has neither Front nor Back, the road keeps the default
                    // Index 1 and can't match any portal.
                    if(parentTf.name.Contains("Front"))
                    {
                        roadData.Index = 2;
                    }
                    else if(parentTf.name.Contains("Back"))
                    {
                        roadData.Index = 3;
                    }

                    roadData.blockEventList.Add(be);

                    foreach(BlockEvent bbe in blockEvents)
                    {
                        if(bbe.name.Contains("Wall_Root") && parentTf == bbe.transform.parent)
                        {
                            // Inserting at 0 places a root ahead of the check, so with one root
                            // the list is root then check, which GetRoadInfoGO compares.
                            roadData.blockEventList.Insert(0, bbe);
                        }
                    }

                    // Only two levels are searched: children of Road named with Group or Monster
                    // Position, and their own children.
                    Transform road = parentTf.FindChild("Road");    //MonsterPosition checking in Road

                    foreach(Transform rd in road)
                    {
                        if(rd.name.Contains("Group"))
                        {
                            foreach(Transform cd in rd)
                            {
                                // Matching uses PositionTrans, so monsterGos must already have
                                // been through the scene scan.
                                MissionMonsterGO monsterGo = GetMonsterDatasTransform(monsterGos, cd);
                                if(monsterGo != null)
                                {
                                    // The list records the monster's Index, not its MonsterID.
                                    roadData.MonsterIDs.Add(monsterGo.Index);
                                }
                            }
                        }
                        else if(rd.name.Contains("Monster Position"))
                        {
                            foreach(Transform cd in rd)
                            {
                                MissionMonsterGO monsterGo = GetMonsterDatasTransform(monsterGos, cd);
                                if(monsterGo != null)
                                {
                                    roadData.MonsterIDs.Add(monsterGo.Index);
                                }
                            }
                        }
                    }
                    {
                        foreach(MissionPortalGO portalGo in portalGOs)
                        {
                            Transform potralTranform = portalGo.transform;
                            // Climbs from the portal itself through its parents until a matching
                            // EF_Block is found or the root is passed.
                            while(true)
                            {
                                if(potralTranform.name.Contains("EF_Block"))
                                {
                                    // && binds tighter than ||, so this reads as (Front and road
                                    // 2) or (Back and road 3).
                                    if(potralTranform.name.Contains("Front") && roadData.Index == 2 || potralTranform.name.Contains("Back") && roadData.Index == 3)
                                    {
                                        // The outer loop keeps going, so a later matching portal
                                        // replaces this one.
                                        roadData.Portal = portalGo.Index;

                                        Debug.Log("data.Portal:" + roadData.Portal + " name:" + potralTranform.name);
                                        break;
                                    }
                                }

                                if(potralTranform.parent == null)
                                {
                                    break;
                                }

                                potralTranform = potralTranform.parent;
                            }
                        }
                        // The road is added even when no portal matched; in that case Portal stays
                        // 0.
                        roadInfoList.Add(roadData);
                    }
                }
            }
            return roadInfoList;
        }

        /// <summary>
        /// A linear search by transform reference that returns null when nothing matches.
        /// </summary>
        private static MissionMonsterGO GetMonsterDatasTransform(List<MissionMonsterGO> datas, Transform trans)
        {
            foreach(MissionMonsterGO mq in datas)
            {
                if(mq.PositionTrans == trans)
                {
                    return mq;
                }
            }
            return null;
        }

        public override string ToString()
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();

            // A debug string; block events are left out.
            stb.Append("[RoadData]:" + Index + ",");
            stb.Append("Portal:" + Portal);
            stb.Append("[Monsters]" + "Count:" + MonsterIDs.Count + ",");
            foreach(int monsterIndex in MonsterIDs)
            {
                stb.Append(monsterIndex + ",");
            }
            return stb.ToString();
        }
    }

    /// <summary>
    /// One zone's monsters, portals, traps and roads, with lookups by transform, Index or block
    /// pair.
    /// </summary>
    public class MissionZoneInfo
    {
        public short Index;
        public List<MissionMonsterGO> monsterInfoList;
        public List<MissionPortalGO> portalInfoList;
        public List<MissionTrapGO> trapInfoList;
        public List<MissionRoadGO> roadInfoList;

        public MissionZoneInfo(short index)
        {
            Index = index;
            monsterInfoList = new List<MissionMonsterGO>();
            portalInfoList = new List<MissionPortalGO>();
            trapInfoList = new List<MissionTrapGO>();
            roadInfoList = new List<MissionRoadGO>();
        }

        /// <summary>
        /// The order matters. The monster scan merges into the server-read list so its slots gain
        /// transforms; portals and traps are rebuilt from scratch; roads come last because they use
        /// both earlier lists. Each scan covers every matching active object in the loaded scenes.
        /// </summary>
        public void SetMissionZoneGO()
        {
            Debug.Log("monsterInfoList.Count before:" + monsterInfoList.Count);
            monsterInfoList = MissionMonsterGO.GetMissionSceneMonsterList(monsterInfoList);
            Debug.Log("monsterInfoList.Count after:" + monsterInfoList.Count);
            portalInfoList = MissionPortalGO.GetMissionScenePortalList();
            Debug.Log("portalInfoList.Count:" + portalInfoList.Count);
            trapInfoList = MissionTrapGO.GetMissionSceneTrapList();
            Debug.Log("trapInfoList.Count :" + trapInfoList.Count);
            roadInfoList = MissionRoadGO.GetMissionSceneRoadList(monsterInfoList, portalInfoList);
            Debug.Log("roadInfoList.Count : " + roadInfoList.Count);

        }

        /// <summary>
        /// Find returns the first match, or null when nothing matches.
        /// </summary>
        public MissionPortalGO GetPortalInfoGo(Transform portalTransform)
        {
            return portalInfoList.Find(a => a.transform == portalTransform);
        }

        public MissionPortalGO GetPortalInfoGo(int portalIndex)
        {
            return portalInfoList.Find(a => a.Index == portalIndex);
        }

        public MissionTrapGO GetTrapInfoGO(Transform trapTransform)
        {
            return trapInfoList.Find(a => a.transform == trapTransform);
        }

        public MissionTrapGO GetTrapInfoGO(int trapIndex)
        {
            return trapInfoList.Find(a => a.Index == trapIndex);
        }

        public MissionRoadGO GetRoadInfoGO(BlockEvent blockRoot, BlockEvent blockCheck)
        {
            // Compares the first two block events, which the road scan fills with a Wall_Root and
            // then the Wall_Check.
            return roadInfoList.Find(a => a.blockEventList[0] == blockRoot && a.blockEventList[1] == blockCheck);
        }

        public MissionRoadGO GetRoadInfoGO(int roadIndex)
        {
            return roadInfoList.Find(a => a.Index == roadIndex);
        }

        /// <summary>
        /// Returns the first road with a different Index; with roads 2 and 3, asking for 2 returns
        /// road 3.
        /// </summary>
        public MissionRoadGO GetRoadInfoOtherGO(int roadIndex)
        {
            return roadInfoList.Find(a => a.Index != roadIndex);
        }

        public void ShowPortal()
        {
            foreach(MissionPortalGO portalGO in portalInfoList)
            {
                // SendMessage calls a method named PortalOn on the scripts of each portal's
                // GameObject.
                portalGO.transform.GetComponent<Portal>().SendMessage("PortalOn");
            }
        }

        /// <summary>
        /// Each item clears its own references before its list is emptied, and Index goes back to
        /// 0.
        /// </summary>
        public void Clear()
        {
            Index = 0;
            foreach(MissionMonsterGO monsterGo in monsterInfoList)
            {
                monsterGo.Clear();
            }
            monsterInfoList.Clear();

            foreach(MissionPortalGO potalGo in portalInfoList)
            {
                potalGo.Clear();
            }
            portalInfoList.Clear();

            foreach(MissionTrapGO trapGo in trapInfoList)
            {
                trapGo.Clear();
            }
            trapInfoList.Clear();

            foreach(MissionRoadGO roadGo in roadInfoList)
            {
                roadGo.Clear();
            }
            roadInfoList.Clear();
        }

        public override string ToString()
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();

            // Only the monsters are printed; portals, traps and roads are left out.
            stb.Append("[MissionZoneInfo] " + Index);

            stb.Append(" {");

            foreach(MissionMonsterGO go in monsterInfoList)
            {
                stb.Append(go.ToString());
            }

            stb.Append("} ");

            return stb.ToString();
        }
    }

    /// <summary>
    /// The mission root: its type, its zones keyed by zone index, the current zone and a completion
    /// flag.
    /// </summary>
    public class MissionDataInfo
    {
        public byte Type;
        /// <summary>
        /// A running count that hands out TotalIndex across zones during Read; InitZone and Clear
        /// reset it.
        /// </summary>
        private short monsterTotalCount;

        public Dictionary<short, MissionZoneInfo> MissionZoneInfoList;

        public short CurrentZone;
        public bool IsComplete;

        public MissionDataInfo()
        {
            MissionZoneInfoList = new Dictionary<short, MissionZoneInfo>();
        }

        /// <summary>
        /// Starts play at zone 1; the zone dictionary is left alone.
        /// </summary>
        public void InitZone()
        {
            CurrentZone = 1;
            monsterTotalCount = 0;
            IsComplete = false;
        }

        public void SetZone(short setZone)
        {
            CurrentZone = setZone;
        }

        public MissionZoneInfo GetCurrentZoneInfoData()
        {
            // The Dictionary indexer throws KeyNotFoundException when CurrentZone has no entry,
            // for example after Clear sets it to 0.
            return MissionZoneInfoList[CurrentZone];
        }

        /// <summary>
        /// The layout is a type byte, a zone count byte, then for each zone an index short, a
        /// monster count short and 7 bytes per monster. One zone with 2 monsters takes 1+1+2+2+14 =
        /// 20 bytes. A repeated zone index makes Dictionary.Add throw.
        /// </summary>
        public void Read(ByteArray byteArray)
        {
            Type = byteArray.ReadByte();
            int zoneCount = byteArray.ReadByte();
            for(int i = 0; i < zoneCount; i++)
            {
                short zoneIndex = byteArray.ReadShort();
                short zoneMonsterCount = byteArray.ReadShort();
                MissionZoneInfo zoneInfo = new MissionZoneInfo(zoneIndex);
                for(int j = 0; j < zoneMonsterCount; j++)
                {
                    MissionMonsterGO mmInfo = new MissionMonsterGO();
                    // The counter is passed before it grows, so zone 1's two monsters get 0 and 1
                    // and the next zone starts at 2.
                    mmInfo.Read(byteArray, this.monsterTotalCount);
                    zoneInfo.monsterInfoList.Add(mmInfo);

                    monsterTotalCount++;
                }
                MissionZoneInfoList.Add(zoneIndex, zoneInfo);
            }

        }

        public void Clear()
        {
            Type = 0;
            CurrentZone = 0;
            monsterTotalCount = 0;
            IsComplete = false;

            // Each zone clears its items first, so scene references are dropped before the
            // dictionary is emptied.
            foreach(short zoneIndex in MissionZoneInfoList.Keys)
            {
                if(MissionZoneInfoList[zoneIndex] != null)
                {
                    MissionZoneInfoList[zoneIndex].Clear();
                }
            }
            MissionZoneInfoList.Clear();
        }

        public override string ToString()
        {
            System.Text.StringBuilder stb = new System.Text.StringBuilder();

            stb.Append("[MissionDataInfo] " + Type);

            stb.Append(" {");

            foreach(short index in MissionZoneInfoList.Keys)
            {
                stb.Append(MissionZoneInfoList[index].ToString());
            }

            stb.Append("} ");

            return stb.ToString();
        }
    }

}
