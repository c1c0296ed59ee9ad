/*
 * Drives one quick-menu button in town. Find works out the button type by matching the
 * GameObject's name against the E_QuickButton values. OnClick then opens the matching UI, hides
 * the new-icon marker, advances the town tutorial if one is running, and plays a sound. onLocalize
 * sets the label text for each type. GoldShop walks the player toward a shop NPC instead of
 * opening a window directly, while the guild types have no action and no label text.
 */
using UnityEngine;
using Script.Data.Enum;
using Script.GameSystem.Autotargeting;
using Script.UI.Base;
using Script.UI.Event;
using Script.UI.CashShop;
using Script.UI.ContentsShop;
using Script.UI.ContentsShop.Data;
using Script.UI.Tutorial;

namespace Script.UI.Town
{
    public class TownUIQuickButton : BaseLocalizeLabel
    {
        /// <summary>
        /// 마을 퀵버튼 타입
        /// </summary>
        public enum E_QuickButton
        {
            Inventory,
            Skill,
            Achievement,
            Community,
            CashShop,
            GoldShop,
            NewGoldShop,
            GuildLoginCheck,
            GuildRank,
            GuildTeamBattle,
            GuildWar,
        }

        /// <summary>
        /// 버튼 타입
        /// </summary>
        public E_QuickButton QuickButton;

        /// <summary>
        /// label and goNew can be set in the inspector, or by Find, which overwrites label and
        /// overwrites goNew when an IconNew sprite is found.
        /// </summary>
        [SerializeField]
        UILabel label;
        [SerializeField]
        GameObject goNew;

        /// <summary>
        /// 퀵버튼 클릭 콜백
        /// </summary>
        void OnClick()
        {
            switch (QuickButton)
            {
                case E_QuickButton.Inventory:
                    UIManagerBase<Script.UI.Inventory.InventoryUIManager>.CreateUI(null);
                    break;
                case E_QuickButton.Skill:
                    UIManagerBase<Script.UI.Skill.SkillUIManager>.CreateUI(null);
                    break;
                case E_QuickButton.Achievement:
                    UIManagerBase<Script.UI.Achievement.AchievementUIManager>.CreateUI(null);
                    break;
                case E_QuickButton.Community:
                    UIManagerBase<Script.UI.Community.CommunityUIManager>.CreateUI(null);
                    break;
                case E_QuickButton.CashShop:
                    CashShopUIManager.CreateUI(E_ShopType.Diamond, E_DetailShopType.Detail01);
                    break;
                case E_QuickButton.GoldShop:
                    // Takes the first scene ContentsShopEvent whose type is NONE. If none is
                    // found, nothing opens, but the rest of OnClick still runs.
                    ContentsShopEvent[] shops = GameObject.FindObjectsOfType<ContentsShopEvent>();
                    for (int i = 0; i < shops.Length; ++i)
                    {
                        if (shops[i].GetShopType == ContentsShopEvent.CONTENTS_SHOP.NONE)
                        {
                            goNPC(shops[i], E_ContentsShopTab.Upgrade);
                            break;
                        }
                    }
                    break;
                case E_QuickButton.NewGoldShop:
                    // NewGoldShop opens the shop UI directly on the Upgrade tab without moving the
                    // player.
                    ContentsShopUIManager.CreateUI(E_ContentsShopTab.Upgrade, null);
                    break;
                // The guild types do nothing here, but they still clear the new icon, step the
                // tutorial and play the click sound below.
                case E_QuickButton.GuildLoginCheck:
                    break;
                case E_QuickButton.GuildRank:
                    break;
                case E_QuickButton.GuildTeamBattle:
                    break;
                case E_QuickButton.GuildWar:
                    break;
                default:
                    break;
            }
            // Any click hides the new-icon marker, whatever the button type.
            UpdateWindow(false);
            

            nextTutorial();
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnMenu01);
        }

        #region Localize

