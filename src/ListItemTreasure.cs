/*
 * Draws one treasure cell for the inventory grid, the treasure codex or the treasure selection
 * popup, and handles clicks on it. SetInven stores the cell kind and the player's treasure record,
 * then InvenRefresh picks what is shown: an empty slot, the expand button, a full treasure cell
 * through TreasureInfoSet, or a codex cell through TreasureBookInit. Clicks are routed by cell
 * kind. Codex cells open a detail popup, and selection-popup cells hand themselves to a static
 * callback. Inventory cells register with the StageSetTreasure singleton, then toggle
 * multi-extraction, equip into the chosen slot or open details. That singleton holds the shared
 * state: the extraction list, its running yield total and the chosen equip slot index.
 */
using UnityEngine;
using System.Collections.Generic;
using RennoTro;
using UnityEngine.UI;

public class ListItemTreasure : ListItem
{
    public enum InvenTreaureType
    {
        None = 0, //이벤트 받아올때 등록된 보물값이 없을때 None
        Empty,
        Active,
        ExpandBtn,
        SelectPopUp,
        Treasure_Book,
    }
    /// <summary>
    /// Starts as Empty, and InvenClear resets it to Empty, so a fresh or cleared cell shows the
    /// empty slot.
    /// </summary>
    private InvenTreaureType InvenType = InvenTreaureType.Empty;
    /// <summary>
    /// The player's owned record. In codex cells a null value means the treasure is not owned, and
    /// TreasureBookInit then falls back to TreasureItemInfo.
    /// </summary>
    PlayerData.UserTreasureItem TreasureInfo = null;
    ItemInfo TreasureItemInfo = null;
    public GameObject sp_obj_EvolveMark { get; set; }
    public GameObject sp_obj_PassiveMark { get; set; }
    public GameObject sp_obj_EquipMark { get; set; }
    public GameObject sp_obj_InvenExpand { get; set; }
    public GameObject sp_obj_SeletMark { get; set; }
    public GameObject sp_obj_ExtractCheck { get; set; }
    public GameObject sp_obj_NotHave { get; set; }
    public GameObject sp_obj_EmptyInven { get; set; }
    public Image sp_img_InvenSellFrame { get; set; }
    public Image sp_img_TreasureIcon { get; set; }
    public Text sp_txt_TreasureCount { get; set; }
    public Button sp_btn_InvenExpand { get; set; }
	/// <summary>
	/// Only codex cells read this flag. Inventory cells take their evolve state from
	/// TreasureInfo.IsEvolve instead.
	/// </summary>
	bool IsEvolove = false;
    public override void init()
    {
    }

    override public void OnListItemActivated()
    {
        // Clears the selection mark before redrawing, so a reused cell does not keep the mark of
        // the treasure it showed before.
        IsSelect(false);
        InvenRefresh();
    }

    public void SetExpandEnable(bool isOn)
    {
        sp_btn_InvenExpand.interactable = isOn;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "sp_btn_InvenExpand":
                MonoSingleton<StageMgr>.instance.OpenPopup("StageTreasureExtendInven", null, (str) => { });
                break;
            case "sp_obj_ActiveInven":
                // None means no treasure was registered for the cell, so the click does nothing.
                if (InvenType == InvenTreaureType.None)
                    return;
                else if (InvenType == InvenTreaureType.Treasure_Book)
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupTreasureBookDetail", Hash("UserItemInfo", TreasureInfo, "ItemInfo", TreasureItemInfo,"IsEvolve", IsEvolove), (str) => { });
                    return;
                }
                else if (InvenType == InvenTreaureType.SelectPopUp)
                {
                    if (StagePopupSelectTreasure.selecttreasure != null)
                        StagePopupSelectTreasure.selecttreasure(this);
                    return;
                }

                // Every inventory click reports the cell to StageSetTreasure first, even when the
                // branch below only shows a message.
                StageSetTreasure.instance.SelectTreasureSet(this);

