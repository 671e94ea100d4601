/*
 * Shows one mail entry in the mail list and lets the player claim it. SyncItemData stores the
 * mail, its list index and whether it is a normal or draw mail, and SetItemMailData renders the
 * title, message and first gift. A button click first checks the social point limits. GetMail or
 * DrawMailUse then asks PlayerDataMgr to receive the mail, ItemRefresh chains the matching
 * inventory reload into _mainReceive, and the list is told to refresh through
 * StageMail._RefreshMail. Update counts down the claim deadline every frame and sends the mail's
 * UID to the same callback when it runs out.
 */
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;
using System.Collections.Generic;

using RennoTro;
using ZenvoMex;

using DG.Tweening;

using static ZenvoMex.HttpNetwork;

using Random = UnityEngine.Random;
using FileStream = System.IO.FileStream;
using StreamWriter = System.IO.StreamWriter;
using StreamReader = System.IO.StreamReader;

public class ListItemMail : ListItem
{
    #region Property

    public Image sp_img_Icon { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_RemainTime { get; set; }
    public Text sp_txt_RewardType { get; set; }
    public Text sp_txt_RewardName { get; set; }
    public Button sp_btn_Collect { get; set; }
    public Text sp_txt_CollectBtnTitle { get; set; }
    public Button sp_btn_Use { get; set; }
    public Text sp_txt_UseBtnTitle { get; set; }

    public GameObject sp_obj_TiKetGacha { get; set; }
    public Image sp_img_TiKetImg { get; set; }
    #endregion

    /// <summary>
    /// Shape of the PlayerDataMgr list reloads that ItemRefresh chains; each is handed the result
    /// callback that GetMail and DrawMailUse use to refresh the mail list.
    /// </summary>
    public delegate void Receive(AbstractPlayerDataStream.OnResult resultFunc);
    /// <summary>
    /// Mail shown by this row; null until SyncItemData runs, and SetItemMailData and Update do
    /// nothing while it is null.
    /// </summary>
    private PlayerData.UserMail itemData = null;
    /// <summary>
    /// Position of this row, passed as the first argument to StageMail._RefreshMail.
    /// </summary>
    public int _index;
    /// <summary>
    /// Chooses the render branch and which of Collect or Use is shown.
    /// </summary>
    private StageMail.MailType MailType;
    /// <summary>
    /// Claim deadline in UTC; DateTime.MinValue means not yet computed, so Update derives it from
    /// ReceiveLimit on its next run.
    /// </summary>
    private DateTime remainTime = DateTime.MinValue;

    /// <summary>
    /// Effect objects fetched in init and handed to GachaEffectStart when a draw mail plays the box
    /// animation.
    /// </summary>
    private GameObject BoxEffect;
    private GameObject WhilteEffect;

    /// <summary>
    /// Multicast chain of list reloads built by ItemRefresh; set to null before each build so a
    /// previous claim's reloads are not run again.
    /// </summary>
    Receive _mainReceive = null;

    /// <summary>
    /// Fetches both effects with fixed positions and scales before LocalInit sets the button
    /// titles; DrawMailUse searches BoxEffect for the box pieces, so it depends on this call.
    /// </summary>
    public override void init()
    {
        BoxEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("UI_Box"
        , new Vector3(0.9f, 14.2f, 77.7f), new Vector3(5, 5, 5));

        WhilteEffect =
            StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_white_out_ingame"
            , new Vector3(0, 12.7f, 0), Vector3.one);

        LocalInit();
    }

    /// <summary>
    /// Re-renders from the stored mail whenever the list activates this row.
    /// </summary>
    public override void OnListItemActivated()
    {
        SetItemMailData();
    }

    public void SyncItemData(int index, PlayerData.UserMail item, StageMail.MailType type)
    {
        itemData = item;
        _index = index;
        MailType = type;
        // Clearing the deadline makes Update compute a new one from the new mail's ReceiveLimit
        // instead of counting down the previous mail's.
        remainTime = DateTime.MinValue;

        SetItemMailData();
    }

