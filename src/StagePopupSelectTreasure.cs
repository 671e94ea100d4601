/*
 * Shows the player's treasures that are eligible for the chosen mode in a pooled list, lets one be
 * picked, and hands the pick to the enhance or evolve screen. OnPopupOpened reads the mode from
 * the "Type" key and rebuilds the list. IsSelectTreasure, reached through the static
 * selecttreasure delegate that init subscribes to, highlights the pick and fills the detail panel.
 * The select button forwards NowSelect to the matching screen's delegate and then clears it. Clear
 * resets the panel and selection at init, on close and on disable, and OnDestroy unregisters the
 * stage and empties the static delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using RennoTro;
using System;
using System.Linq;

public class StagePopupSelectTreasure : RennoTro.Stage
{
    public static StagePopupSelectTreasure instance { get; set; }

    public UnityEngine.UI.Text sp_txt_SelectInfo { get; set; }

    public UnityEngine.GameObject sp_obj_Holder { get; set; }

    public UnityEngine.UI.Image sp_img_Frame { get; set; }

    public UnityEngine.UI.Image sp_img_Icon { get; set; }

    public UnityEngine.UI.Text sp_txt_Name { get; set; }

    public UnityEngine.UI.Text sp_txt_EquippedEffectTitle { get; set; }

    public UnityEngine.UI.Text sp_txt_EquippedEffectInfo { get; set; }

    public UnityEngine.UI.Button sp_btn_SelectBtn { get; set; }

    public UnityEngine.UI.Text sp_txt_selectbtnTitle { get; set; }

    public UnityEngine.GameObject sp_obj_EvolveMark { get; set; }

    ListItemManager<ListItemTreasure> m_InvenList = new ListItemManager<ListItemTreasure>();

    /// <summary>
    /// Mode read from the popup's Type key. A later open without a valid Type leaves it at its last
    /// value, which is Enhance at first.
    /// </summary>
    private TreasureType type;
    // 강화, 진화 중 선택 선택한 탭
    private ListItemTreasure NowSelect;
    // 선택한 보물의 정보

    public static SelectTreasure selecttreasure = null;

    /// <summary>
    /// IsSelectTreasure accepts tabEvolve but does not read it.
    /// </summary>
    public delegate void SelectTreasure(ListItemTreasure treasure, bool tabEvolve = false);

    public enum TreasureType
    {
        Enhance = 0,
        Evolve = 1,
    }

    public override void init()
    {
        instance = this;
        // Subscribes with += to the static delegate. OnDestroy later sets the delegate to null,
        // which drops every subscriber, not just this one.
        selecttreasure += IsSelectTreasure;
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // With no Type key, or with a name outside TreasureType, the list and sort order are left
        // as they were, but the info text is still set from the current type.
        if (hash.ContainsKey("Type"))
        {
            if (ZenvoMex.Utils.IsEnumParseName(typeof(TreasureType), hash["Type"].ToString()))
            {
                type = (TreasureType)Enum.Parse(typeof(TreasureType), hash["Type"].ToString());
                SetTreasure();
                BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
            }
        }
        Debug.Log("sp_img_Frame - " + sp_img_Frame.canvas.name);
        SetTextWhenPopupOpened();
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
                {
                    // Clear runs before closing so the highlighted item is reset. The callback
                    // then gets "No".
                    Clear();
                    StageMgr.instance.CloseCurPopup(true, true);
                    if (PopupCallback != null)
                    {
                        PopupCallback("No");
                    }
                }
                break;
            case "sp_btn_SelectBtn":
                {
                    if (type == TreasureType.Enhance)
                    {
                        if (StageEnhanceTreasure.selecttreasure != null)
                        {
                            StageEnhanceTreasure.selecttreasure(NowSelect);
                        }
                    }
                    else
                    {
                        if (StageEvolveTreasure.selecttreasure != null)
                        {
                            StageEvolveTreasure.selecttreasure(NowSelect, true);
                        }
                    }
                    // Clear must come after the delegate call, since it deselects NowSelect and
                    // sets it to null.
                    Clear();
                    // Unlike the close button, this path does not call PopupCallback.
                    StageMgr.instance.CloseCurPopup(true, true);
                }
                break;
        }
    }

    private void LocalInit()
    {
        sp_txt_selectbtnTitle.text = LocalizationMgr.GetMessage(10248);
        sp_txt_EquippedEffectTitle.text = LocalizationMgr.GetMessage(10336);
        Clear();
    }

    private void SetTextWhenPopupOpened()
    {
        if (type == TreasureType.Enhance)
            sp_txt_SelectInfo.text = LocalizationMgr.GetMessage(10352);
        // 보물 강화하기
        else
            sp_txt_SelectInfo.text = LocalizationMgr.GetMessage(10381);
        // 보물 진화하기
    }

    private void Clear()
    {
        // When the frame image is not assigned, this returns without resetting anything, including
        // NowSelect.
        if (sp_img_Frame == null)
        {
            return;
        }
        sp_img_Frame.gameObject.SetActive(false);
        sp_txt_EquippedEffectInfo.gameObject.SetActive(false);
        sp_txt_EquippedEffectTitle.gameObject.SetActive(false);
        // The select button stays disabled until IsSelectTreasure records a pick.
        sp_btn_SelectBtn.interactable = false;
        if (NowSelect != null)
        {
            NowSelect.IsSelect(false);
            NowSelect = null;
        }
    }

    private void SetTreasure()
    {
        List<PlayerData.UserTreasureItem> userTreasureInfos = PlayerData.instance.GetUserTreasureList();

        if (type == TreasureType.Enhance)
        {
            // Keeps only treasures whose EnhanceLevel is below the MaxTreasureEnhanceStep config.
            // For example, with a maximum of 10, a level-10 treasure is left out.
            userTreasureInfos = userTreasureInfos.FindAll(items => items.EnhanceLevel < ConfigTableMgr.instance.GetConfigData("MaxTreasureEnhanceStep"));
        }
        // 강화이니만큼 강화레벨이 최대인건 제거
        else
        {
            // Evolve mode keeps only treasures whose IsEvolve is 0.
            userTreasureInfos = userTreasureInfos.FindAll(items => items.IsEvolve == 0);
        }

        // Pooled items are reused, and a new one is created only when the pool is shorter than the
        // filtered list. With 5 pooled items and 3 treasures, items 0 to 2 are shown and filled,
        // and the next loop hides items 3 and 4.
        for (int i = 0; i < userTreasureInfos.Count; i++)
        {
            if (m_InvenList.GetList().Count <= i)
            {
                m_InvenList.Add(sp_obj_Holder, "ListItemTreasure");
            }
            m_InvenList.GetList()[i].gameObject.SetActive(true);
            m_InvenList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.SelectPopUp, userTreasureInfos[i], null);
        }

        for (int i = userTreasureInfos.Count; i < m_InvenList.GetList().Count; i++)
        {
            m_InvenList.GetList()[i].gameObject.SetActive(false);
        }

    }

    public void IsSelectTreasure(ListItemTreasure treasure, bool tabEvolve)
    {
        // On the first pick there is nothing to deselect; after that, the previous item is
        // deselected first. Picking the same item again deselects it and then reselects it.
        if (NowSelect == null)
        {
            NowSelect = treasure;
        }
        else
        {
            NowSelect.IsSelect(false);
        }
        treasure.IsSelect(true);
        NowSelect = treasure;
        ItemInfo info = ItemTableMgr.instance.GetItemData(NowSelect.GetTreasureInfo().ItemId);
        Debug.Log("sp_img_Frame - " + sp_img_Frame.canvas.name);

        // The frame and name colours are set from the item's grade.
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_Frame, sp_txt_Name);

        sp_txt_EquippedEffectInfo.text = info.Description;

        sp_img_Frame.gameObject.SetActive(true);
        sp_txt_EquippedEffectInfo.gameObject.SetActive(true);
        sp_txt_EquippedEffectTitle.gameObject.SetActive(true);
        sp_btn_SelectBtn.interactable = true;
        // Passes the selected treasure and whether it has evolved, so the effect text follows its
        // evolved or base form.
        StageSetTreasure.instance.SetEquippedEffect(
            StageLobby.SortStringTextSize.TreasureSelect,
            sp_txt_EquippedEffectInfo,
            NowSelect.GetTreasureInfo().IsEvolve == 1 ? true : false,
            NowSelect.GetTreasureInfo(),
            null,
            35,
            false,
            false
            );

        // An IsEvolve of 0 shows the base icon and name. Any other value shows the evolve mark
        // with the evolved icon and name.
        if (NowSelect.GetTreasureInfo().IsEvolve == 0)
        {
            sp_obj_EvolveMark.SetActive(false);
            sp_img_Icon.sprite = DataMgr.instance.GetSprite(info.Icon);
            sp_txt_Name.text = info.Name;
        }
        else
        {
            sp_obj_EvolveMark.SetActive(true);
            sp_img_Icon.sprite = DataMgr.instance.GetSprite(info.EvloveIcon);
            sp_txt_Name.text = info.EvolveName;
        }
    }

    /// <summary>
    /// Clearing on disable means a reopened popup starts with no pick and a disabled select button.
    /// </summary>
    void OnDisable()
    {
        Clear();
    }

    void OnDestroy()
    {
        if (StageMgr.instance != null)
        {
            // Unregisters by stageName when it differs from the object name, and by the object
            // name otherwise.
            if (this.stageName != gameObject.name)
            {
                CLog.Log("stageName is not equal to gameObject.name");
                StageMgr.instance.UnRegStage(this.stageName);
            }
            else
            {
                StageMgr.instance.UnRegStage(gameObject.name);
            }
        }

        selecttreasure -= IsSelectTreasure;
        // Setting the static delegate to null removes every subscriber, so a later instance's init
        // starts it fresh.
        selecttreasure = null;
    }
}
