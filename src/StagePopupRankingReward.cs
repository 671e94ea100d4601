/*
 * Shows the player's previous ranking reward. Titles are localized once in init, and OnPopupOpened
 * fills up to two reward icons and counts from a PrevRankingReward passed under "rewardinfolist".
 * Both buttons close the popup first. Close then answers the stored callback with an empty string,
 * and the collect button answers with "Yes".
 */
using static CustomNetwork;
using RennoTro;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 랭킹보상 팝업
/// </summary>
public class StagePopupRankingReward : Stage
{
    #region private Variables
    private string mytotalrank;
    private string myfriendsrank;
    public Text sp_txt_Title { get; set; }
    public Image sp_img_RewardIcon1 { get; set; }
    public Text sp_txt_RewardCount1 { get; set; }
    public Image sp_img_RewardIcon2 { get; set; }
    public Text sp_txt_RewardCount2 { get; set; }
    public Text sp_txt_RankingRewardTitle { get; set; }
    public Text sp_txt_CollectRewardTitle { get; set; }
    #endregion

    #region Override Method
    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // Without the "rewardinfolist" key the slots keep their earlier contents and the canvas
        // sort order is not set.
        if (hash.ContainsKey("rewardinfolist"))
        {
            RewardUISet((PrevRankingReward)hash["rewardinfolist"]);
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);            
        }
        PopupCallback = callback;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback(string.Empty);
                }
                break;
            case "Button_CollectReward":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("Yes");
                }
                break;
        }
    }
    #endregion

    #region private Method

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10925);
        sp_txt_RankingRewardTitle.text = LocalizationMgr.GetMessage(10926);
        sp_txt_CollectRewardTitle.text = LocalizationMgr.GetMessage(10914);
    }

    private void RewardUISet(PrevRankingReward info)
    {
        // A null reward leaves the slots from the previous opening untouched.
        if(info != null)
        {
            // Reward 0 fills slot 1 and every later reward overwrites slot 2, so with three
            // rewards slot 2 ends up showing the third.
            for(int i = 0; i < info.reward.Length; i++)
            {
                if(i == 0)
                {
                    sp_img_RewardIcon1.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(info.reward[i].ItemId).Icon);
                    // Counts get thousands separators and no decimals; for example, 12345 becomes
                    // "12,345" and 0 becomes "0".
                    sp_txt_RewardCount1.text = string.Format("{0:#,##0}",info.reward[i].Value);
                    continue;
                }
                sp_img_RewardIcon2.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(info.reward[i].ItemId).Icon);
                sp_txt_RewardCount2.text = string.Format("{0:#,##0}", info.reward[i].Value);
            }
        }
    }
    #endregion
}
