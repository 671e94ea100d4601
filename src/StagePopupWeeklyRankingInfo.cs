/*
 * Shows the daily and weekly ranking reward tables in a popup with two tab pairs: a Total/Friend
 * pair and a Daily/Weekly pair. Clicks switch tabs through SetRankingRewardUI and
 * SetRankingRewardTypeUI, and both end in NomalScrollInit. NomalScrollInit fetches the matching
 * RankingInfo list from RankingTableMgr and fills a pool of reward rows. The info line shows the
 * time left until the next reset. GetRemainTime works this out from the shared time field, which
 * SetRankingRewardTypeUI fills from the daily or weekly reset moment.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using RennoTro;

using UnityEngine;
using UnityEngine.UI;

public class StagePopupWeeklyRankingInfo : Stage
{
    /// <summary>
    /// Pool of reward rows that NomalScrollInit grows on demand and reuses across tab switches;
    /// rows past the current list are hidden rather than removed.
    /// </summary>
    private ListItemManager<ListItemWeeklyReward> m_RewardList = new ListItemManager<ListItemWeeklyReward>();
    /// <summary>
    /// Daily and weekly reset moments, set in SetRankingRewardUI as server time plus the player's
    /// refresh seconds; until then they hold the local time at construction.
    /// </summary>
    private DateTime remainTime_d = DateTime.Now;
    private DateTime remainTime_w = DateTime.Now;

    /// <summary>
    /// Deadline that GetRemainTime counts down to; SetRankingRewardTypeUI copies remainTime_d or
    /// remainTime_w into it just before formatting.
    /// </summary>
    private DateTime time;

    public GameObject
        sp_obj_WeeklyRewardHolder { get; set; }

    public Text
        sp_txt_Title { get; set; }

    public Text
        sp_txt_Info { get; set; }

    public Text
        sp_txt_RankingNumberTitle { get; set; }

    public Text
        sp_txt_RankingRewardTitle { get; set; }

    public GameObject
        sp_obj_TotalRankingOn { get; set; }

    public GameObject
        sp_obj_FriendRankingOn { get; set; }

    public Text
        sp_txt_TotalRankingOnTitle { get; set; }

    public Text
        sp_txt_TotalRankingOffTitle { get; set; }

    public Text
        sp_txt_FriendRankingOnTitle { get; set; }

    public Text
        sp_txt_FriendRankingOffTitle { get; set; }

    public GameObject
        sp_obj_TotalRankingTypeBtnBG { get; set; }

    public GameObject
        sp_obj_FriendsRankingTypeBtnBG { get; set; }

    public GameObject
        sp_obj_TDailyBtn { get; set; }

    public GameObject
        sp_obj_TWeeklyBtn { get; set; }

    public GameObject
        sp_obj_FDailyBtn { get; set; }

    public GameObject
        sp_obj_FWeeklyBtn { get; set; }

    public Text
        sp_txt_FDailyOnTitle { get; set; }

    public Text
        sp_txt_FDailyOffTitle { get; set; }

    public Text
        sp_txt_FWeeklyOnTitle { get; set; }

    public Text
        sp_txt_FWeeklyOffTitle { get; set; }

    public Text
        sp_txt_TDailyOnTitle { get; set; }

    public Text
        sp_txt_TDailyOffTitle { get; set; }

    public Text
        sp_txt_TWeeklyOnTitle { get; set; }

    public Text
        sp_txt_TWeeklyOffTitle { get; set; }

    /// <summary>
    /// Entries from the last fetch; its Count decides how many pooled rows stay visible.
    /// </summary>
    private List<RankingInfo> rankinglist;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(
        Hashtable hash,
        Action<string> callback)
    {
        PopupCallback = callback;

        // Opening always starts on the Total tab with the Daily sub-tab, whatever was shown the
        // last time the popup was open.
        SetRankingRewardUI(true);
        SetRankingRewardTypeUI(true);
        NomalScrollInit(
            RankingTableMgr.RankingType.Total,
            RankingTableMgr.RankingRewardType.Daily);
        BuildUI.Instance.SetCanvasSortOder(
            gameObject.name,
            false);
    }

    protected override void setVariable() { }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch(go.name)
        {
            case "Button_Close":
                // The popup is closed first and the caller is then notified with an empty string.
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);

                if(PopupCallback !=null )
                    this.PopupCallback(string.Empty);
                break;
            // Clicking the inactive "Off" object of a tab switches to that tab, which also resets
            // the sub-tab to Daily.
            case "sp_obj_TotalRankingOff":
                SetRankingRewardUI(true);
                break;
            case "sp_obj_FriendRankingOff":
                SetRankingRewardUI(false);
                break;
            // The Total and Friend tabs each have their own daily/weekly buttons but share a
            // handler, because the ranking type is read from which tab is currently on.
            case "Btn_F_Daily_Off":
            case "Btn_T_Daily_Off":
                SetRankingRewardTypeUI(true);
                break;
            case "Btn_F_Weekly_Off":
            case "Btn_T_Weekly_Off":
                SetRankingRewardTypeUI(false);
                break;
        }
    }

    #region Local Function

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TEXT_WEEKLY_RANKING);

        // Chained assignment gives all four daily labels the same message; the next line does the
        // same for the weekly labels.
        sp_txt_FDailyOnTitle.text = sp_txt_TDailyOffTitle.text = sp_txt_TDailyOnTitle.text =  sp_txt_FDailyOffTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_RANKING_DAILY);
        sp_txt_FWeeklyOnTitle.text = sp_txt_TWeeklyOffTitle.text =  sp_txt_TWeeklyOnTitle.text = sp_txt_FWeeklyOffTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_RANKING_WEEKLY);

        sp_txt_TotalRankingOffTitle.text = sp_txt_TotalRankingOnTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TEXT_ALLRANKING);
        sp_txt_FriendRankingOffTitle.text = sp_txt_FriendRankingOnTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TEXT_MYRANKING);

    }


    /// <summary>
    /// Switches between the total and friend ranking views and reloads the daily list for the
    /// chosen type.
    /// </summary>
    private void SetRankingRewardUI(bool IsTotalTab)
    {
        RankingTableMgr.RankingType type = (IsTotalTab == true ? RankingTableMgr.RankingType.Total : RankingTableMgr.RankingType.Friend);

        //default Setting
        sp_obj_FriendRankingOn.SetActive(!IsTotalTab);
        sp_obj_TotalRankingOn.SetActive(IsTotalTab);
        sp_obj_FriendsRankingTypeBtnBG.SetActive(!IsTotalTab);
        sp_obj_TotalRankingTypeBtnBG.SetActive(IsTotalTab);
        // This must follow the SetActive calls above, since SetRankingRewardTypeUI reads
        // sp_obj_FriendRankingOn.activeSelf to pick the ranking type.
        SetRankingRewardTypeUI(true);

        NomalScrollInit(type, RankingTableMgr.RankingRewardType.Daily);

        // Reset moments are recomputed after the sub-tab text was built. For example, server time
        // 10:00 plus 7200 refresh seconds gives 12:00.
        remainTime_d = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d);
        remainTime_w = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w);
    }

    /// <summary>
    /// Switches between daily and weekly rewards, updates the reset-time text, toggles the day/week
    /// buttons on both tabs, and reloads the list.
    /// </summary>
    private void SetRankingRewardTypeUI(bool IsDaily)
    {
        if (IsDaily == true)
        {
            time = remainTime_d;
            sp_txt_Info.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_RANKING_RESET_TIME, GetRemainTime());
        }
        else
        {
            time = remainTime_w;
            sp_txt_Info.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TEXT_REFRESH, GetRemainTime());
        }


        sp_obj_TDailyBtn.SetActive(IsDaily);
        sp_obj_TWeeklyBtn.SetActive(!IsDaily);
        sp_obj_FDailyBtn.SetActive(IsDaily);
        sp_obj_FWeeklyBtn.SetActive(!IsDaily);

        // The ranking type is not passed in; it is taken from the visible tab, so the Total/Friend
        // state must already be set.
        RankingTableMgr.RankingType type = (sp_obj_FriendRankingOn.activeSelf == false ? RankingTableMgr.RankingType.Total : RankingTableMgr.RankingType.Friend);
        RankingTableMgr.RankingRewardType rewardType = IsDaily == true ? RankingTableMgr.RankingRewardType.Daily : RankingTableMgr.RankingRewardType.Weekly;

        NomalScrollInit(type, rewardType);

    }

    /// <summary>
    /// Formats the time left until time, or returns an empty string once time is no later than the
    /// server time.
    /// </summary>
    private string GetRemainTime()
    {
        if (time > MonoSingleton<PlayerData>.instance.m_ServerDateTime)
        {
            // The span is measured against the device's UTC clock, while the guard above compares
            // against the server time.
            TimeSpan _remainTime = time - DateTime.UtcNow;

            var hours = _remainTime.Hours;
            var minutes = _remainTime.Minutes;
            var days = _remainTime.Days;
            var seconds = _remainTime.Seconds;

            // Under a minute shows seconds only (45s gives MSG_TIME_SEC with 45). Under a day
            // shows hours and minutes. Otherwise it shows days and hours, so 1 day 3 hours gives
            // MSG_TIME_DAY with 1 and 3.
            if (_remainTime.TotalMinutes < 1)
                return LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TIME_SEC, seconds);
            else if (_remainTime.TotalDays < 1)
                return LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TIME_HOUR, hours, minutes);
            else
                return LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_TIME_DAY, days, hours);

        }

        return string.Empty;
    }

    /// <summary>
    /// Fills the pooled rows with rankings of the given type and reward period and sets the column
    /// headers for that type.
    /// </summary>
    private void NomalScrollInit(RankingTableMgr.RankingType Type, RankingTableMgr.RankingRewardType RewardType)
    {
        rankinglist = MonoSingleton<RankingTableMgr>.instance.GetRankingInfoByType(Type, RewardType);

        if (Type == RankingTableMgr.RankingType.Total)
        {
            sp_txt_RankingNumberTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_RUNKING_TITLE_1);
            sp_txt_RankingRewardTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_RUNKING_TITLE_2);
        }
        else
        {
            sp_txt_RankingNumberTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_RUNKING_TITLE_3);
            sp_txt_RankingRewardTitle.text = LocalizationMgr.GetMessage((int)MessageData.MSG.MSG_RUNKING_TITLE_4);
        }


        for (int i = 0; i < rankinglist.Count; i++)
        {
            // A new row is created only when the pool is smaller than the list, so the pool never
            // shrinks.
            if (m_RewardList.GetList().Count <= i)
                m_RewardList.Add(sp_obj_WeeklyRewardHolder, "ListItemWeeklyReward");

            m_RewardList.GetList()[i].Set(rankinglist[i]);
            m_RewardList.GetList()[i].gameObject.SetActive(true);
        }


        // Leftover rows are hidden. For example, 5 rows followed by a 3-entry list hides rows 3
        // and 4.
        for (int i = rankinglist.Count; i < m_RewardList.GetList().Count; i++)
            m_RewardList.GetList()[i].gameObject.SetActive(false);
    }

    #endregion
}
