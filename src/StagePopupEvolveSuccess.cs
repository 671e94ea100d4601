/*
 * Displays the result of a successful treasure evolution from a PlayerData.UserTreasureItem passed
 * as "Type". UISetting fills two matching icon, frame and name slots from the item table and the
 * localized name. OnPopupOpened then writes the equipped-effect text into sp_txt_TreasureInfo
 * through StageSetTreasure.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
public class StagePopupEvolveSuccess : Stage
{
    private PlayerData.UserTreasureItem TreasureItemData;

    public Text sp_txt_TheTreasure { get; set; }
    public Text sp_txt_Name { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }
    public Image sp_img_Frame2 { get; set; }
    public Image sp_img_Icon2 { get; set; }
    public Text sp_txt_Name2 { get; set; }
    public Text sp_txt_EquipEffect { get; set; }
    public Text sp_txt_TreasureInfo { get; set; }
    public Text sp_txt_BtnTitle { get; set; }
    public GameObject sp_obj_EvolveMark1 { get; set; }
    public GameObject sp_obj_EvolveMark2 { get; set; }

    public override void init()
    {
        sp_txt_TheTreasure.text = LocalizationMgr.GetMessage(10366); // 보물을 진화시켰습니다.
        sp_txt_EquipEffect.text = LocalizationMgr.GetMessage(10336); //건물 효과
        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(50033);//확인
    }
    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TreasrueEvolveSuccess");
        if (true == hash.ContainsKey("Type"))
        {
            TreasureItemData = (PlayerData.UserTreasureItem)hash["Type"];
            UISetting();
        }

        // Runs even when "Type" is absent, using whatever TreasureItemData already holds.
        StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureEvolve, sp_txt_TreasureInfo, true, TreasureItemData, null, 20, true, false, "<color=#401F0AFF>", null);
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name);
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
                StageMgr.instance.CloseCurPopup(true);
                if (null != PopupCallback) PopupCallback("No");
                break;
        }
    }

    void UISetting()
    {
        ItemInfo MyData = ItemTableMgr.instance.GetItemData(TreasureItemData.ItemId);
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(MyData.Grade, sp_img_Frame, sp_txt_Name);
        // The localized name is looked up with IsEvolve, so evolved and unevolved items can get
        // different names.
        string ItemName = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemName, TreasureItemData.ItemId, TreasureItemData.IsEvolve);
        // IsEvolve 0 hides both evolve marks and shows the base Icon; any other value shows the
        // marks and EvloveIcon.
        if (TreasureItemData.IsEvolve == 0)
        {
            sp_obj_EvolveMark1.SetActive(false);
            sp_obj_EvolveMark2.SetActive(false);
            sp_img_Icon.sprite = DataMgr.instance.GetSprite(MyData.Icon);
            sp_img_Icon2.sprite = DataMgr.instance.GetSprite(MyData.Icon);
        }
        else
        {
            sp_obj_EvolveMark1.SetActive(true);
            sp_obj_EvolveMark2.SetActive(true);
            sp_img_Icon.sprite = DataMgr.instance.GetSprite(MyData.EvloveIcon);
            sp_img_Icon2.sprite = DataMgr.instance.GetSprite(MyData.EvloveIcon);
        }
        // Both slots show the same item, with name, icon and grade colour applied alike to the
        // first and second set.
        sp_txt_Name.text = ItemName;
        sp_txt_Name2.text = ItemName;
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(MyData.Grade, sp_img_Frame2, sp_txt_Name2);
    }
}
