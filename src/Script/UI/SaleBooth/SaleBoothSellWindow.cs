/*
 * Shows the event sale booth. init collects three featured cards together with the scrolling
 * list's cards, attaches a buy handler to each card, and then requests the sale list. The list
 * reply builds a DEventSalesWrapper, starts the countdown to its end time and calls SetItemList.
 * Buying checks the player's balance, asks for confirmation in a message box and sends
 * EVENT_SALES_BUY. The reply is matched to the item through seletedSeq, which holds the seq of the
 * latest request.
 */
using System.Collections;
using System.Collections.Generic;
using Script.Data.Enum;
using Script.UI.Common;
using Script.UI.Base;
using Sfs2X.Entities.Data;
using Script.Data.Item;
using Script.UI.CashShop;
using Script.UI.MessageBox;
using Script.UI.TouchNotice;
using UnityEngine;

namespace Script.UI.SaleBooth
{
    public class SaleBoothSellWindow : WindowObject
    {
        private UILabel labelRemainTime;
        /// <summary>
        /// The three fixed featured cards, filled in order by SetItemList.
        /// </summary>
        private readonly List<SaleBoothCard> saleCardList = new List<SaleBoothCard>();
        private UIWrapContentTwoHelper<SaleBoothCard, DEventSales> wrapContentHelper;

        private int seletedSeq = 0;
        private DEventSalesWrapper eventSalesWrapper;
        
        protected override void init()
        {
            labelRemainTime = GetUIContainer.Get<UILabel>("LabelRemainTime");
            wrapContentHelper = new UIWrapContentTwoHelper<SaleBoothCard, DEventSales>(GetUIContainer.Get<UIWrapContentAdvancedTwo>("WrapContent"));
            saleCardList.Add(GetUIContainer.Get<SaleBoothCard>("SaleCard1"));
            saleCardList.Add(GetUIContainer.Get<SaleBoothCard>("SaleCard2"));
            saleCardList.Add(GetUIContainer.Get<SaleBoothCard>("SaleCard3"));
            List<SaleBoothCard> WrapList = wrapContentHelper.GetListT();
            // The loop runs over the wrap list extended with the featured cards, so both kinds of
            // card get a buy handler.
            WrapList.AddRange(saleCardList);
            foreach (var tempCard in WrapList)
            {
                // Each closure reads its card's EventSales at click time, so a recycled list card
                // buys whatever offer it shows at that moment.
                EventDelegate.Add(tempCard.BtnBuy.onClick, delegate
                {
                    SoundManager.Instance.PlayEffect(E_SoundPath.BtnSelect01);
                    
                    //clickSound
                    E_ShopType shopType = E_ShopType.Diamond;
                    // Only diamonds and gold are handled. Any other payment type logs an error and
                    // leaves coinNum at 0 and shopType at Diamond.
                    E_CoinType coinType = (E_CoinType)tempCard.EventSales.PaymentType;
                    string needText = string.Empty;
                    string coinName = string.Empty;
                    int coinNum = 0;
                    
                    switch (coinType)
                    {
                        case E_CoinType.Dia :
                            coinNum = SaveDataManager.Instance.SaveData.Dia; 
                            coinName = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A400);
                            shopType = E_ShopType.Diamond;
                            break;
                        case E_CoinType.Gold :
                            coinNum = SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold;
                            coinName = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A316);
                            shopType = E_ShopType.Gold;
                            break;
                        default :
                            Constants.LogError("알맞은 재화가 아닙니다.");
                            break;
                    }

                    // If the player has too little currency, they are offered the matching
                    // cash-shop tab instead of the purchase.
                    if (coinNum < tempCard.EventSales.Price)
                    {
                        MessageBoxUIManager.ShowYesNo(string.Format(LocalUtil.ToText(Data.Enum.E_LocalizeKey.A488), coinName), () =>
                        {
                            CashShopUIManager.CreateUI(shopType, E_DetailShopType.Detail01);
                        });
                        
                        return;
                    }
                    
                    E_GiftType giftType = tempCard.EventSales.GiftObject.gift_type.ToEnum<E_GiftType>();
                    // Item gifts use a message that includes the name and the count; other gift
                    // types show only the description.
                    switch (giftType)
                    {
                        case E_GiftType.ITEM :
                            needText = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A490,
                                new object[]{tempCard.EventSales.GiftObject.TakeGiftDescription(false, true), 
                                    tempCard.EventSales.GiftObject.item_count});
                            break;
                        default :
                            needText = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A885,
                                    tempCard.EventSales.GiftObject.TakeGiftDescription(false, true));
                            break;
                    }
                    
