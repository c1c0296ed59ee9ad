/*
 * Base for character stats: basic values come from a shared CharacterStatusData, current values
 * are set by subclasses, and protected helpers derive attack, defence, HP and MP from the current
 * STR, INT, DEX and CON. Every basic property read from _basicData falls back to 0 while it is
 * null.
 */
namespace Script.Data.Status
{
    public abstract class BaseCharacterStatusData
    {
        /// <summary>
        /// Left null here; subclasses assign it, and until then Level and the data-backed basic
        /// stats read as 0.
        /// </summary>
        protected CharacterStatusData _basicData = null;
        public readonly int _BasicCriticalAvoid;
        public readonly int _BasicMoveSpeed;

        protected BaseCharacterStatusData() { }

        //캐릭터 레벨
        public int Level { get { return _basicData != null ? _basicData.Level : 0; } }
        //근력
        public int _BasicSTR { get { return _basicData != null ? _basicData.Strength : 0; } }
        /// <summary>
        /// Current stats have protected setters, so only subclasses change them; the helpers below
        /// read these, not the basic values.
        /// </summary>
        public int _STR { get; protected set; }
        //지능
        public int _BasicINT { get { return _basicData != null ? _basicData.Intelligence : 0; } }
        public int _INT { get; protected set; }
        //민첩
        public int _BasicDEX { get { return _basicData != null ? _basicData.Dexterity : 0; } }
        public int _DEX { get; protected set; } 
        //체력
        public int _BasicCON { get { return _basicData != null ? _basicData.Constitution : 0; } }
        public int _CON { get; protected set; }



        //최소공격력
        public int _BasicMinATK { get; protected set; }
        public int _MinATK { get; protected set; }
        //최대공격력
        public int _BasicMaxATK { get; protected set; }
        public int _MaxATK { get; protected set; }
        //방어력 
        public int _BasicDefence { get; protected set; }
        public int _Defence { get; protected set; }
        //HP
        public int _BasicHP { get; protected set; }
        public int _HP { get; protected set; }
        //MP
        public int _BasicMP { get; protected set; }
        public int _MP { get; protected set; }
        //크리티컬
        public int _BasicCritical { get { return _basicData != null ? _basicData.Critical : 0; } }
        public int _Critical { get; protected set; }
        //크리티컬 회피
        public int _CriticalAvoid { get; protected set; }
        //크리티컬 대미지
        public int _BasicCriticalDamagePer { get { return _basicData != null ? _basicData.CriticalDamagePer : 0; } }
        public int _CriticalDamagePer { get; protected set; }

        //정확도
        public int _BasicAccuracy { get { return _basicData != null ? _basicData.Accuracy : 0; } }
        public int _Accuracy { get; protected set; }
        //회피율
        public int _BasicDodge { get { return _basicData != null ? _basicData.Dodge : 0; } }
        public int _Dodge { get; protected set; }

        //이동속도
        public int _MoveSpeed { get; protected set; }

        //==================================================================================================
        //직업별 기본 공격력
        protected int getBasicAttack()
        {
            if (_basicData == null)
                return 0;

            // Each job pair weights a main stat and a secondary stat; unlisted jobs get 0. E.g. a
            // Knight with STR 30 and CON 20: 30 + 6.67 + 12.5 = 49.17, rounded to 49.
            switch (_basicData.Job)
            {
                case GameSystem.Job.BaseJob.E_Job.Knight:
                case GameSystem.Job.BaseJob.E_Job.Warrior:
                    return getBasicAttackHelper(_STR, _CON);
                case GameSystem.Job.BaseJob.E_Job.Mage:
                case GameSystem.Job.BaseJob.E_Job.BattleMage:
                    return getBasicAttackHelper(_INT, _DEX);
                case GameSystem.Job.BaseJob.E_Job.Rogue:
                case GameSystem.Job.BaseJob.E_Job.Assassin:
                    return getBasicAttackHelper(_DEX, _CON);
                default:
                    return 0;
            }
        }

        protected int getBasicDefence()
        {
            // E.g. STR 30, DEX 10 and CON 20 give 12 + 2 + 16 = 30.
            return _RoundToInt(_STR * 0.4f + _DEX * 0.2f + _CON * 0.8f);
        }

        protected int getBasicHP()
        {
            // Each level adds 1/150 to the CON multiplier, and the product is truncated, not
            // rounded, before adding 100; CON 20 at level 30 gives 200 × 1.2 = 240, so 340.
            return (int)((_CON * 10f) * (1f + (Level / 150f))) + 100;
        }

        protected int getBasicMP()
        {
            // Same curve as HP but driven by INT.
            return (int)((_INT * 10f) * (1f + (Level / 150f))) + 100;
        }

        private int getBasicAttackHelper(float value1, float value2)
        {
            return _RoundToInt(value1 + (value2 / 3f) + ((value1 + value2) / 4f));
        }

        /// <summary>
        /// Adds 0.5 then truncates toward zero, so 2.5 gives 3; negative inputs differ from true
        /// rounding, e.g. -1.7 gives -1.
        /// </summary>
        protected int _RoundToInt(float input)
        {
            return (int)(input + 0.5f);
        }
    }
}
