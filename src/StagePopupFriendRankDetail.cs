/*
 * Shows the player's daily or weekly friend ranking with the time left until rankings refresh.
 * OnPopupOpened reads the reward type and previous-rank info from the hash. Init then picks the
 * daily or weekly texts, rank and refresh time, and GetRemainTime formats the time left.
 */
using RennoTro;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StagePopupFriendRankDetail : Stage
{
    private bool RewardOn = false;
    RankingTableMgr.RankingRewardType m_Type;
    PlayerData.UserPrevRankinfInfo RankInfo;

    public Text sp_txt_Title { get; set; }
    public Text sp_txt_WTRTitle { get; set; }
    public Text sp_txt_WTRCount { get; set; }
    public Text sp_txt_info { get; set; }

    DateTime remainTime_d = System.DateTime.Now;
    DateTime remainTime_w = System.DateTime.Now;
    DateTime time;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        if (true == hash.ContainsKey("Type"))
        {
            // An absent or unparseable "Type" leaves m_Type at its previous or default value.
            if (ZenvoMex.Utils.IsEnumParseName(typeof(RankingTableMgr.RankingRewardType), hash["Type"].ToString()) == true)
            {
                m_Type = (RankingTableMgr.RankingRewardType)System.Enum.Parse(typeof(RankingTableMgr.RankingRewardType), hash["Type"].ToString());
            }
        }
        if (true == hash.ContainsKey("RankInfo"))
        {
            RankInfo = (PlayerData.UserPrevRankinfInfo)hash["RankInfo"];
        }
        Init();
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
                // The callback receives an empty string.
                if (null != PopupCallback) PopupCallback(string.Empty);
                break;
        }
    }

    void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10907); //'친구' 전투력 순위 안내
        sp_txt_WTRTitle.text = LocalizationMgr.GetMessage(10922); // 전투력
    }

    void Init()
    {
        int titleMeg = 10954;
        int UiMeg = 10956;

        // Weekly uses FriendWeeklyRank; every other type falls back to the daily rank, message ids
        // and refresh time.
        int MyrankValue = m_Type == RankingTableMgr.RankingRewardType.Weekly ? RankInfo.FriendWeeklyRank : RankInfo.FriendDailyRank;

        // The refresh moments are the server time plus the remaining seconds held in
        // m_RankingRefreshTime_d and m_RankingRefreshTime_w.
        remainTime_d = PlayerData.instance.m_ServerDateTime.AddSeconds(PlayerData.instance.m_RankingRefreshTime_d);
        remainTime_w = PlayerData.instance.m_ServerDateTime.AddSeconds(PlayerData.instance.m_RankingRefreshTime_w);
        time = remainTime_d;

        if (m_Type == RankingTableMgr.RankingRewardType.Weekly)
        {
            titleMeg = 10955;
            UiMeg = 10957;
            time = remainTime_w;
        }

        sp_txt_Title.text = LocalizationMgr.GetMessage(10953, LocalizationMgr.GetMessage(titleMeg)); // // '%s' 전투력 순위 안내
        sp_txt_info.text = LocalizationMgr.GetMessage(UiMeg, GetRemainTime());
        // A rank of zero prints message 10915 instead of a number.
        if (MyrankValue != 0)
        {
            sp_txt_WTRCount.text = MyrankValue.ToString();
        }
        else
        {
            sp_txt_WTRCount.text = LocalizationMgr.GetMessage(10915);
        }
    }
    string GetRemainTime()
    {
        // Returns an empty string once the refresh moment is not after the server time.
        if (time > PlayerData.instance.m_ServerDateTime)
        {
            TimeSpan ts = time - System.DateTime.UtcNow;
            int hour = ts.Hours;
            int min = ts.Minutes;
            int day = ts.Days;
            int sec = ts.Seconds;
            // Picks the coarsest fitting unit: under a minute shows seconds, under a day shows
            // hours and minutes, and longer shows days and hours. For example, 1 day 3 h 20 m
            // gives 10619 with 1 and 3.
            if ((int)ts.TotalMinutes < 1)
            {
                return LocalizationMgr.GetMessage(10621, sec);
            }
            else if ((int)ts.TotalDays < 1)
            {
                return LocalizationMgr.GetMessage(10620, hour, min);
            }
            else
            {
                return LocalizationMgr.GetMessage(10619, day, hour);
            }
        }
        else
        {
            return string.Empty;
        }
    }
}
