/*
 * Draws the chain-combo prompt as five slots. The first two slots show a static button icon. The
 * third slot shows a starting frame and sets the prefix that its sprite animation cycles through.
 * The fourth slot is a plain toggle, and showing the fifth clears the other four. The three switch
 * helpers map each attack key to a sprite name, and None hides a slot. init caches the slots and
 * resets them all to hidden, so the setters only work after init.
 */
using UnityEngine;
using static Constants;

namespace Script.UI.Battle
{
    public class BattleComboWindow : Script.UI.Base.WindowObject
    {
        /// <summary>
        /// Static icon names used by slots 1 and 2.
        /// </summary>
        public class ChainComboSpriteName
        {
            public const string AttackButton = "Icon BtnA";
            public const string MagicButton = "Icon BtnM";
            public const string DashButton = "Icon BtnD";            
        }
        /// <summary>
        /// Frame-name prefixes that the slot 3 sprite animation cycles through.
        /// </summary>
        public class ChainComboSpriteAnimationName
        {
            public const string AttackButton = "Combo Icon A";
            public const string MagicButton = "Combo Icon M";
            public const string DashButton = "Combo Icon D";
        }
        /// <summary>
        /// Starting frame shown in slot 3 before its animation advances.
        /// </summary>
        public class ChainComboSpritePreAnimationName
        {
            public const string AttackButton = "Combo Icon A_01";
            public const string MagicButton = "Combo Icon M_01";
            public const string DashButton = "Combo Icon D_01";
        }

        private GameObject comboCommand1, comboCommand2, comboCommand3, comboCommand4, comboCommand5;
        private UISprite comboCommandSprite1, comboCommandSprite2, comboCommandSprite3;
        private UISpriteAnimation comboCommandSpriteAnimation3;

        /// <summary>
        /// The key setters are write-only. None hides the slot, and any other key shows it and
        /// picks the icon. A key missing from the helper's switch still shows the slot, but with an
        /// empty sprite name.
        /// </summary>
        public ChainComboEnum.E_AttackKey ComboCommand1Active
        {
            set
            {
                if (value == ChainComboEnum.E_AttackKey.None)
                {
                    comboCommand1.SetActive(false);
                }
                else
                {
                    comboCommand1.SetActive(true);
                    comboCommandSprite1.spriteName = comboSpriteHelper(value);
                }
            }
        }
        public ChainComboEnum.E_AttackKey ComboCommand2Active
        {
            set
            {
                if (value == ChainComboEnum.E_AttackKey.None)
                {
                    comboCommand2.SetActive(false);
                }
                else
                {
                    comboCommand2.SetActive(true);
                    comboCommandSprite2.spriteName = comboSpriteHelper(value);
                }
            }
        }
        /// <summary>
        /// Slot 3 sets its first frame and re-snaps the sprite's size before handing the prefix to
        /// the animation, so the frame shown matches the chosen key.
        /// </summary>
        public ChainComboEnum.E_AttackKey ComboCommand3Active
        {
            set
            {
                if (value == ChainComboEnum.E_AttackKey.None)
                {
                    comboCommand3.SetActive(false);
                }
                else
                {
                    comboCommand3.SetActive(true);
                    comboCommandSprite3.spriteName = comboSpritePreAnimationHelper(value);
                    UICustomUtils.MakePixelPerfect(comboCommandSprite3, true);
                    comboCommandSpriteAnimation3.namePrefix = comboSpriteAnimationHelper(value);
                }
            }
        }
        /// <summary>
        /// Slot 4 reports its own active flag and changes nothing else.
        /// </summary>
        public bool ComboCommand4Active
        {
            get
            {
                return comboCommand4.activeSelf;
            }
            set
            {
                comboCommand4.SetActive(value);
            }
        }
        public bool ComboCommand5Active
        {
            get
            {
                return comboCommand5.activeSelf;
            }
            set
            {
                comboCommand5.SetActive(value);
                // Showing slot 5 hides slots 1 to 4. Hiding slot 5 leaves them as they are, so
                // they must be set again to reappear.
                if (value)
                {
                    comboCommand1.SetActive(false);
                    comboCommand2.SetActive(false);
                    comboCommand3.SetActive(false);
                    comboCommand4.SetActive(false);
                }
            }
        }

        protected override void init()
        {
            comboCommand1 = GetUIContainer.Get<Transform>("ComboCommand 01").gameObject;
            comboCommandSprite1 = GetUIContainer.Get<UISprite>("SpriteComboCommand 01");

            comboCommand2 = GetUIContainer.Get<Transform>("ComboCommand 02").gameObject;
            comboCommandSprite2 = GetUIContainer.Get<UISprite>("SpriteComboCommand 02");

            comboCommand3 = GetUIContainer.Get<Transform>("ComboCommand 03").gameObject;
            comboCommandSprite3 = GetUIContainer.Get<UISprite>("SpriteComboCommand 03");
            comboCommandSpriteAnimation3 = GetUIContainer.Get<UISpriteAnimation>("AniComboCommand 03");
            
            comboCommand4 = GetUIContainer.Get<Transform>("ComboCommand 04").gameObject;

            comboCommand5 = GetUIContainer.Get<Transform>("ComboCommand 05").gameObject;

            // Slots 1 to 4 are reset before slot 5. Setting slot 5 to false does not touch the
            // others, so every slot ends up hidden.
            ComboCommand1Active = ChainComboEnum.E_AttackKey.None;
            ComboCommand2Active = ChainComboEnum.E_AttackKey.None;
            ComboCommand3Active = ChainComboEnum.E_AttackKey.None;
            ComboCommand4Active = false;
            ComboCommand5Active = false;
        }
        protected override void destroy()
        {
        }
        protected override void overrideShowWindow(bool show)
        {
        }
        protected override void onLocalize()
        {

        }

        /// <summary>
        /// Covers the three attack keys; None or any other value falls to the default and yields an
        /// empty name.
        /// </summary>
        private string comboSpriteHelper(ChainComboEnum.E_AttackKey key)
        {
            switch (key)
            {
                case ChainComboEnum.E_AttackKey.A_ttack:
                    return ChainComboSpriteName.AttackButton;
                case ChainComboEnum.E_AttackKey.M_agic:
                    return ChainComboSpriteName.MagicButton;
                case ChainComboEnum.E_AttackKey.D_ash:
                    return ChainComboSpriteName.DashButton;
                default:
                    return string.Empty;
            }

        }
        private string comboSpriteAnimationHelper(ChainComboEnum.E_AttackKey key)
        {
            switch (key)
            {
                case ChainComboEnum.E_AttackKey.A_ttack:
                    return ChainComboSpriteAnimationName.AttackButton;
                case ChainComboEnum.E_AttackKey.M_agic:
                    return ChainComboSpriteAnimationName.MagicButton;
                case ChainComboEnum.E_AttackKey.D_ash:
                    return ChainComboSpriteAnimationName.DashButton;
                default:
                    return string.Empty;
            }
        }
        private string comboSpritePreAnimationHelper(ChainComboEnum.E_AttackKey key)
        {
            switch (key)
            {
                case ChainComboEnum.E_AttackKey.A_ttack:
                    return ChainComboSpritePreAnimationName.AttackButton;
                case ChainComboEnum.E_AttackKey.M_agic:
                    return ChainComboSpritePreAnimationName.MagicButton;
                case ChainComboEnum.E_AttackKey.D_ash:
                    return ChainComboSpritePreAnimationName.DashButton;
                default:
                    return string.Empty;
            }
        }
    }
}
