/*
 * Binds one quest row to the player's quest record and its table entry, and turns a press of the
 * reward button into a claim request. SyncItemData stores the record, table entry, refresh
 * callback and quest type that OnBtnClickEvent reads later, so a press on an unbound row or an
 * unknown quest does nothing. A successful claim logs the event, opens the reward popup and calls
 * the stored callback with the stored type so the list can redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

// One quest row of StageQuest: name, description, progress, first reward and the claim button.
public class ListItemQuest : ListItem
{
    public Text sp_txt_QuestName { get; set; }
    public Text sp_txt_QuestInfo { get; set; }
    public Text sp_txt_QuestCount { get; set; }
    public Slider sp_sld_QuestGauge { get; set; }
    public Image sp_img_RewardIcon { get; set; }
    public Text sp_txt_RewardCount { get; set; }
    public Button sp_btn_GetReward { get; set; }
    public GameObject sp_obj_Complete { get; set; }

    private PlayerData.UserQuest m_UserQuest;
    private QuestInfo m_QuestInfo;
    private StageQuest.CallBack m_Refresh;
    private PlayerData.QuestType m_Type;

    // StageQuest fills rows right after creating or reusing them, before Start, so this binds first.
    public void SyncItemData(PlayerData.UserQuest userQuest, StageQuest.CallBack refresh, PlayerData.QuestType type, bool isNewItem)
    {
        PreSetProperty();
        m_UserQuest = userQuest;
        m_Refresh = refresh;
        m_Type = type;
        m_QuestInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(userQuest.QuestId);
        // The row is shown even when the quest id has no table entry, and its texts then keep
        // whatever they held before.
        gameObject.SetActive(true);
        if (m_QuestInfo == null)
        {
            return;
        }

        long target = m_QuestInfo.Postcondition.Value;
        // Progress is clamped to the target for display, so a value of 7 against a target of 5
        // shows "5/5" and a full gauge.
        long value = System.Math.Min(userQuest.Value, target);
        sp_txt_QuestName.text = m_QuestInfo.Name;
        sp_txt_QuestInfo.text = m_QuestInfo.Description;
        sp_txt_QuestCount.text = value + "/" + target;
        // A target of zero or less would divide by zero, so the gauge is drawn full instead.
        sp_sld_QuestGauge.value = target > 0 ? (float)value / target : 1f;

        bool hasReward = m_QuestInfo.ListQuestReward.Count > 0;
        sp_img_RewardIcon.gameObject.SetActive(hasReward);
        if (hasReward)
        {
            // Only the first reward is shown; with no reward the icon is hidden but the count text
            // keeps its old value.
            QuestRewardInfo reward = m_QuestInfo.ListQuestReward[0];
            ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(reward.ItemId);
            if (item != null)
            {
                sp_img_RewardIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
            }
            sp_txt_RewardCount.text = reward.Number.ToString();
        }

        bool taken = userQuest.IsTakeReward != 0;
        sp_obj_Complete.SetActive(taken);
        sp_btn_GetReward.gameObject.SetActive(!taken);
        // The button is enabled from the unclamped value, so exactly reaching the target (5 of 5)
        // enables it.
        sp_btn_GetReward.interactable = userQuest.Value >= target;
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        if (go.name != "sp_btn_GetReward" || m_QuestInfo == null || m_UserQuest.IsTakeReward != 0)
        {
            return;
        }
        // Kept in a local so the callback reports the quest bound at press time even if the row is
        // rebound before the server answers.
        QuestInfo info = m_QuestInfo;
        MonoSingleton<PlayerDataMgr>.instance.CompleteQuest(info.Type.ToString(), info.Id, (p, success) =>
        {
            if (!success)
            {
                return;
            }
            GAHelper.GALogEvent(GAHelper.GAEventCategory.Quest, "GetReward", info.Type.ToString(), info.Id);
            MonoSingleton<StageMgr>.instance.OpenPopup("StageQuestGetReward", UTIL.Hash("QuestInfo", info), str => { });
            if (m_Refresh != null)
            {
                m_Refresh(m_Type);
            }
        });
    }
}
