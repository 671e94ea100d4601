/*
 * Shows detail for one treasure item: frame, icon, name, how to collect it and its equipped
 * effect, plus a panel for the item it evolves from. OnPopupOpened reads the user item, the
 * fallback table entry and the evolve flag. DetailSet then fills the main view and calls
 * SetTreasureScroll for the lower panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class StagePopupTreasureBookDetail : Stage
{
    private ListItemManager<ListItemTreasure> m_itemList = new ListItemManager<ListItemTreasure>();
    private PlayerData.UserTreasureItem m_UserIteminfo;
    private ItemInfo m_ItemInfo;
    /// <summary>
    /// Set from "IsEvolve"; when true, the evolved name and icon are shown and the evolved-from
    /// panel is hidden.
    /// </summary>
    private bool IsEvolve;

    public Text sp_txt_Title { get; set; }
    public Text sp_txt_CollectionTitle { get; set; }
    public Text sp_txt_CollectionInfo { get; set; }
    public Text sp_txt_EvolvedFromeTitle { get; set; }
    public GameObject sp_obj_itemholder { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }
    public Text sp_txt_Name { get; set; }
    public Text sp_txt_EquippedEffectTitle { get; set; }
    public Text sp_txt_EquippedEffectInfo { get; set; }
    public GameObject sp_obj_EvolveMark { get; set; }
    public Image sp_img_EvolveFrame { get; set; }
    public Image sp_img_EvolveIcon { get; set; }
    public GameObject sp_obj_EvolveMarkMini { get; set; }
    public GameObject sp_obj_EvolveFrom { get; set; }
    public GameObject sp_obj_ScrollContent { get; set; }

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // Each entry is read only when present; a missing key leaves the field holding whatever
        // value it already had.
        if (hash.ContainsKey("UserItemInfo"))
        {
            m_UserIteminfo = (PlayerData.UserTreasureItem)hash["UserItemInfo"];
        }
        if (hash.ContainsKey("ItemInfo"))
        {
            m_ItemInfo = (ItemInfo)hash["ItemInfo"];
        }
        if (hash.ContainsKey("IsEvolve"))
        {
            IsEvolve = (bool)hash["IsEvolve"];
        }
        DetailSet();
        
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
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
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();

                    if (PopupCallback != null)
                        PopupCallback("No");
                }
                break;
        }
    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10300);
        sp_txt_CollectionTitle.text = LocalizationMgr.GetMessage(10377);
        sp_txt_EvolvedFromeTitle.text = LocalizationMgr.GetMessage(10378);
        sp_txt_EquippedEffectTitle.text = LocalizationMgr.GetMessage(10336);
    }

    private void DetailSet()
    {
        // Resets the scroll content's y position to 0 so the detail starts at the top each time it
        // is shown.
        sp_obj_ScrollContent.transform.localPosition = new Vector2(sp_obj_ScrollContent.transform.localPosition.x, 0f);

        // A user-owned item takes priority and its ItemId is looked up in the item table; the
        // passed ItemInfo is used only when no user item is set, so one of the two must be
        // present.
        var info = (m_UserIteminfo != null) ? MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId) : m_ItemInfo;
        var _Ability = info.ListItemAbility;

        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_Frame, sp_txt_Name);

        sp_obj_EvolveMark.SetActive(false);
        sp_txt_Name.text = info.Name;
        sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.Icon);

        // Overwrites the base name and icon set just above with the evolved ones.
        if (IsEvolve)
        {
            sp_obj_EvolveMark.SetActive(true);
            sp_txt_Name.text = info.EvolveName;
            sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.EvloveIcon);
        }

        sp_txt_CollectionInfo.text = string.Empty;
        if (StageLobby.instance != null)
            sp_txt_CollectionInfo.text = StageLobby.instance.GetCollectMethod_Item_Handler(info, "<size=24>▶</size>");

        // Passes the user item, the raw ItemInfo and the evolve flag together, so the effect text
        // can be built from either source.
        StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureDetailBook, sp_txt_EquippedEffectInfo, IsEvolve, m_UserIteminfo, m_ItemInfo, 35, false, false, "<color=#401F0AFF>");

        SetTreasureScroll();
    }

    /// <summary>
    /// Fills the frame and evolve icon for the same item, then shows the whole panel, holder
    /// included, only while the item is not evolved.
    /// </summary>
    private void SetTreasureScroll()
    {
        // 진화 전 보물
        var info = (m_UserIteminfo != null) ? MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId) : m_ItemInfo;
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_EvolveFrame);
        sp_img_EvolveIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.EvloveIcon);

        sp_img_EvolveFrame.gameObject.SetActive(!IsEvolve);
        sp_obj_EvolveMarkMini.SetActive(!IsEvolve);
        sp_obj_EvolveFrom.SetActive(!IsEvolve);
        sp_obj_itemholder.SetActive(!IsEvolve);
    }
}
