/*
 * Shared static helpers for game UI and data code: null-guarded Unity calls, rounding and random
 * chance rolls, currency and battle-point checks, and extension methods for delegates,
 * collections, animations and gift text. GetCoin reads balances from SaveDataManager, and
 * CoinCheck uses it to decide whether to offer a prompt that opens the cash shop. BPCheck calls
 * CoinCheck from its confirm callback, so a BP refill first needs enough diamonds. The check
 * methods return false at once when the player is short, and any buying happens later through the
 * message box callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Script.UI;
using Script.Data.Item;
using Script.Data.Manager;
using Script.Data.Enum;
using Script.UI.CashShop;
using Script.UI.MessageBox;

/// <summary>
/// 유틸리티 메서드 Class
/// </summary>
public static class CustomUtils
{
    /// <summary>
    /// GameObject SetActive를 호출하는 유틸함수
    /// 중복 호출되는 상황을 방지하기 위해 추가됨.
    /// </summary>
    /// <param name="go">GameObject</param>
    /// <param name="isActive">활성화 유무</param>
    public static void SetActive(UnityEngine.GameObject go, bool isActive)
    {
        // Unity's bool conversion of a GameObject is false for both null and destroyed objects, so
        // either case returns quietly.
        if(false == go)
            return;
        if(go.activeSelf == isActive)
            return;
        go.SetActive(isActive);
    }
    /// <summary>
    /// float number를 int형변환 하는 함수
    /// </summary>
    public static int RoundToInt(float input)
    {
        // Adds 0.5 and then truncates the cast, so 2.5 becomes 3 and 2.4 becomes 2.
        return (int)(input + 0.5f);
    }

    /// <summary>
    /// 절대값 함수
    /// </summary>
    public static float Abs(float input)
    {
        return !(input < 0f) ? input : -input;
    }

    /// <summary>
    /// value에서 min - max까지 값에 대한 유틸리티 함수
    /// </summary>
    public static int Clamp(int value, int min, int max)
    {
        return UnityEngine.Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// value에서 min - max까지 값에 대한 유틸리티 함수
    /// </summary>
    public static float Clamp(float value, float min, float max)
    {
        return UnityEngine.Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// 인자로 들어온 수치에 대한 천단위 범위를 체크해주는 함수
    /// 0 - 999
    /// </summary>
    /// <param name="permilliValue">퍼밀리 확률</param>
    /// <returns></returns>
    public static bool IsPermilliRangeCheck(int permilliValue)
    {
        // The integer overload of Random.Range excludes its upper bound and draws 0 to 999, so a
        // value of 250 succeeds one time in four, 0 or less never succeeds, and 1000 or more
        // always does.
        return UnityEngine.Random.Range(0, 1000) < permilliValue;
    }


    /// <summary>
    /// 인자로 들어온 수치에 대한 백분위 범위를 체크해주는 함수
    /// 0 - 99
    /// </summary>
    /// <param name="percentValue">퍼센트 확률</param>
    /// <returns></returns>
    public static bool IsPercentRangeCheck(int percentValue)
    {
        // Draws 0 to 99 with the upper bound excluded, so 30 succeeds about 30 percent of the time
        // and 100 or more always succeeds.
        return UnityEngine.Random.Range(0, 100) < percentValue;
    }

    /// <summary>
    /// 인자로 들어온 E_CoinType에 대한 소유 수를 리턴해주는 함수
    /// </summary>
    /// <param name="coinType">재화 타입</param>
    /// <returns></returns>
    public static int GetCoin(E_CoinType coinType)
    {
        // Coin types without a case, such as Honor, report 0, as does any currency whose save data
        // is not loaded yet.
        int haveCoin = 0;
        switch (coinType)
        {
            // 소유 골드.. 플레이어 데이터 있는지 체크 후 보여줌
            case E_CoinType.Gold: haveCoin = SaveDataManager.IsPlayerData ? SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.Gold : 0; break;
            // 소유 다이아. 저장 데이터 메니져 있는지 체크 후 보여줌
            case E_CoinType.Dia: haveCoin = SaveDataManager.IsManager ? SaveDataManager.Instance.SaveData.Dia : 0; break;
            // 소유 FP. 저장 데이터 메니져 있는지 체크 후 보여줌
            case E_CoinType.FriendPoint: haveCoin = SaveDataManager.IsManager ? SaveDataManager.Instance.SaveData.FriendPoint : 0; break;
            default: break;
        }

        return haveCoin;
    }

    /// <summary>
    /// 재화 체크
    /// </summary>
    /// <param name="needCoin">필요 코인</param>
    /// <param name="coinType">재화 타입</param>
    /// <param name="autoShowBuy">자동으로 골드,다이아 부족시 구매유도 창 띄우기</param>
    /// <returns></returns>
    public static bool CoinCheck(int needCoin, E_CoinType coinType, bool autoShowBuy = true)
    {
        // 소유한 재화
        int haveCoin = GetCoin(coinType);
        // messageWord holds the localized currency name that goes into the shortage prompt, and
        // shopCategory selects which cash shop category that prompt opens.
        string messageWord = null;
        E_ShopType shopCategory = default(E_ShopType);
        // Only Gold and Dia set this flag, so only those currencies offer to open the shop when
        // short; the other types just return false.
        bool showCashShop = false;

        switch (coinType)
        {
            // 골드
            case E_CoinType.Gold:
            {
                messageWord = LocalUtil.ToText(E_LocalizeKey.A316);
                shopCategory = E_ShopType.Gold;
                showCashShop = true;
                break;
            }
            // 다이아
            case E_CoinType.Dia:
            {
                messageWord = LocalUtil.ToText(E_LocalizeKey.A400);
                shopCategory = E_ShopType.Diamond;
                showCashShop = true;
                break;
            }
            // FP
            case E_CoinType.FriendPoint:
            {
                messageWord = LocalUtil.ToText(E_LocalizeKey.A341);
                break;
            }
            // 명예 코인
            case E_CoinType.Honor:
            {
                messageWord = "!!!!!";
                break;
            }
            default: break;
        }

        // 필요한 코인보다 소유한 코인이 적다면
        if (haveCoin < needCoin)
        {
            // 이동 가능하다면
            if (showCashShop)
            {
                // 자동 코인 구매 UI 활성화
                if (autoShowBuy)
                {
                    // The prompt formats A488 with the currency name, and choosing yes opens the
                    // cash shop on the currency's category at its Detail01 tab; no callback is
                    // given for the other answer.
                    MessageBoxUIManager.ShowYesNo(
                            LocalUtil.ToText(E_LocalizeKey.A488, messageWord)
                            , delegate()
                                {
                                    CashShopUIManager.CreateUI(shopCategory, E_DetailShopType.Detail01);
                                }
                            , null
                            );
                }
            }

            // False is returned whether or not the prompt was shown, so callers must cancel the
            // spend; the player has to retry after buying.
            return false;
        }

        // An equal balance passes: holding 100 with needCoin 100 returns true.
        return true;
    }
    /// <summary>
    /// BP 부족시 다이아 구매를 제공하는 함수
    /// </summary>
    /// <param name="needBP">필요 BP수</param>
    /// <returns>현재 BP 보유량에 따른 비교 bool값</returns>
    public static bool BPCheck(int needBP)
    {
        // With no ActionPointManager the balance counts as 0, so any positive need shows the
        // refill prompt.
        int haveBP = ActionPointManager.Instance != null ? ActionPointManager.Instance.CurrentBP : 0;

        string itemString = LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A712);
        // This is the diamond price of one BP refill, read from basis data; it is shown in the
        // prompt and checked again on confirm.
        int needDia = Script.Data.Enum.BasisType.BATTLE_POINT_CHARGING_DIA.GetInt();

        if (haveBP < needBP)
        {
            // On confirm, diamonds are checked through CoinCheck, which may itself prompt to open
            // the shop, and the charge request is sent only when enough diamonds are held and the
            // manager exists.
            MessageBoxUIManager.ShowYesNo(LocalUtil.ToText(E_LocalizeKey.A713, itemString),
            delegate()
            {
                // 다이아 부족시 캐쉬 상품으로 이동 가능 호출
                if (CoinCheck(needDia, E_CoinType.Dia))
                {
                    if (ActionPointManager.Instance != null)
                        ActionPointManager.Instance.SendBattlePointCharging();
                }
            },
            null,
            null,
            null,
            delegate(MessageBoxUIManager instance)
            {
                // This delegate receives the created message box and sets up its cost display with
                // the A414 label and needDia diamonds.
                instance.InitCost(LocalUtil.ToText(Script.Data.Enum.E_LocalizeKey.A414), needDia, E_CoinType.Dia);
            });

            // Returns before the player answers, so false means "not enough BP now"; any refill
            // arrives later through SendBattlePointCharging.
            return false;
        }

        return true;
    }

    /// <summary>
    /// str이 알파벳으로 이루어지지 않았는가
    /// 숫자이면 True 리턴
    /// </summary>
    public static bool IsNumber(string str)
    {
        // Null or empty input is never treated as a number.
        if (string.IsNullOrEmpty(str))
            return false;

        foreach (char c in str)
        {
            // Signs, spaces and decimal points fail Char.IsDigit, so "-3" and "1.5" return false
            // while "007" returns true.
            if (false == Char.IsDigit(c))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary> Action Delegate Execute를 잡아준다. </summary>
    public static void Execute(this System.Action action)
    {
        // Lets callers invoke optional callbacks without writing their own null check; the
        // overloads below follow the same rule for one to four arguments.
        if (action == null)
            return;

        action();
    }

    /// <summary> Action Delegate Execute를 잡아준다. </summary>
    public static void Execute<T>(this System.Action<T> action, T t)
    {
        if (action == null)
            return;

        action(t);
    }

    /// <summary> Action Delegate Execute를 잡아준다. </summary>
    public static void Execute<T1, T2>(this System.Action<T1, T2> action, T1 t1, T2 t2)
    {
        if (action == null)
            return;

        action(t1, t2);
    }

    /// <summary> Action Delegate Execute를 잡아준다. </summary>
    public static void Execute<T1, T2, T3>(this System.Action<T1, T2, T3> action, T1 t1, T2 t2, T3 t3)
    {
        if (action == null)
            return;

        action(t1, t2, t3);
    }

    /// <summary> Action Delegate Execute를 잡아준다. </summary>
    public static void Execute<T1, T2, T3, T4>(this System.Action<T1, T2, T3, T4> action, T1 t1, T2 t2, T3 t3, T4 t4)
    {
        if (action == null)
            return;

        action(t1, t2, t3, t4);
    }

    /// <summary> List <see cref="System.Collections.Generic.IList"/>를 서로 비교한다. </summary>
    public static bool ListEquals<T>(this System.Collections.Generic.IList<T> l1, System.Collections.Generic.IList<T> l2)
    {
        // Both lists must be non-null; elements are compared pairwise by index, so the same items
        // in a different order are unequal.
        if (l1.Count != l2.Count)
        {
            return false;
        }

        for (int i = 0; i < l1.Count; i++)
        {
            // object.Equals treats two null elements as equal and otherwise calls the element's
            // own Equals.
            if (object.Equals(l1[i], l2[i]) == false)
            {
                return false;
            }
        }

        return true;
    }
    /// <summary> Dictionary <see cref="System.Collections.Generic.IDictionary"/>를 서로 비교한다 </summary>
    public static bool DicEquals<K, V>(this System.Collections.Generic.IDictionary<K, V> d1, System.Collections.Generic.IDictionary<K, V> d2)
    {
        // Matching counts plus every d1 key found in d2 with an equal value proves equality,
        // because keys are unique and d2 cannot then hold an extra key.
        if (d1.Count != d2.Count)
        {
            return false;
        }

        foreach (var p in d1)
        {
            if (d2.ContainsKey(p.Key) == false)
            {
                return false;
            }

            if (object.Equals(d2[p.Key], p.Value) == false)
            {
                return false;
            }
        }

        return true;
    }
    /// <summary> 닥셔너리를 합친다 </summary>
    public static void AddRange<K, V>(this System.Collections.Generic.IDictionary<K, V> d1, System.Collections.Generic.IDictionary<K, V> d2)
    {
        // A null source leaves d1 untouched.
        if (d2 == null)
        {
            return;
        }

        if (d1 == null)
        {
            d1 = new System.Collections.Generic.Dictionary<K, V>(d2.Count);
        }

        foreach (var p in d2)
        {
            // Dictionary.Add throws on a key already present, so an overlapping key stops the
            // merge partway, with the earlier entries already added.
            d1.Add(p.Key, p.Value);
        }
    }

    /// <summary> <see cref="UnityEngine.Animation"/> <see cref="UnityEngine.Animation.Play"/>에 <see cref="UnityEngine.AnimationState.normalizedTime"/> <see cref="UnityEngine.AnimationState.speed"/> 값을 넣어준다. 역재생과 정상재생 </summary>
    public static void Play(this UnityEngine.Animation ani, string animation, bool isReverse)
    {
        if (ani == null)
        {
            return;
        }

        bool play = false;
        // Enumerating an Animation yields its AnimationState entries; only the first one whose
        // name matches is prepared.
        foreach (UnityEngine.AnimationState item in ani)
        {
            if (item.name == animation)
            {
                // Reverse playback starts at the end (normalizedTime 1) with speed -1 so it runs
                // backward; forward playback starts at 0 with speed 1.
                item.normalizedTime = !isReverse ? 0 : 1;
                item.speed = !isReverse ? 1 : -1;

                play = true;
                break;
            }
        }

        // When no state matches the name, nothing is played.
        if (play)
        {
            ani.Play(animation);
        }
    }

    /// <summary>
    /// Builds display text for a gift entry, with gift_type choosing the branch; the gift field is
    /// an item id for ITEM and an amount for the currency and point types. isDescription selects a
    /// localized sentence with the value inserted. Otherwise the result is the type's label, led by
    /// the amount when isShowCount is true, so a gold gift of 500 reads "500 " followed by the gold
    /// label.
    /// </summary>
    public static string TakeGiftDescription(this DGiftObject giftObject, bool isDescription, bool isShowCount = true)
    {
        E_GiftType type = Constants.ToEnum<E_GiftType>(giftObject.gift_type);
        switch (type)
        {
            case E_GiftType.ITEM:
                {
                    // Unknown item ids give an empty string instead of throwing.
                    Item item = NonCreateSingleton<ItemDataManager>.Instance.GetItem(giftObject.gift);
                    if (item == null)
                    {
                        return string.Empty;
                    }

                    if (isDescription)
                    {
                        return LocalUtil.ToText(E_LocalizeKey.A282, item.NameWithColor);
                    }
                    else
                    {
                        // A count suffix is added only above one: three of an item read as its
                        // colored name followed by " x3", and a single item shows the name alone.
                        if (isShowCount && giftObject.item_count > 1)
                        {
                            return item.NameWithColor + " x" + giftObject.item_count;
                        }
                        else
                        {
                            return item.NameWithColor;
                        }
                    }
                }
            // Gold, DIA, FP, EXP, AP and BP repeat the same pattern, each with its own
            // localization keys for the sentence and the label.
            case E_GiftType.GOLD:
                {
                    if (isDescription)
                    {
                        return LocalUtil.ToText(E_LocalizeKey.A225, giftObject.gift);
                    }
                    else
                    {
                        if (isShowCount)
                        {
                            return giftObject.gift + " " + LocalUtil.ToText(E_LocalizeKey.A316);
                        }
                        else
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A316);
                        }
                    }
                }
            case E_GiftType.DIA:
                {
                    if (isDescription)
                    {
                        return LocalUtil.ToText(E_LocalizeKey.A692, giftObject.gift);
                    }
                    else
                    {
                        if (isShowCount)
                        {
                            return giftObject.gift + " " + LocalUtil.ToText(E_LocalizeKey.A400);
                        }
                        else
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A400);
                        }
                    }
                }
            case E_GiftType.FP:
                {
                    if (isDescription)
                    {
                        return LocalUtil.ToText(E_LocalizeKey.A693, giftObject.gift);
                    }
                    else
                    {
                        if (isShowCount)
                        {
                            return giftObject.gift + " " + LocalUtil.ToText(E_LocalizeKey.A341);
                        }
                        else
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A341);
                        }
                    }
                }
            case E_GiftType.EXP:
                {
                    if (isDescription)
                    {
                        return LocalUtil.ToText(E_LocalizeKey.A694, giftObject.gift);
                    }
                    else
                    {
                        if (isShowCount)
                        {
                            return giftObject.gift + " " + LocalUtil.ToText(E_LocalizeKey.A317);
                        }
                        else
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A317);
                        }
                    }
                }
            case E_GiftType.AP:
                {
                    if (isDescription)
                    {
                        return LocalUtil.ToText(E_LocalizeKey.A1013, giftObject.gift);
                    }
                    else
                    {
                        if (isShowCount)
                        {
                            return giftObject.gift + " " + LocalUtil.ToText(E_LocalizeKey.A673);
                        }
                        else
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A673);
                        }
                    }
                }
            case E_GiftType.BP:
                {
                    if (isDescription)
                    {
                        return LocalUtil.ToText(E_LocalizeKey.A1014, giftObject.gift);
                    }
                    else
                    {
                        if (isShowCount)
                        {
                            return giftObject.gift + " " + LocalUtil.ToText(E_LocalizeKey.A712);
                        }
                        else
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A712);
                        }
                    }
                }
            // Unlisted gift types show text only when sealed, using the A1085 label alone or
            // inside the A282 sentence; any other gift gives an empty string.
            default:
                {
                    if (giftObject.isSeal)
                    {
                        if (isDescription)
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A282, LocalUtil.ToText(E_LocalizeKey.A1085));
                        }
                        else
                        {
                            return LocalUtil.ToText(E_LocalizeKey.A1085);
                        }
                    }
                    return string.Empty;
                }
        }
    }

	/// <summary> 코드단 함수 gameObject.GetComponent가 null일 경우 gameObject.AddComponent 합니다. </summary>
	public static T GetFindComponent<T>(this UnityEngine.GameObject go) where T : UnityEngine.Component
	{
		// A null GameObject returns null rather than throwing.
		if (go == null)
		{
			return null;
		}

		T component = go.GetComponent<T>();
		// Returns the existing component when present and adds one only when none is found, so
		// repeated calls reuse the same component.
		return (component == null) ? go.AddComponent<T>() : component;
	}
}
