/*
 * Shows the player's best score and total rank for either the daily or the weekly ranking, chosen
 * by the "Type" entry passed on opening. OnPopupOpened stores the type and rank info, then Init
 * picks the matching score, rank string, message indices and refresh deadline. GetRemainTime turns
 * that deadline into countdown text. The popup only displays data and closes from its close
 * button.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;
using ZenvoMex;
using System;

public class StagePopupTotalRankDetail : Stage
{
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_WTRTitle { get; set; }
    public Text sp_txt_WTRCount { get; set; }
    public Text sp_txt_WRTitle { get; set; }
    public Text sp_txt_WRCount { get; set; }
    public Text sp_txt_Info { get; set; }

    /// <summary>
    /// Keeps its previous value, or the enum default on first use, when "Type" is missing or is not
    /// a valid member name.
    /// </summary>
    private RankingTableMgr.RankingRewardType m_Type;      //일간 , 주간
    private PlayerData.UserPrevRankinfInfo RankInfo;

    private DateTime remainTime_d = DateTime.Now;
    private DateTime remainTime_w = DateTime.Now;
    private DateTime time;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // The name is validated before Enum.Parse, which throws on an unknown name.
        if (hash.ContainsKey("Type")  && Utils.IsEnumParseName(typeof(RankingTableMgr.RankingRewardType), hash["Type"].ToString()))
        {
            m_Type = (RankingTableMgr.RankingRewardType)Enum.Parse(typeof(RankingTableMgr.RankingRewardType), hash["Type"].ToString());
        }
        if (hash.ContainsKey("RankInfo"))
        {
            // Init reads RankInfo without a null check, so the opening hashtable must supply it.
            RankInfo = (PlayerData.UserPrevRankinfInfo)hash["RankInfo"];
        }
        Init();
        
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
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
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup();

                    if (PopupCallback != null)
                        PopupCallback(string.Empty);
                }
                break;
        }
    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10907);
    }

    private void Init()
    {
        int titleIndex = 10954;
        int descIndex = 10958;

        var score = m_Type == RankingTableMgr.RankingRewardType.Weekly ? RankInfo.WeeklyBestScore : RankInfo.DailyBestScore;
        // Each deadline is server time plus the seconds left until that ranking refreshes; time
        // starts as the daily one and is swapped for the weekly one below.
        remainTime_d = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d);
        remainTime_w = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w);
        time = remainTime_d;

        if (m_Type == RankingTableMgr.RankingRewardType.Weekly)
        {
            time = remainTime_w;
            titleIndex = 10955;
            descIndex = 10959; 
        }

        sp_txt_WTRCount.text          = string.Format("{0:#,##0}", score);

        sp_txt_Title.text            = LocalizationMgr.GetMessage(10952, LocalizationMgr.GetMessage(titleIndex));
        sp_txt_WTRTitle.text         = LocalizationMgr.GetMessage(10910, LocalizationMgr.GetMessage(titleIndex));
        sp_txt_WRTitle.text          = LocalizationMgr.GetMessage(10911, LocalizationMgr.GetMessage(titleIndex));
        sp_txt_Info.text             = LocalizationMgr.GetMessage(descIndex, GetRemainTime());

        var value                    = m_Type == RankingTableMgr.RankingRewardType.Daily ? RankInfo.TotalDailyRank : RankInfo.TotalWeeklyRank;

        // A score of zero or less shows a fixed message instead of a rank.
        if( score <= 0)
        {
            sp_txt_WRCount.text = LocalizationMgr.GetMessage(10915);
        }
        else
        {
            // Percent ranks are stored scaled by 100: "150%" parses to 150 and is shown as "1.5%".
            // A value that fails to parse leaves tmpValue at 0, giving "0%".
            if (value.Contains("%"))
            {
                float tmpValue = 0;
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.Replace("%", "");
                    float.TryParse(value, out tmpValue);
                    value = (tmpValue * 0.01f).ToString() + "%";
                }
                else
                {
                    value = "--";
                }

                sp_txt_WRCount.text = LocalizationMgr.GetMessage(10912, string.Format("{0:#,##0}", value));
            }
            else
            {
                // A plain rank must parse as a number, and a rank of 0 or below is shown as "--".
                if (float.Parse(value) <= 0)
                {
                    value = "--";
                }
                sp_txt_WRCount.text = LocalizationMgr.GetMessage(10912, LocalizationMgr.GetMessage(10916, string.Format("{0:#,##0}", value)));
            }
        }
    }

    /// <summary>
    /// Returns an empty string when the deadline is not after server time. Otherwise it measures
    /// the span from the current UTC clock and picks a format: under a minute shows seconds, under
    /// a day shows hours and minutes, else days and hours. For 1 day 3 h 20 min, the last branch
    /// gets day 1 and hour 3.
    /// </summary>
    private string GetRemainTime()
    {
        if (time > MonoSingleton<PlayerData>.instance.m_ServerDateTime)
        {
            TimeSpan tempTimespan = time - DateTime.UtcNow;
            int hour = tempTimespan.Hours;
            int minute = tempTimespan.Minutes;
            int day = tempTimespan.Days;
            int second = tempTimespan.Seconds;

            if (tempTimespan.TotalMinutes < 1)
                return string.Format("{0}", LocalizationMgr.GetMessage(10621, second)); // 1 minute left

            if (tempTimespan.TotalDays < 1)
                return string.Format("{0}", LocalizationMgr.GetMessage(10620, hour, minute)); // 24 hours left

            return string.Format("{0}", LocalizationMgr.GetMessage(10619, day, hour)); // 1 day left
        }

        return string.Empty;
    }
}