                    MessageBoxUIManager.ShowYesNo(needText,
                        () =>
                        {
                            // The sale's Version is sent along, so a purchase made against an
                            // outdated list comes back as VERSION_MISMATCH.
                            SendBuyProtocol(tempCard.seq, tempCard.EventSales.Version);
                        },
                        initMessageBox: instance =>
                        {
                            instance.InitCost(LocalUtil.ToText(Data.Enum.E_LocalizeKey.A414), tempCard.EventSales.Price, coinType);
                        });
                });
            }
            SendEventListProtocol();
        }

        protected override void destroy()
        {
        }

        
        protected override void overrideShowWindow(bool show)
        {
        }

        protected override void onLocalize()
        {
            GetUIContainer.Get<UILabel>("LabelTitle").text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A687);
            GetUIContainer.Get<UILabel>("LabelDescription1").text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A688);
            GetUIContainer.Get<UILabel>("LabelDescription2").text = LocalUtil.ToText(Data.Enum.E_LocalizeKey.A689);
        }

        public void SetItemList(bool sort)
        {
            List<DEventSales> eventSalesList = new List<DEventSales>(eventSalesWrapper.ItemList);
            eventSalesList.Sort((data1, data2) => data1.PurchaseAble.CompareTo(data2.PurchaseAble));

            //wrapcontent에 나올 아이템들의 seq만 빼고
            //리스트 뽑기
            List<DEventSales> tempList = eventSalesList.FindAll(item => item.IconType > 1);
            // Featured items are those with icon type above 1, shown newest first by descending
            // Seq. For example, seqs 4, 9 and 7 fill the cards as 9, 7, 4. Cards left without an
            // item are hidden.
            tempList.Sort((data1, data2) => -data1.Seq.CompareTo(data2.Seq));

            //3개씩 아이템 출력
            for (int i = 0; i < saleCardList.Count; i++)
            {
                if (tempList.Count > i)
                {
                    saleCardList[i].SetActive(true);
                    saleCardList[i].SetData(tempList[i]);
                }
                else
                {
                    saleCardList[i].SetActive(false);
                }
            }

            //WrapContent 아이템 뽑기
            eventSalesList.RemoveAll(item => item.IconType > 1);
            eventSalesList.Sort((data1, data2) => data1.Seq.CompareTo(data2.Seq));

            wrapContentHelper.SetData(eventSalesList);
        }

        private void SendBuyProtocol(int seq, int version)
        {
            // Only the seq of the latest request is kept; the reply handler uses it to find the
            // item bought.
            seletedSeq = seq;
            SFSObject sfsObject = SFSObject.NewInstance();
            sfsObject.PutInt("1", seq);
            sfsObject.PutInt("2", version);
            Protocol.EVENT_SALES_BUY.Send(sfsObject, onBuyEventSaleItem);
        }

        private void SendEventListProtocol()
        {
            Protocol.EVENT_SALES_LIST.Send(SFSObject.NewInstance(), onSaleItemList);
        }

        private void onBuyEventSaleItem(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            if (isSuccess)
            {
                CharUpdateData charData = new CharUpdateData(sfsObject.GetSFSObject("1"));
                List<DGiftObject> giftObjList = new List<DGiftObject>();
                var sfsArray = sfsObject.GetSFSArray("2");
                for (var i = 0; i < sfsArray.Count; i++)
                {
                    giftObjList.Add(new DGiftObject(sfsArray.GetSFSObject(i)));
                }

                
                // The purchase is counted locally instead of fetching the list again, and then the
                // cards are refreshed.
                DEventSales eventSales = eventSalesWrapper.ItemTable[seletedSeq];
                eventSales.PurchasedNum++;
                
                SetItemList(false);
                TouchNoticeUIManager.ShowImageNotice(eventSales.GiftObject, eventSales.GiftObject.TakeGiftDescription(true, true));
            }

            //프로토콜이 실패했을 때
            //실패 시 리스트를 다시 요청
            else if (rCode == ResultCode.VERSION_MISMATCH)
            {
                MessageBoxUIManager.ShowOK(rCode.Message, () =>
                {
                    SendEventListProtocol();
                });
            }
            
            else if (rCode == ResultCode.NOT_ENOUGHT_COUNT)
            {
                TouchNoticeUIManager.ShowDescriptionNotice(LocalUtil.ToText(Data.Enum.E_LocalizeKey.A1110));
            }

            else if (rCode == ResultCode.NOT_IN_PROGRESS)
            {
                MessageBoxUIManager.ShowOK(rCode.Message, () =>
                {
                    UIManagerSingleton<SaleBoothUIManager>.DestroyUI();
                });
            }
            else
            {
                MessageBoxUIManager.ShowOK(rCode.Message);
            }
        }

        private void onSaleItemList(bool isSuccess, SFSObject sfsObject, ResultCode rCode)
        {
            //프로토콜 성공
            if (isSuccess)
            {
                // Only a reply that contains key "1" replaces the wrapper; otherwise the previous
                // wrapper is used.
                if (sfsObject.ContainsKey("1"))
                {
                    eventSalesWrapper = new DEventSalesWrapper(sfsObject);
                }

                // Each successful list reply starts another countdown coroutine, started by name.
                StartCoroutine("RemainTimeLoop");

                SetItemList(true);
            }
            else
            {
                // If the list cannot be loaded, the whole sale booth UI closes after OK.
                MessageBoxUIManager.ShowOK(rCode.Message, () =>
                {
                    UIManagerSingleton<SaleBoothUIManager>.DestroyUI();
                });
            }
        }

        private IEnumerator RemainTimeLoop()
        {
            string outText;
            // The label is updated once a second while TimeStampLeftUtcToString returns true, with
            // the network delay passed in. The loop ends when that call returns false.
            while (Constants.TimeStampLeftUtcToString(eventSalesWrapper.EndTime, NonCreateSingleton<NetworkManager>.Instance.DelayTime, out outText, false, LocalUtil.ToText(Data.Enum.E_LocalizeKey.A633)))
            {
                labelRemainTime.text = outText;
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
