/*
 * Shows one shop entry and carries out its purchase. Set picks the source in priority order: an
 * in-app product first, then a draw, then a plain shop row. It writes name, description, icon and
 * price, records the local time, registers the row as a listener and runs CoolTime, which keeps
 * m_FreeByNow. A buy press either hands an in-app product to the native purchase helper, or checks
 * the balance in the price currency, confirms in a popup and calls Buy. Buy asks PlayerDataMgr to
 * draw or buy, and on success refreshes user info and the cooldown before opening a result popup.
 * Clear empties the entry and hides it.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

// One shop entry: a draw (GachaInfo), an in-app product (InAppPurchaseInfo) or a shop row (ShopInfo).
public class ListItemShop : ListItem, IListener
{
    /// <summary>
    /// Lets the buddy confirmation popup receive Buy as its "BuyCallback".
    /// </summary>
    public delegate void CallBack();

    public Text sp_txt_ItemName { get; set; }
    public Text sp_txt_Description { get; set; }
    public Image sp_img_ItemIcon { get; set; }
    public Image sp_img_PriceIcon { get; set; }
    public Text sp_txt_ItemCostDigit { get; set; }
    public GameObject sp_obj_New { get; set; }
    public GameObject sp_obj_Free { get; set; }
    public Text sp_txt_FreeTime { get; set; }

    private StageShop.TabState m_State;
    private ShopInfo m_ShopInfo;
    private GachaInfo m_GachaInfo;
    private InAppPurchaseInfo m_IAPInfo;
    /// <summary>
    /// True unless a draw with a positive FreeCoolTime is still counting down; Clear and each
    /// CoolTime run start it at true again.
    /// </summary>
    private bool m_FreeByNow = true;
    /// <summary>
    /// CoolTime adds the local time elapsed since this moment to the server time held by
    /// PlayerData, so the countdown advances without new server data.
    /// </summary>
    private System.DateTime m_SetTime;

    public void Set(StageShop.TabState state, ShopInfo shopInfo, int position, GachaInfo gachaInfo, InAppPurchaseTableMgr.InAppPurchase_Type iapType, InAppPurchaseInfo iapInfo)
    {
        m_State = state;
        m_ShopInfo = shopInfo;
        m_GachaInfo = gachaInfo;
        m_IAPInfo = iapInfo;
        m_SetTime = System.DateTime.Now;
        gameObject.SetActive(true);
        // Registration happens on every Set; through it the row receives HandleEvent calls.
        MonoSingleton<ListenerManager>.instance.AddListener(this);

        sp_obj_New.SetActive(shopInfo != null && shopInfo.IsNew);
        // In-app products show their cost as text only, so the currency icon is hidden.
        sp_img_PriceIcon.gameObject.SetActive(iapInfo == null);
        if (iapInfo != null)
        {
            Show(iapInfo.Name, iapInfo.Description, iapInfo.Icon);
            // The store's price string is preferred; PriceUs is the fallback when that string is
            // empty.
            sp_txt_ItemCostDigit.text = string.IsNullOrEmpty(iapInfo.priceString) ? iapInfo.PriceUs.ToString() : iapInfo.priceString;
        }
        else if (gachaInfo != null)
        {
            Show(gachaInfo.Name, gachaInfo.Description, gachaInfo.Icon);
            ShowPrice(gachaInfo.PriceType, gachaInfo.PriceApplyEventFactor);
        }
        else
        {
            // With neither iapInfo nor gachaInfo given, shopInfo is read here and must not be
            // null.
            Show(shopInfo.Name, shopInfo.Description, shopInfo.Icon);
            ShowPrice(shopInfo.PriceType, shopInfo.PriceApplyEventFactor);
        }
        // Runs last so the free badge matches the draw just bound; for entries that are not draws
        // it hides the badge and the timer.
        CoolTime();
    }

    public void Clear()
    {
        m_ShopInfo = null;
        m_GachaInfo = null;
        m_IAPInfo = null;
        m_FreeByNow = true;
        gameObject.SetActive(false);
    }

    public bool GetFreeByNow()
    {
        return m_FreeByNow;
    }

    // Counts down a draw's free cooldown from the server time, advanced by the local time since Set.
    public void CoolTime()
    {
        m_FreeByNow = true;
        if (m_GachaInfo != null && m_GachaInfo.FreeCoolTime > 0)
        {
            System.DateTime used = MonoSingleton<PlayerData>.instance.GetFreeGachaCoolTime(m_GachaInfo.GachaId);
            // Estimated server time: set at local 10:00:00 and called at 10:00:30, this is
            // m_ServerDateTime plus 30 seconds.
            System.DateTime now = MonoSingleton<PlayerData>.instance.m_ServerDateTime + (System.DateTime.Now - m_SetTime);
            // Time left is last use plus the cooldown, minus now: last use 12:00:00, a 3600 s
            // cooldown and now 12:20:00 leave 40 minutes.
            System.TimeSpan left = used.AddSeconds(m_GachaInfo.FreeCoolTime) - now;
            // DateTime.MinValue as the last use means the free draw was never taken, so it is free
            // at once.
            m_FreeByNow = used == System.DateTime.MinValue || left.TotalSeconds <= 0;
            sp_obj_Free.SetActive(m_FreeByNow);
            sp_txt_FreeTime.gameObject.SetActive(!m_FreeByNow);
            if (!m_FreeByNow)
            {
                // 1 h 5 min left passes (1, 5) to 10609; 40 min 12 s passes (40, 12) to 10611; 45
                // s passes 45 to 10610. The cast truncates, so 25.5 h shows as 25.
                sp_txt_FreeTime.text = left.TotalHours >= 1 ? LocalizationMgr.GetMessage(10609, (int)left.TotalHours, left.Minutes)
                    : left.TotalMinutes >= 1 ? LocalizationMgr.GetMessage(10611, left.Minutes, left.Seconds)
                    : LocalizationMgr.GetMessage(10610, left.Seconds);
            }
            return;
        }
        // Entries other than draws with a cooldown never show the free badge or the timer.
        sp_obj_Free.SetActive(false);
        sp_txt_FreeTime.gameObject.SetActive(false);
    }

    // The tutorial's draw button (StageOutGameTutorial) draws the box that is free now.
    bool IListener.HandleEvent(string eventName, object data)
    {
        // Only a draw that is free right now reacts to the tutorial event; every event returns
        // true whether it acted or not.
        if (eventName == "TutorialGachaBtnClick" && m_GachaInfo != null && m_GachaInfo.FreeCoolTime > 0 && m_FreeByNow)
        {
            Buy();
        }
        return true;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        if (go.name != "sp_btn_ItemBuy")
        {
            return;
        }
        if (m_IAPInfo != null)
        {
            // When payment is not possible or the helper is not ready, the press does nothing;
            // otherwise the loading indicator is turned on and the product id is sent as a string.
            if (GameDefine.isAbleToPay && NativeHelperContainer.iapHelper != null && NativeHelperContainer.iapHelper.initialized)
            {
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
                NativeHelperContainer.iapHelper.PurchaseProduct(m_IAPInfo.Id.ToString());
            }
            return;
        }
        // A free draw skips the balance check and the price text.
        bool free = m_GachaInfo != null && m_GachaInfo.FreeCoolTime > 0 && m_FreeByNow;
        // A press on a plain shop row reads m_ShopInfo here, so that row needs m_ShopInfo set.
        ItemTableMgr.ItemInfo_ItemType priceType = m_GachaInfo != null ? m_GachaInfo.PriceType : m_ShopInfo.PriceType;
        int price = m_GachaInfo != null ? m_GachaInfo.PriceApplyEventFactor : m_ShopInfo.PriceApplyEventFactor;
        if (!free && Owned(priceType) < price)
        {
            NotEnough(priceType);
            return;
        }
        // On the buddy tab the text confirmation is replaced by the buddy popup, which gets the
        // shop item and Buy as its callback.
        if (m_State == StageShop.TabState.Buddy)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                "Type", MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ShopInfo.ItemId),
                "ResultType", StageGachaAndUnLockResult.ResultType.BuddyBuyPopup.ToString(),
                "BuyCallback", new CallBack(Buy)), str => { });
            return;
        }
        string itemName = m_GachaInfo != null ? m_GachaInfo.Name : m_ShopInfo.Name;
        // A free draw's confirmation shows only the name; otherwise message 50026 gets the price,
        // the currency name and the item name.
        string text = free ? itemName : LocalizationMgr.GetMessage(50026, price, PriceItem(priceType).Name, itemName);
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", text), str =>
        {
            if (str == "Yes")
            {
                Buy();
            }
        });
    }

    private void Buy()
    {
        if (m_GachaInfo != null)
        {
            int gachaId = m_GachaInfo.GachaId;
            // 0 requests the free draw and 1 the paid one; m_FreeByNow is read again here, when
            // Buy runs, not when the button was pressed.
            int buyType = m_GachaInfo.FreeCoolTime > 0 && m_FreeByNow ? 0 : 1;
            MonoSingleton<PlayerDataMgr>.instance.Gacha(gachaId, buyType, (p, success) =>
            {
                if (!success)
                {
                    return;
                }
                Refresh();
                CustomNetwork.ExtractGetItemInfo got = ((CustomNetwork.ExtractTreasureData)p).getitemlist;
                // The g, i and c fields are joined in that order and turned into ids; only the
                // first id is shown, and an empty result opens no popup.
                int[] ids = ZenvoMex.Utils.ConvertToIntList(got.g + got.i + got.c);
                if (ids.Length > 0)
                {
                    ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(ids[0]);
                    // FindLast picks the last buddy in the player's list that has the drawn item
                    // id.
                    System.Action show = () => MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                        "Type", item,
                        "Count", got.n,
                        "BuddyInfo", MonoSingleton<PlayerData>.instance.GetUserBuddyList().FindLast(buddy => buddy.ItemId == item.ItemId),
                        "ResultType", StageGachaAndUnLockResult.ResultType.Gacha.ToString()), str => { });
                    // A drawn buddy's result shows its abilities, so the buddy list is fetched first.
                    if (item.ItemType == ItemTableMgr.ItemInfo_ItemType.Buddy)
                        MonoSingleton<PlayerDataMgr>.instance.GetBuddyList((p2, success2) => show());
                    else
                        show();
                }
            });
            return;
        }
        // Copied to a local so the callback reports the row bought even if the entry is changed
        // before the server answers.
        ShopInfo shop = m_ShopInfo;
        MonoSingleton<PlayerDataMgr>.instance.BuyShopItem(shop.ShopId, (p, success) =>
        {
            if (!success)
            {
                return;
            }
            Refresh();
            // Reports the purchase as a buy-count quest behaviour, with the row's Number as the
            // amount and its ItemId.
            MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BuyCount_SpecificItem, shop.Number, shop.ItemId);
            // When buddies come back, the buddy list is fetched first, and the popup then shows
            // the first buddy and its a0 ability whether or not that fetch succeeded.
            CustomNetwork.BuyShopBuddyInfo[] buddies = ((CustomNetwork.BuyShopInfo)p).buddy_info;
            if (buddies != null && buddies.Length > 0)
            {
                MonoSingleton<PlayerDataMgr>.instance.GetBuddyList((p2, success2) =>
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                        "Type", MonoSingleton<ItemTableMgr>.instance.GetItemData(buddies[0].i),
                        "BuddyAbility", buddies[0].a0,
                        "ResultType", StageGachaAndUnLockResult.ResultType.Buddy.ToString()), str => { });
                });
            }
        });
    }

    private void Refresh()
    {
        // StageShop's static refresh hook may be null, and it is passed false.
        if (StageShop.m_UserInfoRefresh != null)
        {
            StageShop.m_UserInfoRefresh(false);
        }
        CoolTime();
    }

    private void Show(string itemName, string description, string icon)
    {
        sp_txt_ItemName.text = itemName;
        sp_txt_Description.text = description;
        sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(icon);
    }

    private void ShowPrice(ItemTableMgr.ItemInfo_ItemType priceType, int price)
    {
        sp_img_PriceIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(PriceItem(priceType).Icon);
        // The price is grouped by thousands, e.g. 12000 shows as "12,000".
        sp_txt_ItemCostDigit.text = string.Format("{0:#,##0}", price);
    }

    // The currencies are the items 1 (coin), 2 (diamond), 10 (stamina) and 11 (medal).
    private static ItemInfo PriceItem(ItemTableMgr.ItemInfo_ItemType priceType)
    {
        switch (priceType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Cash:
                return MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopDiamond);
            case ItemTableMgr.ItemInfo_ItemType.Medal:
                return MonoSingleton<ItemTableMgr>.instance.GetItemData(11);
            case ItemTableMgr.ItemInfo_ItemType.StaminaPoint:
                return MonoSingleton<ItemTableMgr>.instance.GetItemData(10);
            // Any price type other than Cash, Medal or StaminaPoint falls back to the gold item.
            default:
                return MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopGold);
        }
    }

    private static long Owned(ItemTableMgr.ItemInfo_ItemType priceType)
    {
        PlayerData player = MonoSingleton<PlayerData>.instance;
        // Medal prices are checked against rankingReward, stamina prices against m_SocialPoint,
        // diamond prices against Cash and any other type against Coin.
        switch (priceType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Cash:
                return player.Cash;
            case ItemTableMgr.ItemInfo_ItemType.Medal:
                return player.rankingReward;
            case ItemTableMgr.ItemInfo_ItemType.StaminaPoint:
                return player.m_SocialPoint;
            default:
                return player.Coin;
        }
    }

    // Short of diamonds or coins, the popup offers the shop tab that sells them.
    private static void NotEnough(ItemTableMgr.ItemInfo_ItemType priceType)
    {
        // Other currencies get a one-button popup with message 50044 and no tab offer.
        bool tab = priceType == ItemTableMgr.ItemInfo_ItemType.Cash || priceType == ItemTableMgr.ItemInfo_ItemType.Coin;
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
            "Type", tab ? "TwoBtn" : "OneBtn",
            "Text", LocalizationMgr.GetMessage(tab ? 50025 : 50044, PriceItem(priceType).Name)), str =>
        {
            // Only a "Yes" on the two-button popup acts, and only while StageShop's hook is set:
            // Cash opens the Diamond tab and Coin the Gold tab.
            if (tab && str == "Yes" && StageShop.m_SetShopUIOn != null)
            {
                StageShop.m_SetShopUIOn(priceType == ItemTableMgr.ItemInfo_ItemType.Cash ? StageShop.TabState.Diamond : StageShop.TabState.Gold);
            }
        });
    }
}