    public void SetItemMailData()
    {
        // Rendering is skipped until the UI properties are bound and a mail is set.
        if (sp_txt_Title != null && itemData != null)
        {
            // A positive TextId picks a localized message at 9900 plus the id, so TextId 5 reads
            // message 9905; zero or less falls back to the raw Text.
            if (itemData.TextId > 0)
            {
                sp_txt_RewardType.text = LocalizationMgr.GetMessage(9900 + itemData.TextId);
            }
            else
            {
                sp_txt_RewardType.text = itemData.Text; 
            }
            sp_txt_Title.text = itemData.NickName;

            // Only the first gift is shown, even when the mail carries several.
            if (itemData.giftList.Count > 0)
            {
                sp_txt_RewardName.gameObject.SetActive(true);

                ItemInfo itemInfo = null;
                GachaInfo gachaInfo = null;
                string name = string.Empty;

                switch (MailType)
                {
                    // Draw mails hold a gacha id; a ticket-priced gacha shows its icon in the
                    // ticket frame, any other price type in the plain icon.
                    case StageMail.MailType.Draw:
                        gachaInfo =
                            MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(itemData.giftList[0].ItemId);

                        sp_img_CharIcon.gameObject.SetActive(false);
                        Image imgitem = null;
                        if (gachaInfo.PriceType == ItemTableMgr.ItemInfo_ItemType.TiketGacha)
                        {
                            imgitem = sp_img_TiKetImg;

                        }
                        else
                        {
                            imgitem = sp_img_Icon;
                        }
                        sp_obj_TiKetGacha.SetActive(gachaInfo.PriceType == ItemTableMgr.ItemInfo_ItemType.TiketGacha);
                        sp_img_Icon.gameObject.SetActive(gachaInfo.PriceType != ItemTableMgr.ItemInfo_ItemType.TiketGacha);
                        imgitem.sprite =
                        MonoSingleton<DataMgr>.instance.GetSprite(gachaInfo.Icon);
                        name = gachaInfo.Name;
                        break;

                    // Ids from 150001 up to 200000 use the character icon slot, so 150010 shows in
                    // sp_img_CharIcon and 20 in sp_img_Icon.
                    case StageMail.MailType.Nomal:
                        itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.giftList[0].ItemId);
                        sp_obj_TiKetGacha.SetActive(false);

                        if (itemData.giftList[0].ItemId >= 150001
                         && itemData.giftList[0].ItemId < 200001)
                        {
                            sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
                            sp_img_CharIcon.gameObject.SetActive(true);
                            sp_img_Icon.gameObject.SetActive(false);
                        }
                        else
                        {
                            sp_img_Icon.sprite =
                            MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
                            sp_img_CharIcon.gameObject.SetActive(false);
                            sp_img_Icon.gameObject.SetActive(true);
                        }
                        name = itemInfo.Name;
                        break;
                }

                // Builds for example "name X 3" for a first gift with Number 3; for a MailType
                // other than Draw or Nomal the name stays empty.
                sp_txt_RewardName.text = name + " X " + itemData.giftList[0].Number;

                // At most one action button is visible: Collect for normal mail and Use for draw
                // mail; any other type shows neither.
                sp_btn_Collect.gameObject.SetActive(MailType == StageMail.MailType.Nomal);
                sp_btn_Use.gameObject.SetActive(MailType == StageMail.MailType.Draw);
            }
            else
            {
                // Mail without gifts hides every reward visual and both buttons, leaving only the
                // message and title.
                sp_txt_RewardName.gameObject.SetActive(false);
                sp_img_Icon.gameObject.SetActive(false);
                sp_img_CharIcon.gameObject.SetActive(false);
                sp_obj_TiKetGacha.SetActive(false);
                sp_btn_Collect.gameObject.SetActive(false);
                sp_btn_Use.gameObject.SetActive(false);
            }
        }
    }

    private void LocalInit()
    {
        // Button captions come from fixed message ids and are set once here, not per mail.
        sp_txt_CollectBtnTitle.text = LocalizationMgr.GetMessage(11000);
        sp_txt_UseBtnTitle.text = LocalizationMgr.GetMessage(11001);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        // Dispatches on the clicked object's name, so the button GameObjects must keep these exact
        // names.
        switch (go.name)
        {
            case "sp_btn_Collect":
                // For item 10, two caps are checked: total points over MaxSocialPoint, then
                // today's received points reaching MaxSocialpointDaily. The first test uses > and
                // the second uses >=. With MaxSocialPoint 100, current 90 and a gift of 10, the
                // first passes because 100 is not over 100. With a daily cap of 50, 40 received
                // today and a gift of 10, the second warns because 50 reaches 50.
                if (itemData.giftList[0].ItemId == 10 
                 && MonoSingleton<PlayerData>.instance.m_SocialPoint +
                       itemData.giftList[0].Number > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint"))
                {
                    SocialMaxCheck(LocalizationMgr.GetMessage(50070));
                }
                else if (itemData.giftList[0].ItemId == 10
                 && MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint +
                       itemData.giftList[0].Number >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily"))
                {
                    SocialMaxCheck(LocalizationMgr.GetMessage(50097, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily")));
                }
                else
                {
                    // Other item ids, and gifts that stay within both caps, are claimed without a
                    // prompt.
                    GetMail();
                }
                break;
            case "sp_btn_Use":
                // Use checks only the daily cap, not MaxSocialPoint.
                if(itemData.giftList[0].ItemId == 10
                 && MonoSingleton<PlayerData>.instance.m_TodayReceiveSocialPoint +
                       itemData.giftList[0].Number >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily"))
                {
                    SocialMaxCheck(LocalizationMgr.GetMessage(50097, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialpointDaily")));
                }
                else
                {
                    DrawMailUse();
                }
                break;
        }
    }

    /// <summary>
    /// Shows the warning in a two-button popup; only a "Yes" answer goes on to GetMail, and any
    /// other answer leaves the mail unclaimed.
    /// </summary>
    private void SocialMaxCheck(string text)
    {
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                "Type", "TwoBtn",
                "Text", text), (str) =>
                {
                    if (str == "Yes")
                    {
                        GetMail();
                    }
                });
    }

    private void GetMail()
    {
        // The reward popup is given this one-item list under its Type key.
        List<PlayerData.UserMail> maillist = new List<PlayerData.UserMail>();
        maillist.Add(itemData);
        // Asks PlayerDataMgr to receive the mail by UID; nothing below runs unless the callback
        // reports success.
        MonoSingleton<PlayerDataMgr>.instance.ReceiveMail(
        itemData.UID, (p, success) =>
        {
            if (success)
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupRewardList", UTIL.Hash("Type", maillist),
                (str) =>
                {
                    // When the reward popup closes with "No", a player level above
                    // StageMail.OldPlayerLevel opens the level-up popup.
                    if (str == "No")
                    {
                        if (StageMail.OldPlayerLevel < MonoSingleton<PlayerData>.instance.PlayerLevel)
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StagePlayerLevelUp", null, (str2) =>
                            {
                            });

                        }
                    }
                });

                ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.giftList[0].ItemId);

                // Every gift whose item type is Medal, not only the first, adds its Number to
                // PlayerData.rankingReward; gifts of 5 and 3 medals add 8.
                for (int i = 0; i < itemData.giftList.Count; i++)
                {
                    ItemInfo itemInfo2 = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.giftList[i].ItemId);
                    if (itemInfo2 != null && itemInfo2.ItemType == ItemTableMgr.ItemInfo_ItemType.Medal)
                    {
                        MonoSingleton<PlayerData>.instance.rankingReward += itemData.giftList[i].Number;
                    }
                }

                // Cleared before ItemRefresh so the chain holds only this claim's reload.
                _mainReceive = null;

                if (itemInfo != null)
                {
                    //메인은 딱하나만 들어와서 돈이든 아이템이든 하나..
                    ItemRefresh(itemInfo, itemData.giftList[0].Number);
                }

                // With a reload chained, the list refresh waits for that reload to succeed;
                // otherwise the list refreshes at once. Both paths pass 0 as the second argument.
                if (_mainReceive != null)
                {
                    _mainReceive((p2, success2) =>
                    {
                        if (success2)
                        {
                            if (StageMail._RefreshMail != null)
                            {
                                StageMail._RefreshMail.Invoke(_index, 0, this.gameObject);
                            }
                        }
                    });
                }
                else
                {
                    if (StageMail._RefreshMail != null)
                    {
                        StageMail._RefreshMail.Invoke(_index, 0, this.gameObject);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Adds the PlayerDataMgr reload that matches the item type to _mainReceive. Because += on a
    /// delegate appends, two calls with the same type add the same reload twice, and each added
    /// reload is called in turn with the same callback. Types not listed, such as Medal, add
    /// nothing and leave _mainReceive null when nothing else was added.
    /// </summary>
    private void ItemRefresh(ItemInfo info, int count)
    {
        switch (info.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Treasure:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetTreasureList;
                // Treasure also reports count items of this id toward the CollectCount_Treasures
                // quest condition.
                MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.CollectCount_Treasures, count, info.ItemId, string.Empty, true);

                break;
            case ItemTableMgr.ItemInfo_ItemType.Material:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetMaterialList;
                break;
            case ItemTableMgr.ItemInfo_ItemType.Character:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetCharacterList;
                break;
            // ConsumableItem and ExpPotion share the consumable list reload.
            case ItemTableMgr.ItemInfo_ItemType.ConsumableItem:
            case ItemTableMgr.ItemInfo_ItemType.ExpPotion:
                _mainReceive += MonoSingleton<PlayerDataMgr>.instance.GetConsumableItemList;
                break;
        }
    }

    private void DrawMailUse()
    {

        MonoSingleton<PlayerDataMgr>.instance.ReceiveMail(
        itemData.UID, (p, success) =>
        {
            if (success)
            {
                // The success payload is cast to CustomNetwork.MailList, whose getitemlist carries
                // the received item ids in i, their counts in c and the flag n.
                CustomNetwork.MailList mailList = (CustomNetwork.MailList)p;

                bool bChangeItem = false;
             
                    // ItemIdArray and CountArray are read side by side, so entry i of one pairs
                    // with entry i of the other.
                    int[] ItemIdArray = mailList.getitemlist.i.ConvertToIntList();
                    int[] CountArray = mailList.getitemlist.c.ConvertToIntList();

                    // n equal to 1 sets bChangeItem, which replaces the box animation with a
                    // result popup and a message popup for the first item only.
                    bChangeItem = (mailList.getitemlist.n == 1) ? true : false;

                    // Null lookups are still added so that itemInfoList indexes keep matching
                    // CountArray; they are skipped only for ItemRefresh.
                    List<ItemInfo> itemInfoList = new List<ItemInfo>();
                    _mainReceive = null;

                    for (int i = 0; i < ItemIdArray.Length; i++)
                    {
                        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(ItemIdArray[i]);
                        itemInfoList.Add(info);
                        if (info == null)
                            continue;
                        ItemRefresh(info, CountArray[i]);
                    }

                    // The result display waits for the chained reloads to succeed; when no reload
                    // was chained it runs at once in the else branch.
                    if (_mainReceive != null)
                    {
                        _mainReceive((p2, success2) =>
                        {
                            if (success2)
                            {
                                if(!bChangeItem)
                                {
                                for (int i = 0; i < itemInfoList.Count; i++)
                                {
                                    // Gacha ids up to UseMailGachaEffectMaxNumber play the box
                                    // animation, and higher ids show the result popup instead. The
                                    // id also names the box pieces, so id 3 finds
                                    // UI_box_basic_up3, UI_box_basic_skull3 and so on under
                                    // BoxEffect.
                                    if (itemData.giftList[0].ItemId <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("UseMailGachaEffectMaxNumber"))
                                    {
                                        GameObject box_up = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy003/UI_box_basic_up" + itemData.giftList[0].ItemId).gameObject;
                                        GameObject box_skull = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy004/UI_box_basic_skull" + itemData.giftList[0].ItemId).gameObject;
                                        GameObject box_hand = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy005/UI_box_basic_handle" + itemData.giftList[0].ItemId).gameObject;
                                        GameObject box_skull_R = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy006/UI_box_basic_skull_R" + itemData.giftList[0].ItemId).gameObject;
                                        GameObject box_skull_L = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy007/UI_box_basic_skull_L" + itemData.giftList[0].ItemId).gameObject;
                                        GameObject box_gold = BoxEffect.transform.FindChild("UI_box/Dummy002/Dummy008/UI_box_basic_gold" + itemData.giftList[0].ItemId).gameObject;
                                        GameObject box_down = BoxEffect.transform.FindChild("UI_box/Dummy002/UI_box_basic_down" + itemData.giftList[0].ItemId).gameObject;

                                        // The seven pieces are switched on before
                                        // GachaEffectStart, which receives them together with both
                                        // effects, the item and its count.
                                        List<GameObject> BoxList = new List<GameObject>();
                                        BoxList.Add(box_up);
                                        BoxList.Add(box_skull);
                                        BoxList.Add(box_hand);
                                        BoxList.Add(box_skull_R);
                                        BoxList.Add(box_skull_L);
                                        BoxList.Add(box_gold);
                                        BoxList.Add(box_down);

                                        for (int j = 0; j < BoxList.Count; j++)
                                        {
                                            BoxList[j].SetActive(true);
                                        }

                                        MonoSingleton<PlayerData>.instance.GachaEffectStart(BoxEffect, WhilteEffect, itemInfoList[i],
                                                                                            CountArray[i], StageMail.m_GetBackGround(), BoxList, true);

                                    }
                                    else
                                        MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                                                                      "Type", itemInfoList[i],
                                                                      "Count", CountArray[i],
                                                                      "ResultType", "Gacha",
                                                                      "BuyCallback", null), (str) =>
                                                                      {
                                                                      });
                                }
                                }
                                else
                                {
                                    // For bChangeItem only the first item is shown, both in the
                                    // result popup and in message 12316 with its name and count.
                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                                                                      "Type", itemInfoList[0],
                                                                      "Count", CountArray[0],
                                                                      "ResultType", "Gacha",
                                                                      "BuyCallback", null), (str) =>
                                                                      {
                                                                      });

                                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                                                      "Type", "OneBtn",
                                                                      "Text", LocalizationMgr.GetMessage(12316, itemInfoList[0].Name, CountArray[0])), (str) =>
                                                                      {
                                                                      });
                                }
                                // The row refresh happens only inside the success branch, so a
                                // failed reload leaves the row in place.
                                if (StageMail._RefreshMail != null)
                                {
                                    StageMail._RefreshMail.Invoke(_index, 0, this.gameObject);
                                }
                            }
                        });
                    }
                    else
                    {
                        // Without a chained reload only the first item gets a result popup,
                        // whatever bChangeItem is, and the message popup follows only when it is
                        // set.
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                                                                      "Type", itemInfoList[0],
                                                                      "Count", CountArray[0],
                                                                      "ResultType", "Gacha",
                                                                      "BuyCallback", null), (str) =>
                                                                      {
                                                                      });

                        if(bChangeItem)
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                                                      "Type", "OneBtn",
                                                                      "Text", LocalizationMgr.GetMessage(12316, itemInfoList[0].Name,CountArray[0])), (str) =>
                                                                      {
                                                                      });
                        }

                        if (StageMail._RefreshMail != null)
                        {
                            StageMail._RefreshMail.Invoke(_index, 0, this.gameObject);
                        }
                    }

                }
        });
    }

    /// <summary>
    /// Runs every frame to keep the countdown text current and to call MailRefresh once the
    /// deadline passes.
    /// </summary>
    void Update()
    {
        if(itemData == null)
         return;

        if (remainTime == DateTime.MinValue)
        {
            // The deadline is set from the mail's ReceiveLimit in seconds, so 3600 puts it one
            // hour after the first frame that sees this mail.
            remainTime = DateTime.UtcNow.AddSeconds(itemData.ReceiveLimit);
        }

        // Expiry is checked against the server clock first and then against the local clock.
        // Either one passing the deadline sends the UID through MailRefresh, and resetting to
        // MinValue makes the next frame derive a fresh deadline.
        if (remainTime < MonoSingleton<PlayerData>.instance.m_ServerDateTime)
        {
            MailRefresh(itemData.UID);
            remainTime = DateTime.MinValue;
        }
        else
        {
            TimeSpan rTime = remainTime - DateTime.UtcNow;

            if (rTime.TotalSeconds <= 0)
            {
                MailRefresh(itemData.UID);
                remainTime = DateTime.MinValue;
                return;
            }

            // Hours, Minutes, Seconds and Days are components of the span, not totals, so 1 day
            // and 3 hours gives numH 3.
            int numH = rTime.Hours;
            int numM = rTime.Minutes;
            int numD = rTime.Days;

            int numS = rTime.Seconds;


            // The text shows the two largest units. 1 day 3 h shows message 10608 with 1 and 3,
            // and 2 h 5 min shows 10609 with 2 and 5. 4 min 30 s shows 10611 with 4 and 30, and 45
            // s shows 10610 with 45.
            if (rTime.TotalDays < 1)
            {
                // Since the span is under a day here, rTime.Hours equals the total hours.
                if (rTime.Hours < 1)
                {
                    if (rTime.TotalMinutes < 1)
                    {
                        sp_txt_RemainTime.text =
                        LocalizationMgr.GetMessage(10610, numS);
                    }
                    else
                    {
                        sp_txt_RemainTime.text =
                        LocalizationMgr.GetMessage(10611, numM, numS);
                    }
                }
                else
                {
                    sp_txt_RemainTime.text =
                    LocalizationMgr.GetMessage(10609, numH, numM);
                }
            }
            else
            {
                sp_txt_RemainTime.text =
                LocalizationMgr.GetMessage(10608, numD, numH);
            }
        }
    }

    /// <summary>
    /// Passes the UID as the second argument; nothing happens when no callback is registered.
    /// </summary>
    private void MailRefresh(long UId)
    {
        if (StageMail._RefreshMail != null)
        {
            StageMail._RefreshMail.Invoke(_index, UId, this.gameObject);
        }
    }
}
