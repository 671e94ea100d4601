/*
 * Offers to buy the shortfall of one evolution material, paid either in diamonds or in crystal
 * pieces. OnPopupOpened takes a WhatNeedToEvolveInfo from "Type", and SettingUI works out
 * NeedtoNumber, the amount still missing, then fills in the item card and both prices. The two pay
 * buttons call BuyingNow, which checks the chosen currency against unit price times NeedtoNumber
 * and either sends BuyMaterial or opens a shortage popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
using static CustomNetwork;
using static ZenvoMex.HttpNetwork;
using System;
public class StagePopupBuyMaterials : Stage
{
    private WhatNeedToEvolveInfo WhatneedToMetarial;
    private ItemInfo MaterialData;
    /// <summary>
    /// How many more of the source item are needed. It is computed in SettingUI and reused by
    /// BuyingNow, so it reflects the inventory as it was when the popup opened.
    /// </summary>
    int NeedtoNumber;
    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }
    public Text sp_txt_Name { get; set; }
    public Text sp_txt_CollectrionTitle { get; set; }
    public Text sp_txt_Info { get; set; }
    public Text sp_txt_BuyInfo { get; set; }
    public GameObject sp_obj_Complate { get; set; }
    public Text sp_txt_CreationComplate { get; set; }
    public Text sp_txt_CashCost { get; set; }
    public Text sp_txt_MysticMatCost { get; set; }
    public override void init()
    {
        LocalInit();
    }
    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        if (true == hash.ContainsKey("Type"))
        {
            WhatneedToMetarial = (WhatNeedToEvolveInfo)hash["Type"];
            SettingUI(); //여기서 꾸며줍시다.
            BuildUI.Instance.SetCanvasSortOder(this.gameObject.name);
        }
    }
    protected override void setVariable()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                StageMgr.instance.CloseCurPopup();
                if (null != PopupCallback) PopupCallback("No");
                break;
            case "Button_Dia":
                BuyingNow(true);
                break;
            case "Button_MysticMat":
                BuyingNow(false);
                break;
        }
    }

    void LocalInit()
    {
        sp_txt_CollectrionTitle.text = LocalizationMgr.GetMessage(10377); // 필요한 재료
        sp_txt_CreationComplate.text = LocalizationMgr.GetMessage(10379); // 판매완료
    }

    void SettingUI()
    {
        List<PlayerData.UserItem> UserItemList = PlayerData.instance.GetUserMaterialList();
        // Need minus owned: with ItemValue 5 and 2 in the inventory, NeedtoNumber is 3; if the
        // item is not owned at all, the full ItemValue is needed.
        if (UserItemList.Find(item => item.ItemId == WhatneedToMetarial.SourceItemId) != null)
        {
            NeedtoNumber = WhatneedToMetarial.ItemValue - UserItemList.Find(item => item.ItemId == WhatneedToMetarial.SourceItemId).Number;
        }
        else
        {
            NeedtoNumber = WhatneedToMetarial.ItemValue;
        }
        MaterialData = ItemTableMgr.instance.GetItemData(WhatneedToMetarial.SourceItemId);

        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(MaterialData.Grade, sp_img_Frame, sp_txt_Name);
        // Grade 0 names are set to grey after the colour-set call above, and the frame is then set
        // again with null passed for the text.
        if (0 == MaterialData.Grade)
        {
            sp_txt_Name.color = new Color32(104, 104, 104, 255);
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(MaterialData.Grade, sp_img_Frame, null);
        }
        sp_txt_Name.text = MaterialData.Name;
        sp_img_Icon.sprite = DataMgr.instance.GetSprite(MaterialData.Icon);
        sp_txt_Info.text = LocalizationMgr.GetMessage(10368, MaterialData.Description);
        sp_txt_BuyInfo.text = LocalizationMgr.GetMessage(10367, MaterialData.Name); // 재료 이름 신비의 파편 부족 ,
        sp_txt_CashCost.text = (MaterialData.CashPrices * NeedtoNumber).ToString();
        // The crystal-piece line shows owned / required, blue when there are enough and red
        // otherwise: owning 30 with ExtractsPrices 10 and NeedtoNumber 3 prints 30 / 30 in blue.
        PlayerData.UserItem UserData = UserItemList.Find(item => item.ItemId == (int)ConsumableEnum.ShopCrystalPiece);
        int ItemNumber = null == UserData ? 0 : UserData.Number;
        string ColorText = ItemNumber >= MaterialData.ExtractsPrices * NeedtoNumber ? "<color=blue>" : "<color=red>";
        sp_txt_MysticMatCost.text = ColorText + ItemNumber.ToString() + "</color> / " + (MaterialData.ExtractsPrices * NeedtoNumber).ToString();
        // The text set earlier with message 10368 is cleared here. The final info text is the
        // collect-method text when StageLobby.instance exists, and empty otherwise.
        sp_txt_Info.text = string.Empty;

        if (StageLobby.instance != null)
        {
            //재료 획득 방법
            sp_txt_Info.text = StageLobby.instance.GetCollectMethod_Item_Handler(MaterialData, "<color=#401F0AFF><size=28>▶</size></color>");
        }
    }

    /// <summary>
    /// The affordability check uses the unit price times NeedtoNumber, matching the request for
    /// NeedtoNumber items.
    /// </summary>
    void BuyingNow(bool IsCash)
    {
        int priceId = 0;
        long cost;
        long hasCash;
        List<PlayerData.UserItem> UserItemList = PlayerData.instance.GetUserMaterialList();
        if (IsCash)
        {
            priceId = (int)ConsumableEnum.ShopDiamond;
            // Casting to long before multiplying keeps the product in 64 bits.
            cost = (long)MaterialData.CashPrices * NeedtoNumber;
            hasCash = PlayerData.instance.Cash;
        }
        // 신비의 파편으로 구매
        else
        {
            priceId = (int)ConsumableEnum.ShopCrystalPiece;
            cost = (long)MaterialData.ExtractsPrices * NeedtoNumber;
            // A missing crystal-piece entry in the inventory counts as 0 owned.
            if (UserItemList.Find(item => item.ItemId == priceId) != null)
            {
                hasCash = UserItemList.Find(item => item.ItemId == priceId).Number;
            }
            else
            {
                hasCash = 0;
            }
        }
        // A cost of 0 or less, for instance when NeedtoNumber is not positive, is handled like a
        // shortfall, so no request is sent.
        if (cost > hasCash || cost <= 0)
        {
            if (IsCash)
            {
                // Missing diamonds bring up a two-button popup whose Yes closes all popups and
                // opens the Diamond shop; missing crystal pieces only get a one-button notice.
                StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, ItemTableMgr.instance.GetItemData((int)ConsumableEnum.ShopDiamond).Name)), (string str) =>
                {
                    if (str == "Yes")
                    {
                        StageMgr.instance.CloseAllPopup(true);
                        StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Diamond"), (string str3) =>
                        {
                        });
                    }
                });
            }
            else
            {
                StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50044, ItemTableMgr.instance.GetItemData((int)ConsumableEnum.ShopCrystalPiece).Name)), (string str) =>
                {
                });
            }
        }
        else
        {
            // The popup closes only on a successful reply and stays open otherwise.
            PlayerDataMgr.instance.BuyMaterial(MaterialData.ItemId, NeedtoNumber, priceId, (p2, success2) =>
            {
                if (success2 == true)
                {
                    StageMgr.instance.CloseCurPopup(true, false);
                }
            });
        }
    }
}
