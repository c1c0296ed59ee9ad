/*
 * Shows one currency balance, picked by coinType (diamonds, gold or friend points), and floats a
 * coloured delta whenever it changes. Awake subscribes to the matching SaveDataManager update
 * event and OnDestroy unsubscribes from it. Start pushes the current balance once. Every value
 * passes through onUpdateValue, which triggers the delta effect and formats the label. Clicking
 * opens the matching cash shop, except during a raid or for friend points, where a notice appears
 * instead.
 */
using Script.Data.Enum;
using Script.Data.Item;
using UnityEngine;

namespace Script.UI.Common
{
    public class UICoin : FindComponent
    {
        [SerializeField]
        private E_CoinType coinType;

        [SerializeField]
        private UILabel labelValue;

        [SerializeField]
        private UILabel labelEffect;

        [SerializeField]
        TweenAlpha tweenAlpha;

        [SerializeField]
        TweenPosition tweenPostion;

        /// <summary>
        /// Rest position of the value label, captured in Awake; every delta effect starts from
        /// here.
        /// </summary>
        Vector3 v3LabelValue;
        /// <summary>
        /// Starts at 0, so the first value from Start shows as a gain. A balance of 1500 appears as
        /// a green "1500".
        /// </summary>
        private int beforeValue;

        private void Awake()
        {
            // Without a SaveDataManager, no event is subscribed and only the value from Start is
            // shown.
            if (SaveDataManager.IsManager)
            {
                switch (coinType)
                {
                    case E_CoinType.Dia:
                        SaveDataManager.Instance.OnUpdateDia += onUpdateValue;
                        break;

                    case E_CoinType.Gold:
                        SaveDataManager.Instance.OnUpdateGold += onUpdateValue;
                        break;

                    case E_CoinType.FriendPoint:
                        SaveDataManager.Instance.OnUpdateFriendPoint += onUpdateValue;
                        break;
                }
            }

            if (labelValue != null)
            {
                v3LabelValue = labelValue.transform.localPosition;
            }
        }

        private void Start()
        {
            int value = 0;
            switch (coinType)
            {
                case E_CoinType.Dia:
                    // Each case falls back to 0 when its guard says the manager or player data is
                    // not available.
                    value = SaveDataManager.IsManager ? SaveDataManager.Instance.SaveData.Dia : 0;
                    break;

                case E_CoinType.Gold:
                    value = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold : 0;
                    break;

                case E_CoinType.FriendPoint:
                    value = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.SaveData.FriendPoint : 0;
                    break;
            }

            onUpdateValue(value);

        }

        private void OnDestroy()
        {
            // Unsubscribes from the event chosen in Awake, provided coinType has not changed in
            // between.
            if (SaveDataManager.IsManager)
            {
                switch (coinType)
                {
                    case E_CoinType.Dia:
                        SaveDataManager.Instance.OnUpdateDia -= onUpdateValue;
                        break;

                    case E_CoinType.Gold:
                        SaveDataManager.Instance.OnUpdateGold -= onUpdateValue;
                        break;

                    case E_CoinType.FriendPoint:
                        SaveDataManager.Instance.OnUpdateFriendPoint -= onUpdateValue;
                        break;
                }
            }
        }

        private void OnClick()
        {
            SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01, 0f);

            // 레이드 중에는 상점으로 이동하지 않음
            bool isNotGoShopInRaid = NonCreateSingleton<MultiDungeonManager>.Instance != null ? NonCreateSingleton<MultiDungeonManager>.Instance.DGType == MultiDungeonManager.DungeonType.Raid : false;

            if (isNotGoShopInRaid)
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A919);
                return;
            }

            E_ShopType shopType = E_ShopType.Diamond;
            // Without a SaveDataManager, shopType stays Diamond even for a gold counter.
            if (SaveDataManager.IsManager)
            {
                switch (coinType)
                {
                    case E_CoinType.Dia:
                        shopType = E_ShopType.Diamond;
                        break;

                    case E_CoinType.Gold:
                        shopType = E_ShopType.Gold;
                        break;

                    case E_CoinType.FriendPoint:
                        break;

                }
            }

            if (coinType != E_CoinType.FriendPoint)
            {
                UI.CashShop.CashShopUIManager.CreateUI(shopType, UI.CashShop.E_DetailShopType.Detail01);
            }
            else
            {
                LocalUtil.ShowNotice(E_LocalizeKey.A1026);
            }
        }

        private void onUpdateValue(int value)
        {
            if (labelValue == null)
            {
                return;
            }

            // The delta is old minus new, so a positive value means the balance dropped.
            showEffect(beforeValue - value);
            beforeValue = value;

            // "#,0" adds digit grouping with no decimals, so 12345 shows as "12,345" with the
            // culture's separator.
            labelValue.text = value.ToString("#,0");
        }

        private void showEffect(int value)
        {
            if(labelEffect == null || value == 0)
            {
                return;
            }

            // Going from 1000 to 800 gives a value of 200, shown in red as "-200". Going from 800
            // to 1000 shows green "200".
            labelEffect.color = value > 0 ? Color.red : Color.green;
            labelEffect.text = (-value).ToString();
            // Resetting position and alpha before starting the tweens lets a new change restart
            // the effect from the label.
            labelEffect.transform.localPosition = v3LabelValue;
            labelEffect.alpha = 1f;
            // Floats the effect to local y -56, keeping x and z. Durations come from the assigned
            // tween components, which must exist whenever labelEffect is set.
            TweenPosition.Begin(tweenPostion.gameObject, tweenPostion.duration, new Vector3(v3LabelValue.x, -56f, v3LabelValue.z));
            TweenAlpha.Begin(tweenAlpha.gameObject, tweenAlpha.duration, 0f);
        }

        public override void Find()
        {
            // Takes the first UILabel in children as the value label; labelEffect is not filled
            // here.
            labelValue = GetComponentInChildren<UILabel>();
            tweenAlpha = GetComponentInChildren<TweenAlpha>();
            tweenPostion = GetComponentInChildren<TweenPosition>();
        }
    }
}
