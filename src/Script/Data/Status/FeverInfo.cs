/*
 * Fever mode state layered on item options: turning it on adds a defence-percent option and
 * switches to a faster attack speed, and turning it off clears the options.
 */
using System;
using Script.Data.Enum;
using UnityEngine;
using Random = System.Random;

namespace Script.Data.Status
{
    public class FeverInfo: TotalItemOptionData
    {
        private const int AddAttackSpeed = 160;
        
        public const float FeverWalkSpeed = 8.0f;
        private const int FeverAddDefence = 500;
        
        public const int FeverDurationTime = 10;
        public const int FeverMaxPoint = 1000;

        public const string Effect_FeverStart = "EF_FeverStart";
        public const string Effect_FeverAura = "EF_FeverAura";
        public const string Effect_FeverEnd = "EF_FeverEnd";
        
        //========================================================
        private readonly int DefaultAttackSpeed;
        private readonly int FeverAttackSpeed;
        
        public FeverInfo(int defaultAttackSpeed)
        {
            DefaultAttackSpeed = defaultAttackSpeed;
            // E.g. a default attack speed of 100 gives 260 during fever.
            FeverAttackSpeed = defaultAttackSpeed + AddAttackSpeed;
        }

        public bool IsFeverMode { get; private set; }

        public void SetFeverMode(bool isFeverMode)
        {
            IsFeverMode = isFeverMode;

            if (IsFeverMode)
            {
                _addOption(ItemOptionType.DEF_PER, FeverAddDefence);
            }
            else
            {
                // Clearing empties every entry in OptionDic, not only the fever defence option.
                OptionDic.Clear();
            }
        }

        public int GetAttackSpped()
        {
            // Reads the flag at call time, so the result follows SetFeverMode at once.
            return IsFeverMode ? FeverAttackSpeed : DefaultAttackSpeed;
        }
    }
}
