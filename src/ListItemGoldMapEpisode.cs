/*
 * Shows a gold map episode's name and description, with a lock while any of its open-condition
 * quests is known to the quest table but not yet cleared. Ids unknown to the table never lock it.
 * Clicking an unlocked entry selects the episode and closes the current popup.
 */
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

// The gold map entry placed after its paired episode on the episode map; locked until its open-condition quests are cleared.
public class ListItemGoldMapEpisode : ListItem
{
    public Text sp_txt_EpisodeName { get; set; }
    public Text sp_txt_Description { get; set; }
    public GameObject sp_obj_Lock { get; set; }

    private EpisodeInfo m_ItemInfo;

    public void Set(EpisodeInfo info)
    {
        m_ItemInfo = info;
        gameObject.SetActive(true);
        sp_txt_EpisodeName.text = info.Name;
        sp_txt_Description.text = info.Description1;
        bool open = true;
        for (int i = 0; i < info.OpenCondition.Length; i++)
        {
            // The loop does not stop at the first uncleared quest, but the result is the same.
            if (MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(info.OpenCondition[i]) != null && !MonoSingleton<PlayerData>.instance.IsClearQuest(info.OpenCondition[i]))
            {
                open = false;
            }
        }
        sp_obj_Lock.SetActive(!open);
    }

    public void Clear()
    {
        gameObject.SetActive(false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        if (go.name != "Image_ListItemGoldMapEpisode" || sp_obj_Lock.activeSelf)
        {
            return;
        }
        MonoSingleton<PlayerData>.instance.CurEpisodeID = m_ItemInfo.Id;
        MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
        // The lobby is opened only when the map was not reached from an adventure run and the
        // lobby is not already the current popup.
        if (!StageEpisodeMapAdv.returnStageAdventureRun && MonoSingleton<StageMgr>.instance.CurPopupName != "StageAdventureRunLobby")
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobby", null, str => { }, false);
        }
    }
}