                // While the multi-extract panel is visible, a click toggles this cell in the
                // extraction set instead of selecting it.
                if (StageSetTreasure.instance.sp_obj_MultiExtact.activeSelf)//보물추출무한
                {
                    sp_obj_SeletMark.SetActive(false);
                    ExtractTreasure();
                }
                else if (StageSetTreasure.instance.SelectSlotTreasure > -1)//장착
                {
                    if (sp_obj_PassiveMark.activeSelf)
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50081)), (str) => { });
                    else if (sp_obj_EquipMark.activeSelf)
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50022)), (str) => { });
                    else
                        StageSetTreasure.instance.EquipSlot(StageSetTreasure.instance.SelectSlotTreasure);
                }
                else
                {
                        // Stores the record on the singleton so the detail popup and later actions
                        // work on this treasure.
                        StageSetTreasure.instance.SelectTreasureInfo = TreasureInfo;

                        MonoSingleton<StageMgr>.instance.OpenPopup("StageTreasureDetail", Hash("ItemInfo", TreasureInfo), (str) => { });
                    }
                break;
        }
    }

    /// <summary>
    /// Toggles this cell in the extraction set. On removal, the newest remaining entry becomes the
    /// preview and this item's yield is subtracted from the total. If no entries remain, the total
    /// is set straight to 0. Adding is allowed only while the count is below the configured
    /// maximum; for example, with a maximum of 10 and 10 already chosen, a message is shown
    /// instead. The count label is updated in all three cases.
    /// </summary>
    public void ExtractTreasure()
    {
        if (sp_obj_ExtractCheck.activeSelf)
        {
			sp_obj_ExtractCheck.SetActive(false);
			StageSetTreasure.instance.m_ExtractTreasure.Remove(this);
			ListItemTreasure listitemTreasure = null;
			if(StageSetTreasure.instance.m_ExtractTreasure.Count == 0)
			{
				listitemTreasure = null;
				StageSetTreasure.instance.m_MultiExtractItemNumber = 0;
			}
			else
			{
                // The last entry in the list, which is the most recently added remaining one,
                // drives the preview.
                listitemTreasure = StageSetTreasure.instance.m_ExtractTreasure[StageSetTreasure.instance.m_ExtractTreasure.Count-1];
				StageSetTreasure.instance.m_MultiExtractItemNumber -= StageSetTreasure.instance.GetExtractItemNumber(TreasureInfo.ItemId);
			}
			if(listitemTreasure != null)
				StageSetTreasure.instance.MultiTreasureInit(listitemTreasure.TreasureInfo);
			else
				StageSetTreasure.instance.MultiTreasureInit(null);
        }
        else if (StageSetTreasure.instance.m_ExtractTreasure.Count < MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxExtractTreasureMultiSelectNumber"))
        {
            StageSetTreasure.instance.m_ExtractTreasure.Add(this);
            sp_obj_ExtractCheck.SetActive(true);
            StageSetTreasure.instance.m_MultiExtractItemNumber += StageSetTreasure.instance.GetExtractItemNumber(TreasureInfo.ItemId);
            StageSetTreasure.instance.MultiTreasureInit(TreasureInfo);
        }
        else
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50023)), (str) => { });
        }

        StageSetTreasure.instance.sp_txt_MultiSelectedInfo.text = LocalizationMgr.GetMessage(10342, StageSetTreasure.instance.m_ExtractTreasure.Count);//(선택 : {0}개)
    }

    /// <summary>
    /// Codex cells overwrite both references even with null, because null marks an unowned
    /// treasure. Other kinds keep the previous TreasureInfo when item is null, so an Empty or
    /// ExpandBtn call leaves the old record attached.
    /// </summary>
    public void SetInven(InvenTreaureType inventype, PlayerData.UserTreasureItem item, ItemInfo info = null,bool isEvolove = false)
	{
		InvenType = inventype;
        IsEvolove = isEvolove;
        if (inventype == InvenTreaureType.Treasure_Book)
        {
            
            TreasureInfo = item;
            TreasureItemInfo = info;
            
        }
        else
        {
            if (item != null)
                TreasureInfo = item;
        }

        InvenRefresh();
    }

    /// <summary>
    /// When the treasure is not owned, the table data passed in is used and the "not owned" overlay
    /// is shown. When it is owned, the data is looked up again by ItemId and the info argument is
    /// ignored. The final icon depends on IsEvolove, and the frame colour on the item grade.
    /// </summary>
    private void TreasureBookInit()
    {
        ItemInfo item;
        if (TreasureInfo == null)
        {
            item = TreasureItemInfo;
            sp_obj_NotHave.SetActive(true);
            sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
        }
        else
        {
            sp_obj_NotHave.SetActive(false);
            item = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureInfo.ItemId);
        }
        if (!IsEvolove)
        {
            sp_obj_EvolveMark.SetActive(false);
            sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
        }
        else
        {
            sp_obj_EvolveMark.SetActive(true);
            sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.EvloveIcon);
        }
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(item.Grade, sp_img_InvenSellFrame);
    }

    public void InvenRefresh()
    {
        // If the UI references are not bound yet, drawing is skipped. OnListItemActivated calls
        // this method again once the cell is active.
        if (sp_obj_InvenExpand == null)
            return;
        // Both overlays are reset before the switch so a change of kind does not leave the
        // previous one showing. None matches no case and shows neither.
        sp_obj_InvenExpand.SetActive(false);
        sp_obj_EmptyInven.SetActive(false);

        switch (InvenType)
        {
            case InvenTreaureType.Empty:
                sp_obj_EmptyInven.SetActive(true);
                break;
            case InvenTreaureType.Active:
            case InvenTreaureType.SelectPopUp:
                TreasureInfoSet();
                break;
            case InvenTreaureType.ExpandBtn:
                sp_obj_InvenExpand.SetActive(true);
                break;
            case InvenTreaureType.Treasure_Book:
                TreasureBookInit();
                break;
        }
    }

    /// <summary>
    /// 선택된 보물 표시 Ex)Select Mark ON OFF
    /// </summary>
    /// <param name="IsSelect"></param>
    public void IsSelect(bool IsSelect)
    {
        sp_obj_SeletMark.SetActive(IsSelect);
    }

    /// <summary>
    /// Needs a non-null TreasureInfo. All marks are cleared first, so only the states that apply
    /// now end up visible.
    /// </summary>
    private void TreasureInfoSet()
    {
        sp_obj_PassiveMark.SetActive(false);
        sp_obj_EquipMark.SetActive(false);
        sp_obj_EvolveMark.SetActive(false);

        ItemInfo iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureInfo.ItemId);
        List<ItemAbilityInfo> listAbility = iteminfo.ListItemAbility;

        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(iteminfo.Grade, sp_img_InvenSellFrame);

        // The enhance level is shown as a localized prefix followed by the number, and it is
        // hidden at level 0.
        if (TreasureInfo.EnhanceLevel != 0)
        {
            sp_txt_TreasureCount.text = LocalizationMgr.GetMessage(10225) + TreasureInfo.EnhanceLevel;
            sp_txt_TreasureCount.gameObject.SetActive(true);
        }
        else
        {
            sp_txt_TreasureCount.gameObject.SetActive(false);
        }

        // Only the first ability decides the passive mark. A passive treasure never also gets the
        // equip mark, because the checks are an else-if chain.
        if (listAbility.Count>0 && listAbility[0].Ability != null && listAbility[0].Ability.TriggerType == ItemTableMgr.Ability_TriggerType.EffectiveWhileHave)
        {
            sp_obj_PassiveMark.SetActive(true);
        }
        else if (MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((item) => item.UID == TreasureInfo.UID) != null)
        {
            sp_obj_EquipMark.SetActive(true);
        }

        if (TreasureInfo.IsEvolve == 1)
        {
            sp_obj_EvolveMark.SetActive(true);
            sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(iteminfo.EvloveIcon);
        }
        else
        {
            sp_obj_EvolveMark.SetActive(false);
            sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(iteminfo.Icon);
        }

    }

    /// <summary>
    /// 인벤 비우기
    /// </summary>
    public void InvenClear()
    {
        gameObject.SetActive(false);
        TreasureInfo = null;
        InvenType = InvenTreaureType.Empty;
    }

    public PlayerData.UserTreasureItem GetTreasureInfo()
    {
        return TreasureInfo;
    }
}
