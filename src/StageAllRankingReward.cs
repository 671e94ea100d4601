/*
 * Shows the player's previous-period ranking rewards in a popup with total/friend main tabs and
 * daily/weekly sub-tabs, and lets them collect the rewards of the shown combination from the
 * server. Each ranking entry from PlayerData is matched against RankingTableMgr rows by its
 * absolute or percentage rank to find its reward list. Tab selection flows from
 * SetTabListItemAndAlarm through SetRewardAlarm and TabControll into SetRankingRewardTypeBtn,
 * which rebuilds the list with CreateListItme. That rebuild also sets IsGetReward and the
 * comma-joined rank string the collect request sends. Alarm badges light where a reward exists and
 * PlayerData's matching flag is still "N".
 */
using RennoTro;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using static CustomNetwork;
using static ZenvoMex.HttpNetwork;

public class StageAllRankingReward : Stage
{
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_MedalStoreTitle { get; set; }
    public Text sp_txt_MedalTitle { get; set; }
    public Text sp_txt_MedalCount { get; set; }
    public Text sp_txt_RankinginfoTitle { get; set; }

    public GameObject sp_obj_TotalRankingOn { get; set; }
    public GameObject sp_obj_FriendRankingOn { get; set; }
    public Text sp_txt_TotalRankingOffTitle { get; set; }
    public Text sp_txt_TotalRankingOnTitle { get; set; }
    public Text sp_txt_FriendRankingOffTitle { get; set; }
    public Text sp_txt_FriendRankingOnTitle { get; set; }

    public GameObject sp_obj_TotalRankingTypeBtnBG { get; set; }
    public GameObject sp_obj_FriendsRankingTypeBtnBG { get; set; }

    public GameObject sp_obj_TDailyBtn { get; set; }
    public GameObject sp_obj_TWeeklyBtn { get; set; }
    public GameObject sp_obj_FDailyBtn { get; set; }
    public GameObject sp_obj_FWeeklyBtn { get; set; }

    public Text sp_txt_FDailyOnTitle { get; set; }
    public Text sp_txt_FDailyOffTitle { get; set; }
    public Text sp_txt_FWeeklyOnTitle { get; set; }
    public Text sp_txt_FWeeklyOffTitle { get; set; }
    public Text sp_txt_TDailyOnTitle { get; set; }
    public Text sp_txt_TDailyOffTitle { get; set; }
    public Text sp_txt_TWeeklyOnTitle { get; set; }
    public Text sp_txt_TWeeklyOffTitle { get; set; }
    public Text sp_txt_CollectTitle { get; set; }

    public GameObject sp_obj_Holder { get; set; }

    public GameObject sp_obj_TotalAlarm { get; set; }
    public GameObject sp_obj_FriendAlarm { get; set; }
    public GameObject sp_obj_DailyAlarm { get; set; }
    public GameObject sp_obj_WeeklyAlarm { get; set; }

    /// <summary>
    /// Names the four combinations of ranking scope and period; m_NowRewardType holds the one whose
    /// list is currently shown.
    /// </summary>
    private enum RankingRewardType
    {
        FriendDaily,
        FriendWeekly,
        TotlaDaily,
        TotlaWeekly
    }

    /// <summary>
    /// True when at least one entry in the current list has a non-empty reward; set by
    /// CreateListItme and checked before a collect request is sent.
    /// </summary>
    private bool IsGetReward = false;

    /// <summary>
    /// Badge states for the main tabs; code here only ever sets them true and OnPopupOpened clears
    /// them, so a lit badge stays lit until the popup is opened again.
    /// </summary>
    private bool totalAlarm = false;
    private bool friendAlarm = false;


    private RankingRewardType m_NowRewardType = RankingRewardType.TotlaDaily;

    /// <summary>
    /// Items are added under sp_obj_Holder on demand and reused by index across rebuilds.
    /// </summary>
    private ListItemManager<ListItemRankinReward> m_RankingRewardList = new ListItemManager<ListItemRankinReward>();

    /// <summary>
    /// Scope and period sent with the collect request; TabControll and SetRankingRewardTypeBtn keep
    /// it in step with m_NowRewardType.
    /// </summary>
    private  PlayerData.SendPrevReankRewardType SendPrevReankRewardType = PlayerData.SendPrevReankRewardType.td;

