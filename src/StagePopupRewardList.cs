/*
 * Shows up to three reward slots, each with the icon, count and name of one item, for mail gifts
 * or coupon rewards passed when the popup opens. init binds the three slot objects, icons and
 * count labels into parallel lists and localizes the fixed texts. OnPopupOpened turns either input
 * into a list of item lists. SettingUI draws the first item of each, then empties that list so the
 * next opening starts fresh. Confirm closes the popup and answers the callback with "No".
 */
using DG.Tweening;
using RennoTro;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StagePopupRewardList : Stage
{
    #region private Variables
    /// <summary>
    /// One entry per slot; only the first item of each entry is displayed.
    /// </summary>
    private List<List<PlayerData.UserItem>> RewardItemList = new List<List<PlayerData.UserItem>>();
    private List<GameObject> ItemList = new List<GameObject>();
    private List<Image> ItemIcon = new List<Image>();
    private List<Text> ItemCount = new List<Text>();
    #endregion

    #region SERIALIZE_FIELD
    public Text sp_txt_Title { get; set; }
    public GameObject sp_obj_ListItem01 { get; set; }
    public GameObject sp_obj_ListItem02 { get; set; }
    public GameObject sp_obj_ListItem03 { get; set; }
    public Image sp_img_Icon01 { get; set; }
    public Image sp_img_Icon02 { get; set; }
    public Image sp_img_Icon03 { get; set; }
    public Text sp_txt_ItemCount01 { get; set; }
    public Text sp_txt_ItemCount02 { get; set; }
    public Text sp_txt_ItemCount03 { get; set; }
    public Text sp_txt_YouTitle01 { get; set; }
    public Text sp_txt_YouTitle02 { get; set; }
    public Text sp_txt_YouTitle03 { get; set; }
    public Text sp_txt_Confirm { get; set; }
    #endregion

    #region Override Method

    public override void init()
    {
        // The three slot lists are filled in the same order, so index i in each refers to the same
        // slot.
        ItemList.Add(sp_obj_ListItem01);
        ItemList.Add(sp_obj_ListItem02);
        ItemList.Add(sp_obj_ListItem03);

        ItemIcon.Add(sp_img_Icon01);
        ItemIcon.Add(sp_img_Icon02);
        ItemIcon.Add(sp_img_Icon03);

        ItemCount.Add(sp_txt_ItemCount01);
        ItemCount.Add(sp_txt_ItemCount02);
        ItemCount.Add(sp_txt_ItemCount03);

        sp_txt_YouTitle01.text = LocalizationMgr.GetMessage(11008);
        sp_txt_YouTitle02.text = LocalizationMgr.GetMessage(11008);
        sp_txt_YouTitle03.text = LocalizationMgr.GetMessage(11008);
        sp_txt_Title.text = LocalizationMgr.GetMessage(11009);
        sp_txt_Confirm.text = LocalizationMgr.GetMessage(11210);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        if (hash.ContainsKey("Type"))
        {
            // Under "Type", each mail's whole gift list becomes one slot.
            List<PlayerData.UserMail> list = (List<PlayerData.UserMail>)hash["Type"];
            for (int i = 0; i < list.Count; i++)
            {
                RewardItemList.Add(list[i].giftList);
            }
            SettingUI();
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        }
        else if (hash.ContainsKey("Coupon"))
        {
            List<PlayerData.UserItem> TempRewardItemList = (List<PlayerData.UserItem>)hash["Coupon"];
            for (int i = 0; i < TempRewardItemList.Count; i++)
            {
                // Each coupon item is wrapped in its own one-item list, giving one slot per item.
                RewardItemList.Add(new List<PlayerData.UserItem> { TempRewardItemList[i] });
            }
            SettingUI();
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        }
    }

    #endregion

    protected override void setVariable()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Confirm":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
        }
    }

    #region Private Method
    //유저에게 주어진 아이템 정보로 ui 소환 
    void SettingUI()
    {
        // Slots past the number of entries are hidden. There are three slots, so at most three
        // entries can be shown, and each entry must hold at least one item.
        for (int i = RewardItemList.Count; i < ItemList.Count; i++)
        {
            ItemList[i].SetActive(false);
        }
        for (int i = 0; i < RewardItemList.Count; i++)
        {
            ItemList[i].SetActive(true);
            ItemIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(RewardItemList[i][0].ItemId).Icon);
            // The label is the number, a space, then the item name; for example, "3 " followed by
            // the name.
            ItemCount[i].text = RewardItemList[i][0].Number.ToString() + " " + MonoSingleton<ItemTableMgr>.instance.GetItemData(RewardItemList[i][0].ItemId).Name;
            }
        // Clearing here keeps this opening's entries out of the next one, since OnPopupOpened only
        // appends.
        RewardItemList.Clear();
    }
    #endregion
}
