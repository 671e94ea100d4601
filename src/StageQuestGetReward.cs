/*
 * Shows a popup with up to four quest rewards. init fetches a reward effect object and sets the
 * header text. OnPopupOpened turns the effect on, reads a QuestInfo from the hash and fills four
 * fixed slots from its reward list. Tapping the transparent button closes the popup and reports
 * "Yes", and OnDisable hides the effect again. OnPopupOpened uses RewardEffect without a null
 * check, so init must run first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
public class StageQuestGetReward : Stage,IListener
{
    /// <summary>
    /// Quest whose rewards are displayed. It is replaced only when the open hash carries
    /// "QuestInfo"; otherwise the slots keep what an earlier open put there.
    /// </summary>
    QuestInfo iteminfo;
    /// <summary>
    /// Created once in init, switched on at every open and off in OnDisable.
    /// </summary>
    GameObject RewardEffect;
    /// <summary>
    /// Slot properties come in groups of frame, icon and count, numbered 1 to 4; SetRewardUIData
    /// maps reward index 0 to 3 onto these suffixes.
    /// </summary>
    public Image sp_img_IconItemFrame1 { get; set; }
    public Image sp_img_ItemImage1 { get; set; }
    public Text sp_txt_ItemCountDigit1 { get; set; }
    public Image sp_img_IconItemFrame2 { get; set; }
    public Image sp_img_ItemImage2 { get; set; }
    public Text sp_txt_ItemCountDigit2 { get; set; }
    public Image sp_img_IconItemFrame3 { get; set; }
    public Image sp_img_ItemImage3 { get; set; }
    public Text sp_txt_ItemCountDigit3 { get; set; }
    public Image sp_img_IconItemFrame4 { get; set; }
    public Image sp_img_ItemImage4 { get; set; }
    public Text sp_txt_ItemCountDigit4 { get; set; }
    public Text sp_txt_QuestRewardInfo { get; set; }
    public override void init()
    {
        // Effect prefab name comes from the string config key "QuestRewardEffect" and is placed at
        // (1, 16, 0) with unit scale.
        RewardEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler
            (MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("QuestRewardEffect"),
            new Vector3(1, 16, 0), Vector3.one);
        InitText();        
    }
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        RewardEffect.SetActive(true);
        // Without this key no slot is refreshed.
        if (hash.ContainsKey("QuestInfo"))
        {
            iteminfo = hash["QuestInfo"] as QuestInfo;
            SetRewardData();
        }
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Transparent":
                // The popup is closed before the callback runs, so the caller receives "Yes" after
                // this popup is gone.
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("Yes");
                }
                break;
        }
    }
    void SetRewardData()
    {
        // Exactly four slots are driven. With two rewards, slots 0 and 1 are filled and 2 and 3
        // get null and are hidden. Rewards past the fourth are not shown.
        for (int i = 0; i < 4; i++)
        {
            if (iteminfo.ListQuestReward.Count > i)
            {
                SetRewardUIData(i, iteminfo.ListQuestReward[i]);
            }
            else
            {
                SetRewardUIData(i, null);
            }
        }
    }
    void SetRewardUIData(int index, QuestRewardInfo rewardinfo)
    {
        // This local shadows the iteminfo field; it holds an item table row, not the quest.
        ItemInfo iteminfo = null;

        var IconName = string.Empty;
        if(rewardinfo != null)
        {
            // IsGacha equal to 1 takes the icon from the gacha table; any other value uses the
            // item table. If the lookup returns null, IconName stays empty.
            if (rewardinfo.IsGacha == 1)
            {
                var info = MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(rewardinfo.ItemId);
                if (info != null) IconName = info.Icon;
            }
            else
            {
                iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(rewardinfo.ItemId);
                if (iteminfo != null) IconName = iteminfo.Icon;
            }
        }        

        switch (index)
        {
            case 0:
                // The frame is active only for a real reward, so the activeSelf check below also
                // guards rewardinfo against null.
                sp_img_IconItemFrame1.gameObject.SetActive(rewardinfo != null ? true : false);
                if (sp_img_IconItemFrame1.gameObject.activeSelf)
                {
                    // With no icon name the image keeps whatever sprite it had before.
                    if (IconName != string.Empty)
                    {
                        sp_img_ItemImage1.sprite = MonoSingleton<DataMgr>.instance.GetSprite(IconName);
                    }
                    // Count shows the reward's Number as plain digits.
                    sp_txt_ItemCountDigit1.text = rewardinfo.Number.ToString();
                }
                break;
            case 1:
                sp_img_IconItemFrame2.gameObject.SetActive(rewardinfo != null ? true : false);
                if (sp_img_IconItemFrame2.gameObject.activeSelf)
                {
                    if (IconName != string.Empty)
                    {
                        sp_img_ItemImage2.sprite = MonoSingleton<DataMgr>.instance.GetSprite(IconName);
                    }
                    sp_txt_ItemCountDigit2.text = rewardinfo.Number.ToString();
                }
                break;
            case 2:
                sp_img_IconItemFrame3.gameObject.SetActive(rewardinfo != null ? true : false);
                if (sp_img_IconItemFrame3.gameObject.activeSelf)
                {
                    if (IconName != string.Empty)
                    {
                        sp_img_ItemImage3.sprite = MonoSingleton<DataMgr>.instance.GetSprite(IconName);
                    }
                    sp_txt_ItemCountDigit3.text = rewardinfo.Number.ToString();
                }
                break;
            case 3:
                sp_img_IconItemFrame4.gameObject.SetActive(rewardinfo != null ? true : false);
                if (sp_img_IconItemFrame4.gameObject.activeSelf)
                {
                    if (IconName != string.Empty)
                    {
                        sp_img_ItemImage4.sprite = MonoSingleton<DataMgr>.instance.GetSprite(IconName);
                    }
                    sp_txt_ItemCountDigit4.text = rewardinfo.Number.ToString();
                }
                break;
        }
    }
    void InitText()
    {
        // Header text comes from message id 50016 and is set once in init.
        sp_txt_QuestRewardInfo.text = LocalizationMgr.GetMessage(50016);
    }
    private void OnDisable()
    {
        // Null check covers the object being disabled before init created the effect.
        if(RewardEffect != null)
        {
            RewardEffect.SetActive(false);
        }
    }

    bool IListener.HandleEvent(string eventName, object data)
    {
        // Every event is accepted and ignored.
        return true;
    }
}