    /// <summary>
    /// Comma-joined ranks for the shown combination, produced by CreateListItme together with the
    /// appends in GetRankingReward; two entries with ranks "5" and "10%" give "5,10".
    /// </summary>
    private string SendServerPrevRank = string.Empty;

    /// <summary>
    /// Holds the first non-empty reward list found by the last rebuild.
    /// </summary>
    private List<RankingRewawrdInfo> test = new List<RankingRewawrdInfo>();

    /// <summary>
    /// Never reassigned here, so each opening lets SetTabListItemAndAlarm choose the main tab
    /// itself.
    /// </summary>
    private RankingTableMgr.RankingType  RankingTabType   = RankingTableMgr.RankingType.None;

    /// <summary>
    /// Sub-tab chosen by SetRewardAlarm and read right after by SetTabListItemAndAlarm when it
    /// calls TabControll.
    /// </summary>
    private RankingTableMgr.RankingRewardType RankingRewardTabType = RankingTableMgr.RankingRewardType.None;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // The flags are cleared before the tab choice so the badges reflect only the current claim
        // state.
        totalAlarm = false;
        friendAlarm = false;

        SetTabListItemAndAlarm(RankingTabType);

        // Group separators are added, e.g. 1234567 shows as "1,234,567".
        sp_txt_MedalCount.text = string.Format("{0:#,##0}", RennoTro.MonoSingleton<PlayerData>.instance.rankingReward);

        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
    }

    protected override void setVariable()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_RankingInfo":
                {
                    StageMgr.instance.OpenPopup("StagePopupWeeklyRankingInfo", null, (str) => { });
                    break;
                }

            case "Button_MedalStore":
                {
                        // The popup stack is cleared with CloseAllPopup before the shop opens with
                        // Type "Medal".
                        StageMgr.instance.CloseAllPopup();

                    StageMgr.instance.OpenPopup("StageShop",
                        UTIL.Hash("Type", "Medal"),
                        popup_result =>
                        {
                        });
                }
                break;
             case "Button_Close":
                    {
                        // The callback fires after the popup is closed and receives an empty
                        // string.
                        StageMgr.instance.CloseCurPopup(true);


                        if (PopupCallback != null)
                        {
                            PopupCallback(string.Empty);
                        }

                    }
                    break;
             case "sp_obj_TotalRankingOff":
                    {
                    SetTabListItemAndAlarm(RankingTableMgr.RankingType.Total);
                    }
                    break;
             case "sp_obj_FriendRankingOff":
                    {
                    SetTabListItemAndAlarm(RankingTableMgr.RankingType.Friend);
                    }
                    break;

            // Daily and weekly buttons of both scopes share these handlers;
            // SetRankingRewardTypeBtn takes the scope from whichever main tab is active.
            case "Btn_F_Daily_Off":
            case "Btn_T_Daily_Off":
                {
                    SetRankingRewardTypeBtn(true);
                }
                break;
            case "Btn_F_Weekly_Off":
            case "Btn_T_Weekly_Off":
                {
                    SetRankingRewardTypeBtn(false);
                }
                break;
            case "Button_CollectReward":
                {
                    // IsGetReward only says that a table row matched the shown ranks, not that the
                    // reward is unclaimed; an empty reward array in the server reply leads to the
                    // notice popup instead.
                    if (IsGetReward)
                    {
                        // When success is false the callback does nothing and the popup stays as
                        // it was.
                        PlayerDataMgr.instance.SendRankingRewardAll(SendPrevReankRewardType, SendServerPrevRank,(p, success) =>
                        {
                            if (success)
                            {
                                PrevRankingReward Packet = p as PrevRankingReward;

                                if (Packet.reward != null)
                                {
                                    if (Packet.reward.Length > 0)
                                    {
                                        // Setting the matching PlayerData flag to "Y" turns off
                                        // that combination's badge, since every alarm check
                                        // requires "N"; the tabs are then rebuilt for the same
                                        // scope.
                                        RankingTableMgr.RankingType type= RankingTableMgr.RankingType.Friend;
                                        RankingTableMgr.RankingRewardType rewardType = RankingTableMgr.RankingRewardType.Daily;
                                        switch (SendPrevReankRewardType)
                                        {
                                            case PlayerData.SendPrevReankRewardType.fd:
                                                 RennoTro.MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward = "Y";
                                                type = RankingTableMgr.RankingType.Friend;
                                                rewardType = RankingTableMgr.RankingRewardType.Daily;
                                                break;
                                            case PlayerData.SendPrevReankRewardType.fw:
                                                 RennoTro.MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward = "Y";
                                                type = RankingTableMgr.RankingType.Friend;
                                                rewardType = RankingTableMgr.RankingRewardType.Weekly;
                                                break;
                                            case PlayerData.SendPrevReankRewardType.td:
                                                 RennoTro.MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward = "Y";
                                                type = RankingTableMgr.RankingType.Total;
                                                rewardType = RankingTableMgr.RankingRewardType.Daily;
                                                break;
                                            case PlayerData.SendPrevReankRewardType.tw:
                                                 RennoTro.MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward = "Y";
                                                type = RankingTableMgr.RankingType.Total;
                                                rewardType = RankingTableMgr.RankingRewardType.Weekly;
                                                break;
                                        }

                                        SetTabListItemAndAlarm(type);

                                        // Answering "Yes" in the reward popup closes the current
                                        // popup and opens the mail popup.
                                        StageMgr.instance.OpenPopup("StagePopupRankingReward",
                                          UTIL.Hash("rewardinfolist", Packet),
                                          popup_result =>
                                          {
                                              if (popup_result == "Yes")
                                              {
                                                  StageMgr.instance.CloseCurPopup();
                                                  StageMgr.instance.OpenPopup("StageMail", null, (str)=> { });
                                              }
                                          });
                                    }
                                    else
                                    {
                                        OpenRankingBasicPopup();
                                    }
                                }else
                                {
                                    OpenRankingBasicPopup();
                                }
                            }
                        });
                    }
                    else
                    {
                        // With nothing to collect, a notice tells when the shown period's rankings
                        // refresh.
                        OpenRankingBasicPopup();
                    }
                    break;
                }
        }

    }

    private void OpenRankingBasicPopup()
    {
        // Daily modes use message 10960 and weekly modes message 10924.
        int textIncNum =
            m_NowRewardType == RankingRewardType.FriendDaily || m_NowRewardType == RankingRewardType.TotlaDaily ? 10960 : 10924;

        // The time shown is server time plus the daily or weekly refresh offset in seconds; a
        // daily offset of 3600 gives one hour after m_ServerDateTime.
        System.DateTime updateTime =
                                            m_NowRewardType == RankingRewardType.FriendDaily || m_NowRewardType == RankingRewardType.TotlaDaily ?
                                                MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d) :
                                                MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w)
                                            ;

        StageMgr.instance.OpenPopup("StageRankingBasicPopUp",
            UTIL.Hash("Type", "OneBtn",
            "Text", LocalizationMgr.GetMessage(textIncNum),
            "Time", updateTime),
            popup_result =>
            {
            });
    }

    /// <summary>
    /// The rewards are looked up by m_NowRewardType, so callers must set it first; the two
    /// parameters are only passed on to each item.
    /// </summary>
    private void CreateListItme(RankingTableMgr.RankingType rankingType, RankingTableMgr.RankingRewardType rankingRewardType)
    {
        List<PlayerData.UserPrevRankinfInfo> rankinginfo = MonoSingleton<PlayerData>.instance.GetPrevRankingAllList();

        // Both are reset because GetRankingReward appends to SendServerPrevRank on every call,
        // including the calls made while setting alarms; only the appends from this loop remain
        // afterwards.
        IsGetReward = false;
        SendServerPrevRank = string.Empty;
        for(int i=0;i< rankinginfo.Count;i++)
        {
            // An item is created only when the list holds fewer than i+1, so earlier items are
            // reused.
            if(m_RankingRewardList.GetList().Count <= i) m_RankingRewardList.Add(sp_obj_Holder,"ListItemRankinReward");

            List<RankingRewawrdInfo> rewardinfolist = GetRankingReward(rankinginfo[i], m_NowRewardType);
            
            m_RankingRewardList.GetList()[i].SetRewardList(rewardinfolist,rankinginfo[i], rankingType, rankingRewardType);

            // A comma follows each rank except the last: three entries give "a,b,c".
            if (i < rankinginfo.Count -1)SendServerPrevRank += ",";

            if(!IsGetReward && rewardinfolist.Count > 0)
            {
                test = rewardinfolist;
                IsGetReward = true;
            }
                
        }
    }

    private void SetTabListItemAndAlarm(RankingTableMgr.RankingType rankingType)
    {
        List<PlayerData.UserPrevRankinfInfo> rankinginfo = RennoTro.MonoSingleton<PlayerData>.instance.GetPrevRankingAllList();

        // For each entry, Total is picked if it has a total reward, else Friend if it has a friend
        // reward, else Total; each pass overwrites the choice, so the last entry decides. An empty
        // list leaves None, which TabControll shows as the friend tab since only Total counts as
        // total.
        if(rankingType == RankingTableMgr.RankingType.None)
        {
            for (int i = 0; i < rankinginfo.Count; i++)
            {
                if (GetRankingReward(rankinginfo[i], RankingRewardType.TotlaDaily).Count > 0 || GetRankingReward(rankinginfo[i], RankingRewardType.TotlaWeekly).Count > 0 )
                {
                    rankingType = RankingTableMgr.RankingType.Total;
                }
                else if (GetRankingReward(rankinginfo[i], RankingRewardType.FriendDaily).Count > 0 || GetRankingReward(rankinginfo[i], RankingRewardType.FriendWeekly).Count > 0)
                {
                    rankingType = RankingTableMgr.RankingType.Friend;
                }
                else
                {
                    rankingType = RankingTableMgr.RankingType.Total;
                }
            }
        }

        // SetRewardAlarm must run first because it sets RankingRewardTabType, which TabControll
        // then uses.
        SetRewardAlarm(rankingType);

        TabControll(rankingType == RankingTableMgr.RankingType.Total,RankingRewardTabType);
    }

    private void SetRewardAlarm(RankingTableMgr.RankingType rankingType)
    {
        List<PlayerData.UserPrevRankinfInfo> rankinginfo = MonoSingleton<PlayerData>.instance.GetPrevRankingAllList();

        SetMainTabAlarm(rankinginfo);

        bool IsDaily = false;
        bool IsWeekly = false;

        // An entry lights a sub-tab badge only if it has a reward for that period in the chosen
        // scope and the matching PlayerData flag is "N".
        for(int i=0; i < rankinginfo.Count; i++)
        {
            if(GetRankingReward(rankinginfo[i], RankingRewardType.TotlaDaily).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward == "N"
                || GetRankingReward(rankinginfo[i], RankingRewardType.TotlaWeekly).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward == "N" )
            {
                totalAlarm = true;
            }

            if (rankingType == RankingTableMgr.RankingType.Total)
            {
                if (GetRankingReward(rankinginfo[i], RankingRewardType.TotlaDaily).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward == "N")
                {
                    IsDaily = true;
                }

                if (GetRankingReward(rankinginfo[i], RankingRewardType.TotlaWeekly).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward == "N")
                {
                    IsWeekly = true;
                }
            }
            else if (rankingType == RankingTableMgr.RankingType.Friend)
            {
                if (GetRankingReward(rankinginfo[i], RankingRewardType.FriendDaily).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward == "N")
                {
                    IsDaily = true;
                }

                if (GetRankingReward(rankinginfo[i], RankingRewardType.FriendWeekly).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward =="N")
                {
                    IsWeekly = true;
                }
            }
        }

        sp_obj_DailyAlarm.SetActive(IsDaily);
        sp_obj_WeeklyAlarm.SetActive(IsWeekly);

        // Daily wins when both periods have unclaimed rewards, and with none daily is the default.
        if (IsDaily) RankingRewardTabType = RankingTableMgr.RankingRewardType.Daily;
        else if (IsWeekly) RankingRewardTabType = RankingTableMgr.RankingRewardType.Weekly;
        else RankingRewardTabType = RankingTableMgr.RankingRewardType.Daily;

    }

    /// <summary>
    /// Lights each main tab badge if any entry has a reward for either period of that scope whose
    /// PlayerData flag is still "N".
    /// </summary>
    private void SetMainTabAlarm(List<PlayerData.UserPrevRankinfInfo> rankingInfo)
    {
        for (int i = 0; i < rankingInfo.Count; i++)
        {
            if (GetRankingReward(rankingInfo[i], RankingRewardType.TotlaDaily).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward == "N"
                || GetRankingReward(rankingInfo[i], RankingRewardType.TotlaWeekly).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward == "N")
            {
                totalAlarm = true;
            }

            if (GetRankingReward(rankingInfo[i], RankingRewardType.FriendDaily).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward == "N"
                || GetRankingReward(rankingInfo[i], RankingRewardType.FriendWeekly).Count > 0 && MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward == "N")
            {
                friendAlarm = true;
            }
        }

        sp_obj_TotalAlarm.SetActive(totalAlarm);
        sp_obj_FriendAlarm.SetActive(friendAlarm);
    }

    /// <summary>
    /// Returns the reward list of the first table row whose range holds the entry's rank for the
    /// given combination, or an empty list when the rank is 0 or below or no row matches.
    /// </summary>
    private List<RankingRewawrdInfo> GetRankingReward(PlayerData.UserPrevRankinfInfo prevInfo, RankingRewardType rewardType)
    {
        float prevRank = 0;
        bool IsRelative = false;
        RankingTableMgr.RankingType type = RankingTableMgr.RankingType.Total;
        RankingTableMgr.RankingRewardType rankingType = RankingTableMgr.RankingRewardType.Daily;

        switch (rewardType)
        {
            case RankingRewardType.FriendDaily:
                   {
                       prevRank = prevInfo.FriendDailyRank;
                        type = RankingTableMgr.RankingType.Friend;
                        rankingType = RankingTableMgr.RankingRewardType.Daily;
                    }
                break;
            case RankingRewardType.FriendWeekly:
                {
                    prevRank = prevInfo.FriendWeeklyRank;
                    type = RankingTableMgr.RankingType.Friend;
                    rankingType = RankingTableMgr.RankingRewardType.Weekly;
                }
                break;
            case RankingRewardType.TotlaDaily:
                {
                    // Total ranks are strings; a "%" in them marks a relative rank, and the rest
                    // must parse as a float, so "10%" becomes 10 with IsRelative set.
                    string tempStr = prevInfo.TotalDailyRank;
                    if (tempStr.Contains("%"))
                    {
                        tempStr = tempStr.Replace("%", string.Empty);
                        IsRelative = true;
                    }
                    prevRank = float.Parse(tempStr);
                    type = RankingTableMgr.RankingType.Total;
                    rankingType = RankingTableMgr.RankingRewardType.Daily;
                }
                break;
            case RankingRewardType.TotlaWeekly:
                {
                    string tempStr = prevInfo.TotalWeeklyRank;
                    if (tempStr.Contains("%"))
                    {
                        tempStr = tempStr.Replace("%", string.Empty);
                        IsRelative = true;
                    }
                    prevRank = float.Parse(tempStr);
                    type = RankingTableMgr.RankingType.Total;
                    rankingType = RankingTableMgr.RankingRewardType.Weekly;
                }
                break;
        }
        List <RankingRewawrdInfo> rewardinfolist = new List <RankingRewawrdInfo>();

        // Appended before the zero check and before percentage scaling, so "10%" is added as 10
        // and a rank of 0 is added as well.
        SendServerPrevRank += prevRank;

        if (prevRank <= 0 )
            return rewardinfolist;

        if (IsRelative) //%
        {
            List<RankingInfo> rankinginfo = RankingTableMgr.instance.
                GetRankingInfoByType(type, rankingType).
                FindAll(item => item.RankMethod == RankingTableMgr.RankMethod.Relative);

            // Percentages become fractions here: 10 becomes 0.1 to compare with the relative rows.
            prevRank *= 0.01f;

            // A row whose MinValueCalcMethod is Relative skips the lower bound, leaving only
            // MaxValue; Find takes the first match in table order, so with such rows of maxima
            // 0.05 then 0.3, a rank of 0.1 gets the second.
            if (rankinginfo.Find(items => (items.MinValueCalcMethod == RankingTableMgr.RankMethod.Relative || items.MinValue <= prevRank) && items.MaxValue >= prevRank) == null)
            {
                CLog.Log("StagePopUpRankingReward - RankingRewardInfo == NULL");
            }
            else
            {
                rewardinfolist =
                    rankinginfo.Find(
                        items => (items.MinValueCalcMethod == RankingTableMgr.RankMethod.Relative || items.MinValue <= prevRank) && items.MaxValue >= prevRank ).
                    ListRankingReward;
            }

        }else // absolute
        {
            List <RankingInfo> rankinginfo = RankingTableMgr.instance.
                GetRankingInfoByType(type, rankingType).
                FindAll(item => item.RankMethod == RankingTableMgr.RankMethod.Absolute);

            // Absolute ranges are inclusive at both ends: rank 3 matches a row from 1 to 3.
            if (rankinginfo.Find(items => items.MinValue <= prevRank && items.MaxValue >= prevRank) == null)
            {
                CLog.Log("StagePopUpRankingReward - RankingRewardInfo == NULL");
            }
            else
            {
                rewardinfolist =
                    rankinginfo.Find(
                        items => items.MinValue <= prevRank && items.MaxValue >= prevRank).
                    ListRankingReward;
            }
        }

        return rewardinfolist;
    }


    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10907);

        sp_txt_MedalStoreTitle.text = LocalizationMgr.GetMessage(10908);
        sp_txt_MedalTitle.text = LocalizationMgr.GetMessage(10909);

        sp_txt_RankinginfoTitle.text = LocalizationMgr.GetMessage(10913);
        
        // Each daily label serves both scopes in their on and off states, and each weekly label
        // does the same.
        sp_txt_FDailyOnTitle.text = sp_txt_TDailyOffTitle.text = sp_txt_TDailyOnTitle.text = sp_txt_FDailyOffTitle.text = LocalizationMgr.GetMessage(10945);
        sp_txt_FWeeklyOnTitle.text = sp_txt_TWeeklyOffTitle.text = sp_txt_TWeeklyOnTitle.text = sp_txt_FWeeklyOffTitle.text = LocalizationMgr.GetMessage(10946);

        sp_txt_TotalRankingOffTitle.text = sp_txt_TotalRankingOnTitle.text = LocalizationMgr.GetMessage(10927);
        sp_txt_FriendRankingOffTitle.text = sp_txt_FriendRankingOnTitle.text = LocalizationMgr.GetMessage(10928);

        sp_txt_CollectTitle.text = LocalizationMgr.GetMessage(10947);
    }

    private void TabControll(bool IsTotal, RankingTableMgr.RankingRewardType rewardType)
    {
        // These SetActive calls must come first, because SetRankingRewardTypeBtn decides the scope
        // from sp_obj_TotalRankingOn.activeSelf.
        sp_obj_TotalRankingOn.SetActive(IsTotal);
        sp_obj_FriendRankingOn.SetActive(!IsTotal);

        sp_obj_TotalRankingTypeBtnBG.SetActive(IsTotal);
        sp_obj_FriendsRankingTypeBtnBG.SetActive(!IsTotal);

        if (IsTotal)
        {
            sp_obj_TDailyBtn.SetActive(true);
            sp_obj_TWeeklyBtn.SetActive(false);
            SendPrevReankRewardType = PlayerData.SendPrevReankRewardType.td;
        }
        else
        {
            sp_obj_FDailyBtn.SetActive(true);
            sp_obj_FWeeklyBtn.SetActive(false);
            SendPrevReankRewardType = PlayerData.SendPrevReankRewardType.fd;
        }

        // The sub-tab buttons and SendPrevReankRewardType set above are overwritten by this call
        // according to rewardType.
        SetRankingRewardTypeBtn(rewardType == RankingTableMgr.RankingRewardType.Daily);
    }
 
    private void SetRankingRewardTypeBtn(bool IsDaily)
    {
        // The scope comes from whichever main tab is visible, not from a parameter.
        if (sp_obj_TotalRankingOn.activeSelf)
        {
            sp_obj_TDailyBtn.SetActive(IsDaily);
            sp_obj_TWeeklyBtn.SetActive(!IsDaily);
            // m_NowRewardType is set before CreateListItme because the rebuild looks up rewards by
            // it.
            m_NowRewardType = IsDaily ? RankingRewardType.TotlaDaily : RankingRewardType.TotlaWeekly;
            SendPrevReankRewardType = IsDaily ? PlayerData.SendPrevReankRewardType.td : PlayerData.SendPrevReankRewardType.tw;

            CreateListItme(RankingTableMgr.RankingType.Total, IsDaily ? RankingTableMgr.RankingRewardType.Daily : RankingTableMgr.RankingRewardType.Weekly);
        }
        else
        {
            sp_obj_FDailyBtn.SetActive(IsDaily);
            sp_obj_FWeeklyBtn.SetActive(!IsDaily);
            m_NowRewardType = IsDaily ? RankingRewardType.FriendDaily : RankingRewardType.FriendWeekly;
            SendPrevReankRewardType = IsDaily ? PlayerData.SendPrevReankRewardType.fd : PlayerData.SendPrevReankRewardType.fw;

            CreateListItme(RankingTableMgr.RankingType.Friend, IsDaily ? RankingTableMgr.RankingRewardType.Daily : RankingTableMgr.RankingRewardType.Weekly);
        }
    }
}
