/*
 * Drives a popup where the player picks how many of one owned item to extract, and shows the
 * resulting yield. OnPopupOpened takes the item from the passed hashtable, fills the display
 * through SetInfo, and starts the amount at one. The minus, plus, one and max buttons then change
 * m_amountCount, and each change recomputes m_extractAmountCount through ResultExtractItemCount.
 * The extract button sends the chosen item and amount to the player data manager and, on success,
 * shows a confirmation, reloads the item and closes the popup. The stored callback receives "No"
 * whenever the popup closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Tangent;

using static ZenvoMex.HttpNetwork;
using RennoTro;
using System;
using DG.Tweening;

public class StageItemExtract : Stage
{
    /// <summary>
    /// Item shown in the popup. It is set from the opening hashtable and replaced by a fresh lookup
    /// after each successful extraction, which can leave it null.
    /// </summary>
    PlayerData.UserItem selectItem = null;
    /// <summary>
    /// Amount chosen for extraction, kept between 1 and selectItem.Number by the button handlers.
    /// </summary>
    int m_amountCount = 0;
    /// <summary>
    /// Yield for the chosen amount, shown in sp_txt_ExtractDigit and quoted in the success message.
    /// </summary>
    int m_extractAmountCount = 0;

    static Dictionary<string, int> dicSimulCnt = null;

    #region Extract
    public Text sp_txt_NoticeTitle { get; set; }
    public Text sp_txt_AmountTitle { get; set; }
    public Text sp_txt_OneBtnTitle { get; set; }
    public Text sp_txt_MaxBtnTitle { get; set; }
    public Text sp_txt_ExtractTitle { get; set; }

    public Image sp_img_ItemIcon { get; set; }
    public Text sp_txt_ItemName { get; set; }
    public Text sp_txt_AmountDigit { get; set; }
    public Text sp_txt_ExtractDigit { get; set; }
    public Text sp_txt_Notice { get; set; }
    public Text sp_txt_Warning { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_CharIcon { get; set; }

    #endregion

    public override void init()
    {
        LocalInit();
    }

    /// <summary>
    /// The callback is stored first so every close path can reach it. Without an "Item" key the
    /// previously held item is kept.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;

        if (hash.ContainsKey("Item"))
        {
            selectItem = hash["Item"] as PlayerData.UserItem;
        }

        SetInfo();
        SelectExtractItemCount_OneOrAll(false);

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    #region Local
    private void LocalInit()
    {
        sp_txt_NoticeTitle.text = LocalizationMgr.GetMessage(10305);
        sp_txt_AmountTitle.text = LocalizationMgr.GetMessage(11303);
        sp_txt_OneBtnTitle.text = LocalizationMgr.GetMessage(11304);
        sp_txt_MaxBtnTitle.text = LocalizationMgr.GetMessage(10241);
        sp_txt_ExtractTitle.text = LocalizationMgr.GetMessage(10340);
    }
    #endregion

    #region SetInfo
    private void SetInfo()
    {
        // The do/while(false) block lets a missing item leave early through break, with every
        // display field left untouched.
        do
        {
            if (selectItem == null) break;

            ItemInfo iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(selectItem.ItemId);

            // Ids from 150001 up to 200000 show the character icon and hide the item icon; all
            // other ids do the reverse.
            if (iteminfo.ItemId >= 150001 && iteminfo.ItemId < 200001)
            {
                sp_img_CharIcon.gameObject.SetActive(true);
                sp_img_ItemIcon.gameObject.SetActive(false);

                sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(iteminfo.Icon);
            }
            else
            {

                sp_img_CharIcon.gameObject.SetActive(false);
                sp_img_ItemIcon.gameObject.SetActive(true);

                sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(iteminfo.Icon);
            }


            sp_txt_ItemName.text = iteminfo.Name;

            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(iteminfo.Grade, sp_img_Frame, sp_txt_ItemName);

            sp_txt_Notice.text = LocalizationMgr.GetMessage(50011);
            sp_txt_Warning.text = LocalizationMgr.GetMessage(50012);

            // Redraws the yield for the amount held right now; after an extraction this runs while
            // the amount is still zero.
            ResultExtractItemCount(selectItem);
        } while (false);
    }
    #endregion

    #region SelectExtractItem
    /// <summary>
    /// Moves the amount by number and ignores any step that would leave the range 1 to
    /// selectItem.Number. For example, with 4 owned and the amount at 4, plus is dropped while
    /// minus gives 3.
    /// </summary>
    private void SelectExtractItemCount(int number)
    {
        if (m_amountCount + number < 1)
        {
            //아이템 한개는 무조건 추출.
            return;
        }

        if (m_amountCount + number > selectItem.Number)
        {
            return;
        }

        m_amountCount += number;

        sp_txt_AmountDigit.text = m_amountCount.ToString();

        ResultExtractItemCount(selectItem);
    }

    private void SelectExtractItemCount_OneOrAll(bool bAll)
    {
        if (bAll)
            m_amountCount = selectItem.Number;
        else
            m_amountCount = 1;

        sp_txt_AmountDigit.text = m_amountCount.ToString();

        ResultExtractItemCount(selectItem);
    }

    /// <summary>
    /// Multiplies the amount by the number in the first entry of this source item's extract list,
    /// so 3 chosen at 5 each gives 15. With no table entry the previous yield is left as it was and
    /// only redrawn.
    /// </summary>
    private void ResultExtractItemCount(PlayerData.UserItem item)
    {
        ExtractInfo extractInfo = MonoSingleton<ExtractTableMgr>.instance.GetExtractInfo_SourceId(item.ItemId);
        if (extractInfo != null)
        {
            m_extractAmountCount = m_amountCount * extractInfo.ListExtractNumber[0].Number;
            sp_txt_ExtractDigit.text = m_extractAmountCount.ToString();
        }
        else
        {
            sp_txt_ExtractDigit.text = m_extractAmountCount.ToString();
        }
    }
    #endregion

    #region Event
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();

                    if (PopupCallback != null)
                    {
                        PopupCallback("No");
                    }
                }
                break;
            case "Button_Minus":
                {
                    SelectExtractItemCount(-1);
                }
                break;
            case "Button_Plus":
                {
                    SelectExtractItemCount(1);
                }
                break;
            case "Button_One":
                {
                    SelectExtractItemCount_OneOrAll(false);
                }
                break;
            case "Button_Max":
                {
                    SelectExtractItemCount_OneOrAll(true);
                }
                break;
            case "Button_Extract":
                {
                    //추출하기 
                    List<PlayerData.UserItem> extractlist = new List<PlayerData.UserItem>();
                    extractlist.Add(new PlayerData.UserItem(selectItem.ItemId, m_amountCount));

                    MonoSingleton<PlayerDataMgr>.instance.Extract(extractlist, (p, success) =>
                    {
                        if (success)
                        {
                            for (int i = 0; i < extractlist.Count; i++)
                            {
                                // Reports each list entry to behavior tracking with a count of 1,
                                // not the amount extracted.
                                MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem, 1, extractlist[i].ItemId);
                            }

                            // Built from the yield computed before the request, so the later
                            // counter reset does not change it.
                            string msg = LocalizationMgr.GetMessage(50062, m_extractAmountCount);

                            //OneBtn TwoBtn OneBtn_Custom
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", msg),
                                    (str) =>
                                    {
                                        CustomNetwork.ExtractTreasureData res = p as CustomNetwork.ExtractTreasureData;

                                        // Looks the item up again from player data so the display
                                        // shows what remains; a null result means none is left.
                                        selectItem = MonoSingleton<PlayerData>.instance.GetUserMaterialInfo(selectItem.ItemId);

                                        // Counters are cleared before the refresh, so SetInfo
                                        // briefly shows a zero yield until the amount is set back
                                        // to one.
                                        m_amountCount = 0;
                                        m_extractAmountCount = 0;
                                        if(selectItem == null)
                                        {
                                            // With nothing left, the inventory's selection list is
                                            // emptied.
                                            StageItemInven.listSelectItem.Clear();
                                        }
                                        else
                                        {
                                            SetInfo();
                                            SelectExtractItemCount_OneOrAll(false);
                                        }

                                        // Calls CloseCurPopup once the confirmation is answered,
                                        // then reports "No" the same way the close button does.
                                        MonoSingleton<StageMgr>.instance.CloseCurPopup();

                                        if (PopupCallback != null)
                                        {
                                            PopupCallback("No");
                                        }

                                    });
                        }
                    });
                }
                break;
        }
    }
    #endregion
}
