/*
 * A popup offering four ways to grow stronger: buy equipment in the cash shop, upgrade or enchant
 * the equipped weapon at an NPC, or open the skill window. init looks up the buttons, hooks their
 * clicks, and caches the Upgrade-type ContentsShopEvent, the FollowObject and the equipped weapon,
 * then applies localized texts. Every button action opens its target and then calls
 * onClickedBtnClose, which plays a click sound and destroys this popup. goNPC moves the follower
 * to the NPC, gives it the weapon and tab, and triggers the NPC's touch handler directly when the
 * follower is already within attack distance of the player.
 */
using UnityEngine;

using Script.UI.Base;
using Script.Data.Enum;
using Script.GameSystem.Manager;
using Script.GameSystem.Autotargeting;
using Script.Data.Manager;
using Script.UI.CashShop;
using Script.Data;
using Script.UI.Skill;
using Script.UI.Event;
using Script.UI.Common;
using Script.UI.ContentsShop.Data;

namespace Script.UI.MissionAssist
{
    public class MissionAssistUIManager : UIManagerSingleton<MissionAssistUIManager>
    {
        private UIButton btnClose;
        private UIButtonHelper btnItemPurchase;
        private UIButtonHelper btnItemUpgrade;
        private UIButtonHelper btnItemEnchant;
        private UIButtonHelper btnSkillUpgrade;

        private ContentsShopEvent contentsShopEvent;                //무간신NPC UIEvent Script
        private FollowObject followObject;                          //캐릭터 정보

        private DCharItem itemInfo;

        protected override void init()
        {
            btnClose = GetUIContainer.Get<UIButton>("btnClose");
            btnItemPurchase = GetUIContainer.Get<UIButtonHelper>("btnItemPurchase");
            btnItemUpgrade = GetUIContainer.Get<UIButtonHelper>("btnItemUpgrade");
            btnItemEnchant = GetUIContainer.Get<UIButtonHelper>("btnItemEnchant");
            btnSkillUpgrade = GetUIContainer.Get<UIButtonHelper>("btnSkillUpgrade");

            EventDelegate.Add(btnClose.onClick, onClickedBtnClose);
            EventDelegate.Add(btnItemPurchase.onClick, onClickedBtnItemPurchase);
            EventDelegate.Add(btnItemUpgrade.onClick, onClickedBtnItemUpgrade);
            EventDelegate.Add(btnItemEnchant.onClick, onClickedBtnItemEnchant);
            EventDelegate.Add(btnSkillUpgrade.onClick, onClickedBtnSkillUpgrade);

            // Upgrade and enchant both use the NPC whose shop type is Upgrade; only the first
            // match is kept.
            var ccse = FindObjectsOfType<ContentsShopEvent>();     //무간신NPC UIEvent Script 설정
            foreach (ContentsShopEvent contentsEvent in ccse)
            {
                if (contentsEvent.GetShopType == E_ContentsShopTab.Upgrade)
                {
                    contentsShopEvent = contentsEvent;
                    break;
                }
            }

            followObject = FindObjectOfType<FollowObject>();        //캐릭터 정보 설정
            // The weapon is read once when the popup opens and is null without an
            // InventoryManager; goNPC hands this snapshot to the NPC.
            itemInfo = InventoryManager.Instance == null ? null : InventoryManager.Instance.GetEquipItem(ItemPos.WEAPON);

            onLocalize();
        }

        protected override void destroy()
        {
        }

        protected override void __setVisible(bool visible)
        {
        }

        private void onClickedBtnClose()
        {
            SoundManager.Instance.PlayEffect(Script.Data.Enum.E_SoundPath.BtnSelect01);
            DestroyUI();
        }

        private void onClickedBtnItemPurchase()
        {
            CashShopUIManager.CreateUI(E_ShopType.Equipment, E_DetailShopType.Detail01);
            onClickedBtnClose();
        }

        private void onClickedBtnItemUpgrade()
        {
            goNPC(E_ContentsShopTab.Upgrade);
            onClickedBtnClose();
        }

        private void onClickedBtnItemEnchant()
        {
            // goNPC switches the shared Upgrade-type NPC to the Enchant tab through SetShopType
            // before any touch fires.
            goNPC(E_ContentsShopTab.Enchant);
            onClickedBtnClose();
        }

        private void onClickedBtnSkillUpgrade()
        {
            SkillUIManager.CreateUI();
            onClickedBtnClose();
        }

        private void onLocalize()
        {
            GetUIContainer.Get<UILabel>("labelTitle").text = LocalUtil.ToText(E_LocalizeKey.A238);
            GetUIContainer.Get<UILabel>("labelDescription").text = LocalUtil.ToText(E_LocalizeKey.A727);

            btnItemPurchase.LocalKey = E_LocalizeKey.A728;
            btnItemUpgrade.LocalKey = E_LocalizeKey.A729;
            btnItemEnchant.LocalKey = E_LocalizeKey.A730;
            btnSkillUpgrade.LocalKey = E_LocalizeKey.A731;
        }

        private void goNPC(E_ContentsShopTab shopType)
        {
            // Both guards return before any state is changed, so a missing NPC or follower leaves
            // nothing half set.
            if (contentsShopEvent == null)
            {
                Constants.LogError("weaponGoldShopEvent is Null");
                return;
            }

            if (followObject == null)
            {
                Constants.LogError("followObject is Null");
                return;
            }

            // Without a player transform, playerPos stays at the origin and the distance test
            // below is measured from there.
            Vector3 playerPos = Vector3.zero;
            if (CharacterManager.Instance != null && CharacterManager.Instance.PlayerTransform != null)
            {
                playerPos = CharacterManager.Instance.PlayerTransform.position;
            }

            // Position, item and tab are all set before onTouched can run, so the handler sees the
            // current weapon and tab.
            followObject.SetPosition(contentsShopEvent);
            contentsShopEvent.SetItemInfo(itemInfo);
            contentsShopEvent.SetShopType(shopType);

            float atkDt = 0;
            // AttackDistanceCalc fills atkDt by ref; if it leaves the value at 0, the test below
            // passes only when the follower sits exactly on playerPos.
            followObject.AttackDistanceCalc(ref atkDt, 0f);
            // Squared lengths are compared to avoid a square root: with atkDt 3, a follower 2
            // units away gives 4 <= 9 and onTouched fires, while one 4 units away gives 16 > 9 and
            // nothing fires here.
            if ((followObject.CachedTransform.position - playerPos).sqrMagnitude <= atkDt * atkDt && contentsShopEvent.onTouched != null)
                contentsShopEvent.onTouched();
        }
    }
}
