/*
 * Draws one inventory grid cell for a player item, or an empty background when no item is
 * assigned, and tracks whether it is selected. SyncItemData stores the item and the two selection
 * callbacks and can redraw at once, while OnListItemActivated redraws on activation. A click calls
 * the select callback then the activate callback, with a separate frame and a 20-item cap when
 * StageItemInven.IsMultiExtract is on. Holding the pointer past half a second opens a tooltip
 * popup, which is closed and reset on pointer up.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using RennoTro;
using UnityEngine;
using UnityEngine.EventSystems;
using Tangent;
using DataTable = PlayerData.UserItem;
public class ListItemItemInvenCell : ListItem, IPointerDownHandler, IPointerUpHandler
{   
    #region Property
    public GameObject sp_obj_ItemIcon { get; set; }
    public GameObject sp_obj_EmptyBg { get; set; }
    public Image sp_img_Icon { get; set; }
    public Text sp_txt_ItemNumber { get; set; }
    public Image sp_img_SelectFrame { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Image sp_img_MultiSelectFrame { get; set; }
    #endregion

    private DataTable itemData;
    private StageItemInven.SelectItemFunc selectFunc = null;
    private StageItemInven.ActivateSelectItemsFunc activateFunc = null;

    /// <summary>
    /// Set on pointer down and cleared on pointer up or once the tooltip opens, so the hold timer
    /// stops accumulating.
    /// </summary>
    bool pointerDown;
    float elapsedTime_pointerDown = 0;
    /// <summary>
    /// Prevents Update from opening the tooltip again while the elapsed time stays past the
    /// threshold until pointer up.
    /// </summary>
    bool OpenPopup = false;

    
    public override void init()
    {
        // A null list hides whichever selection frame belongs to the current mode.
        SelectItem(null);
    }

    public override void OnListItemActivated()
    {
        SetItemInvenData();
    }

    public void SyncItemData(DataTable item, StageItemInven.SelectItemFunc callback,  StageItemInven.ActivateSelectItemsFunc callback2, bool refresh = false)
    {
        itemData = item;
        selectFunc = callback;
        activateFunc = callback2;

        // Without refresh only the references are stored and drawing waits for
        // OnListItemActivated.
        if (refresh == true)
        {
            this.gameObject.SetActive(true);
            SetItemInvenData();
        }
    }

    public void SetItemInvenData()
    {
        if (itemData == null)
        {
            sp_obj_EmptyBg.SetActive(true);
            sp_obj_ItemIcon.SetActive(false);
        }
        else
        {
            sp_obj_EmptyBg.SetActive(false);
            sp_obj_ItemIcon.SetActive(true);
            ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.ItemId);
            // Items with ids from 150001 up to but not including 200001 show their icon in
            // sp_img_CharIcon with the normal icon disabled; all others use sp_img_Icon.
            if(itemData.ItemId >= 150001 && itemData.ItemId <200001)
            {
                sp_img_CharIcon.gameObject.SetActive(true);
                sp_img_Icon.enabled = false;
                sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
            }
            else
            {
                sp_img_CharIcon.gameObject.SetActive(false);
                sp_img_Icon.enabled = true;
                sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
            }
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemInfo.Grade, sp_img_Frame);            
            sp_txt_ItemNumber.text = itemData.Number.ToString();
        }
        // Every redraw clears both selection frames; SelectItem must be called again to restore
        // them.
        sp_img_MultiSelectFrame.gameObject.SetActive(false);
        sp_img_SelectFrame.gameObject.SetActive(false);
    }

    public void ResetSelectItem()
    {
        if (sp_img_MultiSelectFrame != null)
        {
            sp_img_MultiSelectFrame.gameObject.SetActive(false);
        }
        if (sp_img_SelectFrame != null)
        {
            sp_img_SelectFrame.gameObject.SetActive(false);
        }
    }

    public void SelectItem(List<DataTable> selectlist)
    {
        // Multi-extract mode uses sp_img_MultiSelectFrame, the normal mode sp_img_SelectFrame;
        // only one is touched per call.
        if (StageItemInven.IsMultiExtract == true)
        {
            if (sp_img_MultiSelectFrame == null)
                return;

            if (selectlist == null)
            {
                sp_img_MultiSelectFrame.gameObject.SetActive(false);
            }
            else
            {
                // Matching is by ItemId, so the frame lights whenever any list entry shares this
                // cell's item id.
                var withItemId = selectlist.Find((DataTable item) => { return (item.ItemId) == itemData.ItemId; });
                var check = withItemId == null ? false : true;
                sp_img_MultiSelectFrame.gameObject.SetActive(check);
            }
        }
        else
        {
            if (sp_img_SelectFrame == null)
                return;

            if (selectlist == null)
            {
                sp_img_SelectFrame.gameObject.SetActive(false);
            }
            else
            {
                var withItemId = selectlist.Find((DataTable item) => { return (item.ItemId) == itemData.ItemId; });
                var check = withItemId == null ? false : true;
                sp_img_SelectFrame.gameObject.SetActive(check);
            }
        }

   
    }


    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // Only clicks on the cell's own instantiated root object are handled.
            case "ListItemItemInvenCell(Clone)":
                {
                    if(selectFunc != null)
                    {
                        if(StageItemInven.IsMultiExtract == true)
                        {
                            // In multi-extract mode a click is ignored once 20 or more items are
                            // already in the shared selection list.
                            if(StageItemInven.listSelectItem.Count >= 20)
                            {
                                return;
                            }
                        }
                        selectFunc(itemData);
                        activateFunc();
                    }
                }
                break;
            default:
                break;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        pointerDown = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        ClickenventClear();
    }

    void Update()
    {
        if(pointerDown)
        {
            // Uses smoothed frame time, so the half-second threshold is measured approximately.
            elapsedTime_pointerDown += Time.smoothDeltaTime;
        }
        // Empty cells never open a tooltip; the popup gets the item's table data and the cell's
        // local Y position.
        if (OpenPopup == false && itemData != null && elapsedTime_pointerDown > 0.5f)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageToolTip",
            UTIL.Hash(
                "Iteminfo", MonoSingleton<ItemTableMgr>.instance.GetItemData(itemData.ItemId),
                "PosY", transform.localPosition.y),
                (string str) => { },false);
            OpenPopup = true;
            pointerDown = false;
        }
    }

    void ClickenventClear()
    {
        // Only closes the current popup if this cell opened it.
        if(OpenPopup == true)
        {
            MonoSingleton<StageMgr>.instance.CloseCurPopup();
        }
        pointerDown = false;
        OpenPopup = false;
        elapsedTime_pointerDown = 0;
    }
    public override void OnToggleValueChangedEvent(GameObject go, bool state)
    { 
        CLog.Log(go.name + " / " + state);
    }
}
