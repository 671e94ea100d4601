/*
 * Shows one medal shop offer and buys it with medals. In the StageShop popup, init swaps the
 * general UI properties for their shop counterparts, so SettingUI and the buy handler write to
 * whichever layout is active. SettingUI fills the shelf, icons, name, price and sold-out state
 * from the player's shop entry and the MedalShopTableMgr row. A buy click checks the medal
 * balance, asks for confirmation and then calls BuyMedalShop.
 */
using System;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using RennoTro;
using ZenvoMex;

using Random = UnityEngine.Random;
using StreamWriter = System.IO.StreamWriter;
using StreamReader = System.IO.StreamReader;

public class ListItemMedalShop : ListItem
{

    #region Property

    public Text sp_txt_ItemName { get; set; }
    public Image sp_img_ItemIcon { get; set; }
    public Text sp_txt_MedalDigit { get; set; }
    public GameObject sp_obj_SoldOut { get; set; }
    public Button sp_btn_ItemBuy { get; set; }
    public Image sp_img_Shelf { get; set; }

    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_Description { get; set; }

    public GameObject sp_obj_DrawItem { get; set; }
    public Image sp_img_ShopShelfImg { get; set; }
    public Image sp_img_ShopIcon { get; set; }
    public Text sp_txt_ShopItemName { get; set; }
    public Text sp_txt_ShopItemDesc { get; set; }
    public Image sp_img_ShopItemPriceIcon { get; set; }
    public Text sp_txt_ShopItemCostDigit { get; set; }
    public GameObject sp_obj_ShopSaleImag { get; set; }

    public Image sp_img_ShopCharIcon { get; set; }

    public GameObject sp_obj_SoldOut_Shop { get; set; }

    #endregion

    /// <summary>
    /// Player's shop entry from SettingUI; its MedalshopId selects the table row when buying.
    /// </summary>
    private PlayerData.UserMedalShop MedalShopInfo = null;
    /// <summary>
    /// Row position, used only to alternate the shelf images.
    /// </summary>
    private int itemindex = 0;

