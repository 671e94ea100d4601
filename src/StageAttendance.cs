/*
 * Fills the attendance popup for the player's current attendance table. init first localizes the
 * fixed labels, then builds one list item per reward step and shows how many rewards the player
 * has received. It then writes that count and the attendance id to PlayerPrefs, so the pair stored
 * there always matches what was last shown. Closing the popup with the Close button, or disabling
 * its object, answers the stored popup callback with "No".
 */
using RennoTro;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageAttendance : Stage
{
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_DayInfo { get; set; }
    public Text sp_txt_Daycount { get; set; }
    public GameObject sp_obj_Holder { get; set; }
    public Text sp_txt_TouchInfo { get; set; }

    const string AttendanceCheckKey = "GetAttendance";
    const string AttendanceIDCheckKey = "GetAttendanceID";

    ListItemManager<ListItemAttendance> m_DayList = new ListItemManager<ListItemAttendance>();

    public override void init()
    {
        LocalInit();
        SettingDayList();
        // 출석 리스트를 본적이 있는지
        if (PlayerPrefs.GetInt(AttendanceCheckKey) != MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount ||
            PlayerPrefs.GetInt(AttendanceIDCheckKey) != MonoSingleton<PlayerData>.instance.m_AttendanceId)
        {
            // PlayerPrefs.GetInt returns 0 for an unset key. On a first visit the pair is written
            // only when the player's values are not both zero. Either way, the stored pair ends up
            // equal to the current values.
            PlayerPrefs.SetInt(AttendanceCheckKey, MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount);
            PlayerPrefs.SetInt(AttendanceIDCheckKey, MonoSingleton<PlayerData>.instance.m_AttendanceId);
        }
    }
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        // Kept so that both the Close button and OnDisable can answer the caller that opened this
        // popup.
        PopupCallback = callback;
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name , false);
    }
    protected override void setVariable()
    {

    }
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup();
				if(PopupCallback != null)
					PopupCallback("No");
                break;
        }
    }

    void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(11404);
        sp_txt_DayInfo.text = LocalizationMgr.GetMessage(11405);
        sp_txt_TouchInfo.text = LocalizationMgr.GetMessage(11406);
    }

    void SettingDayList()
    {
        // Only the Day25 reward type is read. totalstep only decides whether to build at all; the
        // items themselves come from the returned list.
        AttendanceRewardTableMgr.AttendanceRewawrd_Type attendancetype = AttendanceRewardTableMgr.AttendanceRewawrd_Type.Day25;
        int id = MonoSingleton<PlayerData>.instance.m_AttendanceId;      
        int totalstep = MonoSingleton<AttendanceRewardTableMgr>.instance.GetAttendanceRewardTotalStep(attendancetype, id);
        if (totalstep > 0)
        {
            int i = 0;
            List<AttendanceRewardInfo> Step_RewardList = MonoSingleton<AttendanceRewardTableMgr>.instance.GetAttendanceRewardInfoList(attendancetype, id);
            foreach (AttendanceRewardInfo item in Step_RewardList)
            {
                // Items are created on demand and then reused. With an empty manager and 25
                // rewards, this adds 25 items. A second call adds none and rewrites the existing
                // items in the same order.
                if (m_DayList.GetList().Count <= i)
                    m_DayList.Add(sp_obj_Holder, "ListItemAttendance");

                // The loop index is passed to the item as its position in the list.
                m_DayList.GetList()[i].SettingRewardInfo(item, i);
                ++i;
            }
        }
        // The count is written even when totalstep is zero and no items were built.
        sp_txt_Daycount.text = MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount.ToString();
    }

	void OnDisable()
	{
		// Sends "No" whenever the popup object is disabled, not only when the Close button is
		// clicked.
		if(PopupCallback != null)
			PopupCallback("No");
	}
}
