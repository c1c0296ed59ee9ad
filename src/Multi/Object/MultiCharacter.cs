/*
 * Holds the state of one character: battle info, friend data, stats, position and facing values,
 * and its scene GameObject. Three components (PlayerMulti, PlayerHealth, SkillAnimation) are
 * looked up on FriendData the first time they are read and then cached, unless a setter assigns
 * them first. EnterType keeps its previous value available through preEnterType.
 */
using UnityEngine;

namespace Multi.Object
{
    public class MultiCharacter
    {
        public DCharBattleInfo CharBattleInfo { get; set; }

        public string ImgURL;
        public FriendData FriendData { get; set; }

        private PlayerMulti multi;
        public PlayerMulti mMulti
        {
            // The component is looked up only while the cache is empty and FriendData is set, so
            // if the lookup finds nothing the next read tries again. Unity overloads == for its
            // objects, so a destroyed cached component also counts as null and is looked up again.
            get
            {
                if (multi == null && FriendData != null)
                {
                    multi = FriendData.GetComponent<PlayerMulti>();
                }

                return multi;
            }
            set { multi = value; }
        }

        private PlayerHealth multiHealth;
        public PlayerHealth mMultiHealth
        {
            get
            {
                if (multiHealth == null && FriendData != null)
                {
                    multiHealth = FriendData.GetComponent<PlayerHealth>();
                }

                return multiHealth;
            }
            set { multiHealth = value; }
        }

        private SkillAnimation skillAnimation;
        public SkillAnimation mSkillAnimation
        {
            get
            {
                if (skillAnimation == null && FriendData != null)
                {
                    skillAnimation = FriendData.GetComponent<SkillAnimation>();
                }

                return skillAnimation;
            }
            set { skillAnimation = value; }
        }

        public GameObject CharGO { get; private set; }

        public int CharIndex { get; set; }

        public int RankPoint { get; set; }

        public int AttackInt { get; set; }

        public int DefenseInt { get; set; }

        public int HP { get; set; }
        public int SP { get; set; }
        public int STATE { get; set; }

        private int iEnterType;
        private int ipreEnterType;

        public int EnterType
        {
            // Each set first moves the current value into preEnterType. Example: setting 1 and
            // then 3 gives EnterType 3 and preEnterType 1; setting 3 again makes both 3.
            set
            {
                ipreEnterType = iEnterType;
                iEnterType = value;
            }
            get
            {
                return iEnterType;
            }
        }
        public int preEnterType
        {
            get
            {
                return ipreEnterType;
            }
        }

        public float fX;
        public float fY;
        public float fZ;
        public float DIR;
        public byte recMovePacketCounter;

        /// <summary>
        /// Stores go the same way as the one-argument overload; vec and qua are not applied.
        /// </summary>
        public void SetGameObject(GameObject go, Vector3 vec, Quaternion qua)
        {
            CharGO = go;
        }
        public void SetGameObject(GameObject go)
        {
            CharGO = go;
        }
    }
}