    public override void init()
    {
        // Outside StageShop the general layout keeps its own properties and sp_obj_DrawItem is
        // left unchanged.
        if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop")
        {
            sp_obj_DrawItem.SetActive(true);
            sp_img_Shelf.gameObject.SetActive(false);
            sp_img_ShopShelfImg.gameObject.SetActive(true);
            sp_img_Shelf = sp_img_ShopShelfImg;
            sp_img_ItemIcon = sp_img_ShopIcon;
            sp_txt_ItemName = sp_txt_ShopItemName;
            sp_txt_Description = sp_txt_ShopItemDesc;
            // The price icon comes from item 11, the same item whose name the purchase messages
            // use.
            sp_img_ShopItemPriceIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Icon);
            sp_txt_MedalDigit = sp_txt_ShopItemCostDigit;

            sp_img_CharIcon = sp_img_ShopCharIcon;
            sp_obj_SoldOut = sp_obj_SoldOut_Shop;
        }

    }

    public override void OnListItemActivated()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {

            case "sp_btn_ItemBuy":
            case "sp_obj_DrawItem":
                // An active shop sold-out marker ends the click before any lookup or popup.
                if (sp_obj_SoldOut_Shop.activeSelf == true)
                    return;

                //여기서 메달리스트를 돌아서 실제 해당 메달의 갯수가 영으로 나온다면 StageBasicPopup 을 출력 해준다.
                MedalShopInfo info = MonoSingleton<MedalShopTableMgr>.instance.GetMedalShopInfo(MedalShopInfo.MedalshopId);
                // CheckingDeficientMedal returns true when the balance covers the price, so the
                // confirmation opens only then; a short balance gets its own popup inside the
                // check.
                if (CheckingDeficientMedal(info.PriceApplyEventFactor) == true)
                {
                    // Message 50026 receives the price, item 11's name and the offered item's
                    // name.
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
                    UTIL.Hash(
                        "Type", ("TwoBtn"),
                        "Text", LocalizationMgr.GetMessage(50026, info.PriceApplyEventFactor, /*기본물건 이름*/ MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Name, /*구매할물건 이름*/ MonoSingleton<ItemTableMgr>.instance.GetItemData(info.ItemId).Name)

                    ),
                     (str) =>
                     {
                         if (str == "Yes")
                         {
                             MonoSingleton<PlayerDataMgr>.instance.BuyMedalShop(
                             MedalShopInfo.MedalshopId, (p, success) =>
                             {
                                 // On success the row is marked sold out here, and in StageShop
                                 // the StageShop.m_UserInfoRefresh callback is invoked with false.
                                 if (success == true)
                                 {
                                     sp_obj_SoldOut.SetActive(true);
                                     sp_btn_ItemBuy.interactable = false;

                                     if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop")
                                     {
                                         if (StageShop.m_UserInfoRefresh != null)
                                         {
                                             StageShop.m_UserInfoRefresh.Invoke(false);
                                         }
                                     }
                                 }
                             });
                         }
                     });
                }
                break;
        }
    }

    public void SettingUI(PlayerData.UserMedalShop medalinfo, int index)
    {
        // Data and index are stored before the property check, so the click handler can use
        // MedalShopInfo even when nothing was rendered.
        this.MedalShopInfo = medalinfo;
        itemindex = index;

        if(sp_txt_ItemName == null)
        {
            return;
        }
        MedalShopInfo itemInfo = MonoSingleton<MedalShopTableMgr>.instance.GetMedalShopInfo(medalinfo.MedalshopId);
        if (itemInfo == null)
            return;

        // Odd indexes get ShelfRImage and even ones ShelfLImage, so rows 0, 1 and 2 show L, R and
        // L.
        if (itemindex % 2 != 0)
        {
            sp_img_Shelf.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ShelfRImage"));
        }
        else
        {
            sp_img_Shelf.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ShelfLImage"));
        }

        // ItemAvailable 0 means sold out; any other value makes the button usable again.
        if (medalinfo.ItemAvailable == 0)
        {
            sp_obj_SoldOut.SetActive(true);
            sp_btn_ItemBuy.interactable = false;
        }
        else
        {
            sp_obj_SoldOut.SetActive(false);
            sp_btn_ItemBuy.interactable = true;
        }

        sp_txt_ItemName.text = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemInfo.ItemId).Name;
        ItemInfo buyInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemInfo.ItemId);
        // Uses the same character id range as the mail rows: ids from 150001 to 200000 use the
        // character icon.
        if (itemInfo.ItemId >= 150001
        && itemInfo.ItemId < 200001)
        {
            sp_img_CharIcon.sprite
            = MonoSingleton<DataMgr>.instance.GetSprite(buyInfo.Icon);
            sp_img_ItemIcon.gameObject.SetActive(false);
            sp_img_CharIcon.gameObject.SetActive(true);
        }
        else
        {
            sp_img_ItemIcon.sprite
            = MonoSingleton<DataMgr>.instance.GetSprite(buyInfo.Icon);

            sp_img_ItemIcon.gameObject.SetActive(true);
            sp_img_CharIcon.gameObject.SetActive(false);
        }
        sp_txt_Description.text = itemInfo.Description;
        // The shown price is PriceApplyEventFactor, the same value the buy path checks.
        sp_txt_MedalDigit.text = itemInfo.PriceApplyEventFactor.ToString();
    }

    /// <summary>
    /// Compares PlayerData.rankingReward, which GetMail in the mail rows increases, with the price.
    /// 40 medals against a price of 50 shows message 50044 and returns false, while 50 against 50
    /// returns true.
    /// </summary>
    private bool CheckingDeficientMedal(int price)
    {
        int haveMedal = MonoSingleton<PlayerData>.instance.rankingReward;
        if (haveMedal < price)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup",
            UTIL.Hash(
                "Type", ("OneBtn"),
                "Text", LocalizationMgr.GetMessage(50044, MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Name)
            ),
             (str) =>
             {
             });
            return false;
        }
        return true;
    }
}