        protected override void onLocalize()
        {
            // label is null when neither the inspector nor Find supplied one.
            if (label == null)
            {
                return;
            }
            switch (QuickButton)
            {
                case E_QuickButton.Inventory:
                    label.text = LocalUtil.ToText(E_LocalizeKey.A169);
                    break;
                case E_QuickButton.Skill:
                    label.text = LocalUtil.ToText(E_LocalizeKey.A255);
                    break;
                case E_QuickButton.Achievement:
                    label.text = LocalUtil.ToText(E_LocalizeKey.A402);
                    break;
                case E_QuickButton.Community:
                    label.text = LocalUtil.ToText(E_LocalizeKey.A401);
                    break;
                case E_QuickButton.CashShop:
                    label.text = LocalUtil.ToText(E_LocalizeKey.A404);
                    break;
                case E_QuickButton.GoldShop:
                    label.text = LocalUtil.ToText(E_LocalizeKey.A248);
                    break;
                // NewGoldShop has no case here, so it falls to default and keeps its existing
                // label text.
                case E_QuickButton.GuildLoginCheck:
                    break;
                case E_QuickButton.GuildRank:
                    break;
                case E_QuickButton.GuildTeamBattle:
                    break;
                case E_QuickButton.GuildWar:
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Custom Method

        /// <summary>
        /// NewIcon 상태 업데이트
        /// </summary>
        /// <param name="isNew"></param>
        public void UpdateWindow(bool isNew)
        {
            CustomUtils.SetActive(goNew, isNew);
        }

        /// <summary>
        /// NPC로 이동 후 상점창 오픈
        /// </summary>
        /// <param name="contentsShopEvent"></param>
        /// <param name="shopType"></param>
        private void goNPC(ContentsShopEvent contentsShopEvent, E_ContentsShopTab shopType)
        {
            // Points the follow object at the shop and sets the shop's tab. It then opens the shop
            // at once only if the player is already within reach; otherwise only the follow
            // position is changed.
            FollowObject followScript = GameObject.FindObjectOfType<FollowObject>();
            followScript.SetPosition(contentsShopEvent);

            contentsShopEvent.SetItemInfo(null);
            contentsShopEvent.SetShopType(shopType);

            float attackDistance = 0;
            // attackDistance starts at 0 and is filled in by reference.
            followScript.AttackDistanceCalc(ref attackDistance, 0);

            // The check compares squared lengths, so no square root is taken; for example, a reach
            // of 3 is compared as 9 against sqrMagnitude.
            if ((followScript.CachedTransform.position - CharacterManager.Instance.PlayerTransform.position).sqrMagnitude
                <= attackDistance * attackDistance)
            {
                if (contentsShopEvent.onTouched != null)
                    contentsShopEvent.onTouched();
            }
        }

        /// <summary>
        /// 튜토리얼 진행 하기 위해
        /// </summary>
        void nextTutorial()
        {
            // 마을 튜토리얼 호출
            if (TutorialUIManager.Instance == null)
            {
                // Returns when no TutorialUIManager instance exists.
                return;
            }
            TutorialUIManager.Instance.NextStepByButton();
        }
        #endregion

        #region Override Function

        /// <summary>
        /// Init 에서 Reset 하는 부분 Clone 이기에 Awake 가 아닌 호출 해줘야함
        /// </summary>
        public override void Find()
        {
            // Called explicitly because the button is a clone, as the summary notes.
            label = GetComponentInChildren<UILabel>();
            var iconNew = FindByName<UISprite>("IconNew");
            if (iconNew != null)
            {
                goNew = iconNew.gameObject;
            }

            // Every enum value is tested against the lowercased object name, and later matches
            // overwrite earlier ones, so the last match in declaration order wins. For example,
            // "btnNewGoldShop" contains both "goldshop" and "newgoldshop", and NewGoldShop is
            // tested after GoldShop, so NewGoldShop wins. With no match, QuickButton keeps its
            // current value.
            foreach (E_QuickButton btn in System.Enum.GetValues(typeof(E_QuickButton)))
            {
                if (name.ToLower().Contains(btn.ToString().ToLower()))
                {
                    QuickButton = btn;
                }
            }
        }

        #endregion

    }
}
