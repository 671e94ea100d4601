/*
 * Shows a purchase popup for the booster passed under "Type", letting the player pick an amount
 * and pay in coins. OnPopupOpened stores the ItemInfo, lays out the panel in UISet and resets the
 * amount to 1, and the amount buttons step itemCount through BuyAmountButton. The buy button
 * disables itself and calls BuyingBooster, which prices the order and asks for confirmation or
 * offers the shop; a successful server reply goes to buyRefresh. Item 300004 takes its own path
 * throughout.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
using static CustomNetwork;
using static ZenvoMex.HttpNetwork;
using System;

public class StagePopupBooster : Stage
{
	/// <summary>
	/// Set from the "Type" entry on each open; UISet, BuyingBooster and RefreshAmountText all read
	/// it.
	/// </summary>
	private ItemInfo BoosterInfo = null;
	private bool IsRefresh = false;
	/// <summary>
	/// Number of boosters to buy, kept within 1..99 by BuyAmountButton and reset to 1 on each open.
	/// </summary>
	private int itemCount = 1;
    public Image sp_img_BoostInfoBG { get; set; }
    public Image sp_img_BoostInfoIcon { get; set; }
    public Text sp_txt_BoostName { get; set; }
    public Text sp_txt_BoostInfo { get; set; }
    public Text sp_txt_BtnCostNotice { get; set; }
    public Text sp_txt_BuyTitle { get; set; }
    public Button sp_btn_BuyBtn { get; set; }
    public Text sp_txt_BoosterAmountTitle { get; set; }
    public Text sp_txt_BoosterAmount { get; set; }
    public Image sp_img_background { get; set; }
    public GameObject sp_obj_amount { get; set; }

	public override void init()
	{
		LocalInit();
        sp_btn_BuyBtn.interactable = true;
    }
	public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		if (true == hash.ContainsKey("Type"))
        {
            BoosterInfo = (ItemInfo)hash["Type"];
            UISet();
			BuildUI.Instance.SetCanvasSortOder (this.gameObject.name);
             IsRefresh = false;
            // Resetting before RefreshAmountText means the amount and price never carry over from
            // a previous opening.
            itemCount = 1;
            RefreshAmountText();
        }
	}
	protected override void setVariable ()
	{
		
	}
	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);
        switch (go.name)
        {
            case "Button_Close":
                // When a toast is on top it is closed first, so the second CloseCurPopup closes
                // this popup itself.
                if (StageMgr.instance.CurPopupName == "StageToast")
                    StageMgr.instance.CloseCurPopup();

                StageMgr.instance.CloseCurPopup();

                if (null != PopupCallback)
                    PopupCallback("No");
                break;
            case "sp_btn_BuyBtn":
                // The button stays disabled until the purchase is declined, fails the coin check,
                // UISet runs again, or the success toast reports "No".
                sp_btn_BuyBtn.interactable = false;
                BuyingBooster();
                break;
            case "Button_Plus":
                BuyAmountButton(1);
                break;
            case "Button_Minus":
                BuyAmountButton(-1);
                break;
            case "Button_Five":
                BuyAmountButton(5);
                break;
            case "Button_Ten":
                BuyAmountButton(10);
                break;
        }
	}

    void UISet()
    {
        RectTransform rt = sp_img_background.GetComponent<RectTransform>();
        // Item 300004 gets the shorter 644x467 panel with the amount picker hidden and the
        // BoosterIconRandom background; every other booster gets the 644x608 panel with the picker
        // shown.
        if(BoosterInfo.ItemId == 300004)
        {
            rt.sizeDelta = new Vector2(644, 467);
            sp_obj_amount.SetActive(false);
            sp_img_BoostInfoBG.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData("BoosterIconRandom"));
        }
        else
        {
            rt.sizeDelta = new Vector2(644, 608);
            sp_obj_amount.SetActive(true);
            sp_img_BoostInfoBG.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData("BoosterIconNomal"));
        }
        rt.localPosition = new Vector3(rt.localPosition.x, 0, rt.localPosition.z);

        sp_img_BoostInfoIcon.sprite = DataMgr.instance.GetSprite(BoosterInfo.Icon);
        sp_txt_BoostName.text = BoosterInfo.Name;
        sp_txt_BoostInfo.text = BoosterInfo.Description;
        sp_btn_BuyBtn.interactable = true;
    }
    void LocalInit()
    {
        sp_txt_BuyTitle.text = LocalizationMgr.GetMessage(10326); //구입하기
        sp_txt_BoosterAmountTitle.text = LocalizationMgr.GetMessage(11729); //부스터 갯수
    }
    void BuyingBooster()
    {
        //1. 코인확인
        float BoosterPrices = 1f;
        // Read as a percentage: with a unit price of 200 and a rate of 50, a repeat purchase costs
        // 200 * (1 - 50/100) = 100.
        float discountRate = ConfigTableMgr.instance.GetConfigData("RandomBoosterDiscountRateWhenBuyAgain");
        
        // The discounted single price applies only to item 300004 once m_RandomBooster is
        // non-zero, and a rate of 0 charges the full unit price and logs an error. Other boosters
        // cost unit price times itemCount, e.g. 150 * 3 = 450.
        if(BoosterInfo.ItemId == 300004 && PlayerData.instance.m_RandomBooster != 0)
        {
            if (discountRate != 0)
            {
                BoosterPrices = ItemTableMgr.instance.GetItemData(BoosterInfo.ItemId).CoinPricesApplyEventFactor * (1.0f - (discountRate / 100.0f));
            }
            else
            {
                CLog.LogError("Booster Random 두번 구매시 50% 할인. 독스 수정바람.");
                BoosterPrices = ItemTableMgr.instance.GetItemData(BoosterInfo.ItemId).CoinPricesApplyEventFactor;
            }
        }
        else
        {
            BoosterPrices = ItemTableMgr.instance.GetItemData(BoosterInfo.ItemId).CoinPricesApplyEventFactor * itemCount;
        }
        
        if (BoosterPrices <= PlayerData.instance.Coin)
        {
            // 랜덤 박스인 경우
            if (BoosterInfo.ItemId == 300004 && PlayerData.instance.m_RandomBooster != 0)
            {
                // A repeat purchase of 300004 needs a Yes in a confirmation popup showing the
                // formatted price and discount rate before the request goes out.
                StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(10905, string.Format("{0:#,##0}", BoosterPrices), discountRate)), (string str) =>
                {
                    if (str == "Yes")
                    {
                        PlayerDataMgr.instance.BuyConsumableItem(BoosterInfo.ItemId, 2, (p, success) =>
                                {
                                    if (success == true)
                                    {
                                        buyRefresh(p);
                                    }
                                }, itemCount);
                    }
                    else
                    {
                        sp_btn_BuyBtn.interactable = true;
                    }
                });
            }
            else
            {
                PlayerDataMgr.instance.BuyConsumableItem(BoosterInfo.ItemId, 1, (p, success) =>
                {
                    if (success == true)
                    {
                        buyRefresh(p);
                    }
                }, itemCount);
            }
        }
        else
        {
            // Yes closes every popup and opens the shop on its Gold tab; the buy button is
            // re-enabled right away whatever the answer.
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, ItemTableMgr.instance.GetItemData((int)ConsumableEnum.ShopGold).Name)), (string str) =>
            {
                if (str == "Yes")
                {
                    StageMgr.instance.CloseAllPopup(true);
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Gold"), (string str3) =>
                    {
                    });
                }
            });
            sp_btn_BuyBtn.interactable = true;
        }
    }
    void buyRefresh(Packet p)
    {
        // If a toast is already showing, the successful reply is ignored and nothing is closed or
        // reopened.
        if (StageMgr.instance.CurPopupName != "StageToast")
        {
            StageMgr.instance.CloseCurPopup(true);
            if (BoosterInfo.ItemId == 300004)
            {
                // For 300004 the reply is read as BuyItemInfo, and its ranodItemId is stored in
                // m_RandomBooster, which moves later purchases onto the discounted path.
                BuyItemInfo info = p as BuyItemInfo;
                PlayerData.instance.m_RandomBooster = info.ranodItemId;
            }
            if (StageAdventureRunLobby.m_BoosterItem_Handler != null)
            {
                StageAdventureRunLobby.m_BoosterItem_Handler((StageAdventureRunLobby.ItemType)BoosterInfo.ItemId);
            }
            StageMgr.instance.OpenPopup("StageToast", UTIL.Hash("TextInfo", LocalizationMgr.GetMessage(10902), "LocalPosition", new Vector3(-2, 0, 0)), (string str) =>
            {
                if (str == "No")
                {
                    sp_btn_BuyBtn.interactable = true;
                }
            });
        }
    }
    void BuyAmountButton(int Count)
    {
        itemCount += Count;
        // Clamp after adding: 1 - 1 = 0 becomes 1, and 97 + 5 = 102 becomes 99.
        if (itemCount <= 1)
        {
            itemCount = 1;
        }
        else if (itemCount >= 99)
        {
            itemCount = 99;
        }

        RefreshAmountText();
    }

    void RefreshAmountText()
    {
        sp_txt_BoosterAmount.text = itemCount.ToString();
        // The cost shown is BoosterInfo's unit price times itemCount with thousands separators,
        // e.g. 1500 * 2 prints 3,000.
        sp_txt_BtnCostNotice.text = string.Format("{0:#,##0}", BoosterInfo.CoinPricesApplyEventFactor * itemCount);
    }
}
