/*
 * Shows one episode tab of the quest screen as locked, selected or unselected. A click on the
 * unselected state is reported through the callback given to SetInfo. The labels, the lock check
 * and the report all use the stored episode type, which starts as EP1.
 */
using RennoTro;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ListItemEpisodeBtn : ListItem
{
    [HideInInspector]
    public GameObject sp_obj_EP1Off { get; set; }
    [HideInInspector]
    public GameObject sp_obj_EP1On { get; set; }
    [HideInInspector]
    public GameObject sp_obj_EP1Lock { get; set; }
    [HideInInspector]
    public GameObject sp_obj_EpisodeAlarm { get; set; }
    [HideInInspector]
    public Text sp_txt_On { get; set; }
    [HideInInspector]
    public Text sp_txt_Off { get; set; }
    [HideInInspector]
    public Text sp_txt_Lock { get; set; }

    StageQuest.EpisodeType EpisodeType = StageQuest.EpisodeType.EP1;
    StageQuest.EpisodeBtnCallBack RefreshCallBack;

    public override void init()
    {
        // EP1 starts as the selected tab.
        BtnController(StageQuest.EpisodeType.EP1);
    }

    public override void OnListItemActivated()
    {
        string str = EpisodeType.ToString();
        sp_txt_Off.text = sp_txt_On.text = sp_txt_Lock.text = str;

        // Only the EP1 tab sends FirstSetting when activated.
        if (EpisodeType == StageQuest.EpisodeType.EP1)
        {
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("FirstSetting");
        }
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            //현재 선택된 에피소드 외의 다른 에피소드 선택
            case "sp_obj_EP1Off":
                // Without a callback, the click is ignored. Otherwise the stage change is logged
                // under "StageQuest_" plus the episode name before the callback and the
                // SelectEpisodeQuest event.
                if (RefreshCallBack != null)
                {
                    GAHelper.StageIsChanged("StageQuest_" + EpisodeType.ToString());
                    RefreshCallBack(EpisodeType);

                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("SelectEpisodeQuest");
                }
                break;
        }
    }

    private bool CheckLock(int EpisodeId)
    {
        // Locked when the enum value exceeds what OpenEpisodeCheck(0) returns; for example, 3
        // against 2 is locked.
        var CE = MonoSingleton<PlayerData>.instance.OpenEpisodeCheck(0);
        if (EpisodeId > CE)
        {
            return true;
        }
        else
            return false;
    }


    public void SetInfo(StageQuest.EpisodeType Type, StageQuest.EpisodeBtnCallBack refreshCallBack)
    {
        EpisodeType = Type;
        RefreshCallBack = refreshCallBack;
    }

    public void BtnController(StageQuest.EpisodeType SelectEpisodeType)
    {
        if (sp_obj_EP1Lock == null)
            return;
        // Exactly one state shows: the lock object when locked, otherwise On when this tab is
        // selected and Off when it is not.
        bool isLock = CheckLock((int)EpisodeType);
        sp_obj_EP1Lock.SetActive(isLock);
        sp_obj_EP1On.SetActive(!isLock && EpisodeType == SelectEpisodeType);
        sp_obj_EP1Off.SetActive(!isLock && !(EpisodeType == SelectEpisodeType));
    }

    public void SetAlarm(StageQuest.EpisodeType Type, bool IsOn)
    {
        // Calls for another episode type leave this tab's alarm unchanged.
        if (Type == EpisodeType && sp_obj_EpisodeAlarm != null)
        {
            sp_obj_EpisodeAlarm.SetActive(IsOn);
        }
    }

    public bool GetAlarmActive()
    {
        return sp_obj_EpisodeAlarm.activeSelf;
    }

    public StageQuest.EpisodeType GetEpisodeType()
    {
        return EpisodeType;
    }
}
