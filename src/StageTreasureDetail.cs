/*
 * Popup showing the details of one owned treasure, passed under "ItemInfo". OnPopupOpened stores
 * it and calls DetailSet. DetailSet looks up the table data by ItemId, enables or disables the
 * equip button, and switches between the normal and evolved presentation on IsEvolve. It then
 * fills in the effect text and the ways to collect the treasure, and SetTreasureScroll lists the
 * treasures this one can evolve into. The buttons close the popup, equip through StageSetTreasure,
 * or open the sell or extract popup with the same treasure and the current effect text.
 */
using RennoTro;
using System.Collections;
using System.Collections.Generic;
using static ZenvoMex.HttpNetwork;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageTreasureDetail : Stage
{
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_CollectionTitle { get; set; }
    public Text sp_txt_CollectionInfo { get; set; }
    public Text sp_txt_EvolvedFromeTitle { get; set; }
    public GameObject sp_obj_itemholder { get; set; }
    public Text sp_txt_EquipTitle { get; set; }
    public Text sp_txt_SellTitle { get; set; }
    public Text sp_txt_ExtractTitle { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }
    public Text sp_txt_Name { get; set; }
    public Text sp_txt_EquippedEffectTitle { get; set; }
    public Text sp_txt_EquippedEffectInfo { get; set; }
    public GameObject sp_obj_EvolveFrom { get; set; }
    public Button sp_btn_Eqip { get; set; }
    public GameObject sp_obj_EvolveMark { get; set; }
    public Image sp_img_EvolveFrame { get; set; }
    public Image sp_img_EvolveIcon { get; set; }
    public GameObject sp_obj_EvolveMarkMini { get; set; }
    public GameObject sp_obj_ScrollContent { get; set; }

    /// <summary>
    /// Pool of list items created under sp_obj_itemholder and reused on every opening;
    /// SetTreasureScroll only adds to it and hides the surplus.
    /// </summary>
    private ListItemManager<ListItemTreasure> m_itemList = new ListItemManager<ListItemTreasure>();
    private PlayerData.UserTreasureItem m_Iteminfo;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // Without "ItemInfo" nothing is refreshed and the canvas sort order is left unchanged.
        if (hash.ContainsKey("ItemInfo"))
        {
            m_Iteminfo = (PlayerData.UserTreasureItem)hash["ItemInfo"];
            DetailSet();
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        }
    }

    private void SelectTreasure(GameObject select)
    {
        // Sends the "TreasureEquip" event directly through ListenerManager.
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("TreasureEquip");
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            case "sp_btn_Eqip":
                // Hides the three slot-change buttons before equipping, then closes the popup;
                // unlike Button_Close, this path does not call PopupCallback.
                StageSetTreasure.instance.sp_obj_SlotChageBtn1.SetActive(false);
                StageSetTreasure.instance.sp_obj_SlotChageBtn2.SetActive(false);
                StageSetTreasure.instance.sp_obj_SlotChageBtn3.SetActive(false);
                StageSetTreasure.instance.EquipTreasure(true);
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                break;
            case "Button_Sell":
                // Passes the treasure and the formatted effect text so the sell popup can show the
                // same description; the result callback is empty.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageTreasureSell",
                Hash("ItemInfo", m_Iteminfo, "ItemDescription", sp_txt_EquippedEffectInfo.text), (string str) =>
                {
                
                }, false);
                break;
            case "Button_Extract":
                // Same arguments as the sell popup, sent to the extract popup; its callback is
                // empty too.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageTreasureExtract",
                Hash("ItemInfo", m_Iteminfo, "ItemDescription", sp_txt_EquippedEffectInfo.text), (string str) =>
                {

                }, false);
                break;
        }
    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10300);
        sp_txt_CollectionTitle.text = LocalizationMgr.GetMessage(10377);
        sp_txt_EvolvedFromeTitle.text = LocalizationMgr.GetMessage(10378);
        sp_txt_EquipTitle.text = LocalizationMgr.GetMessage(10304);
        sp_txt_EquippedEffectTitle.text = LocalizationMgr.GetMessage(10336);
        sp_txt_ExtractTitle.text = LocalizationMgr.GetMessage(10340);
        sp_txt_SellTitle.text = LocalizationMgr.GetMessage(10306);
    }

    private void DetailSet()
    {
        ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Iteminfo.ItemId);
        List<ItemAbilityInfo> ListItemAbility = itemInfo.ListItemAbility;
        // Resets the scroll content's Y to 0 so each opening starts at the top of the list.
        sp_obj_ScrollContent.transform.localPosition = new Vector2(sp_obj_ScrollContent.transform.localPosition.x, 0f);
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemInfo.Grade, sp_img_Frame, sp_txt_Name);

        //장착 여부 버튼 설정.
        sp_txt_EquippedEffectInfo.text = itemInfo.Description;

        // Equip is disabled when this treasure's UID is already in the equipped list, or when its
        // first ability has TriggerType EffectiveWhileHave. Since && binds tighter than ||, the
        // count, null and trigger tests form one group, and the first two guard the indexing.
        if (MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((PlayerData.UserTreasureItem item) =>
        {
            return item.UID == m_Iteminfo.UID;
        }) != null || ListItemAbility.Count > 0 && ListItemAbility[0].Ability != null && ListItemAbility[0].Ability.TriggerType == ItemTableMgr.Ability_TriggerType.EffectiveWhileHave)
        {
            sp_btn_Eqip.interactable = false;
        }
        else
        {
            sp_btn_Eqip.interactable = true;
        }

        //보물 진화 여부 mark.
        if (m_Iteminfo.IsEvolve == 0)
        {
            // Not evolved: the main icon and name show the base form, and the evolve-from section
            // previews the evolved icon in a frame of the same grade.
            sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
            sp_txt_Name.text = itemInfo.Name;

            sp_obj_EvolveMark.SetActive(false);
            sp_obj_itemholder.gameObject.SetActive(true);
            sp_obj_EvolveFrom.SetActive(true);
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemInfo.Grade, sp_img_EvolveFrame, null);
            sp_img_EvolveIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.EvloveIcon);
        }
        else
        {
            // Evolved: shows the evolved name and icon, and hides the evolve-from section and the
            // list holder.
            sp_obj_EvolveMark.SetActive(true);
            sp_obj_itemholder.gameObject.SetActive(false);
            sp_obj_EvolveFrom.SetActive(false);
            sp_txt_Name.text = itemInfo.EvolveName;
            sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.EvloveIcon);
        }

        // The evolve frame and the mini mark take the opposite of EvolveMark, so they show only
        // for treasures that have not evolved.
        sp_img_EvolveFrame.gameObject.SetActive(!sp_obj_EvolveMark.activeSelf);
        sp_obj_EvolveMarkMini.SetActive(!sp_obj_EvolveMark.activeSelf);

        // Hands over the effect Text to fill, with the evolved flag taken from IsEvolve == 1 and
        // the given colour tag.
        StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureDetail, sp_txt_EquippedEffectInfo,
                m_Iteminfo.IsEvolve == 1, m_Iteminfo, null, 35, false, false, "<color=#401F0AFF>", null);

        //보물 모으는 방법
        sp_txt_CollectionInfo.text = string.Empty;
        // With no lobby instance the collection text stays empty.
        if (StageLobby.instance != null)
        {
            sp_txt_CollectionInfo.text = StageLobby.instance.GetCollectMethod_Item_Handler(itemInfo, "<size=24>▶</size>");
        }

        //해당 보물에서 진화가능한 보물목록 셋팅.
        SetTreasureScroll();
    }

    private void SetTreasureScroll()
    {
        // Gives each evolution target one list item and adds an item only when the pool is too
        // short. For example, 2 targets and 3 pooled items fill the first two and hide the third.
        List<ItemInfo> m_nextTreasureList = MonoSingleton<ItemTableMgr>.instance.GetTreasureEvolvedListFromThis(m_Iteminfo.ItemId);

        for (int i = 0; i < m_nextTreasureList.Count; i++)
        {
            if (m_itemList.GetList().Count <= i)
            {
                m_itemList.Add(sp_obj_itemholder, "ListItemTreasure");
            }

            m_itemList.GetList()[i].gameObject.SetActive(true);
            m_itemList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.None, null, m_nextTreasureList[i], false);
        }

        for (int i = m_nextTreasureList.Count; i < m_itemList.GetList().Count; i++)
        {
            m_itemList.GetList()[i].gameObject.SetActive(false);
        }

    }
}
