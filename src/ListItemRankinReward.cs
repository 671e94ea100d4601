/*
 * Fills one ranking-reward row for an episode: up to two reward slots, a lock marker, a no-reward
 * text, a reward button title and a completion marker. init must run first, because it builds
 * three slot lists that SetRewardList indexes in step. SetRewardList stores its arguments in
 * fields. OnListItemActivated passes those fields back in to redraw the row. The info button reads
 * the same stored fields to open a friend or total rank detail popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using RennoTro;

public class ListItemRankinReward : ListItem
{ 
    //=================================
    //List에 대한 Getter Setter====================
    public Text sp_txt_EpName { get; set; }
    public GameObject sp_obj_Lock { get; set; }
    
    //보상정보 열기
    public Button sp_btn_OpenInfo { get; set; }

    //보상없음
    public Text sp_txt_NonRewardText { get; set; }

    //=================================
    //보상에 나갈 UI오브젝트
    List<GameObject> RewardUIObj = new List<GameObject>();
    /// <summary>
    /// init adds the objects, icons and counts in the same order, so index i in each list is the
    /// same slot. The number of objects caps how many rewards can be drawn.
    /// </summary>
    public GameObject sp_obj_RankingReward01 { get; set; }
    public GameObject sp_obj_RankingReward02 { get; set; }
    //보상 아이콘
    List<Image> RewardItemIcon = new List<Image>();
    public Image sp_img_RewardIcon01 { get; set; }
    public Image sp_img_RewardIcon02 { get; set; }
    //보상 개수
    List<Text> RewardItemCount = new List<Text>();
    //x 10
    public Text sp_txt_RewardCount01 { get; set; }
    public Text sp_txt_RewardCount02 { get; set; }
    //End========================

    //획득완료
    public GameObject sp_obj_Complete { get; set; }
    public Text sp_txt_RewardBtnTitle { get; set; }	   

    //보상정보
    List<RankingRewawrdInfo> RewardInfoList;
    /// <summary>
    /// Kept from the last SetRewardList call, so that activation and the info button can use them
    /// again.
    /// </summary>
    int EpisodeID;
    PlayerData.UserPrevRankinfInfo MyRankingInfo;
    RankingTableMgr.RankingType RankingType;
    RankingTableMgr.RankingRewardType RankingRewardType;
    //=================================
    public override void init()
    {
        RewardUIObj.Add(this.sp_obj_RankingReward01);
        RewardUIObj.Add(this.sp_obj_RankingReward02);

        RewardItemIcon.Add(this.sp_img_RewardIcon01);
        RewardItemIcon.Add(this.sp_img_RewardIcon02);
        
        RewardItemCount.Add(this.sp_txt_RewardCount01);
        RewardItemCount.Add(this.sp_txt_RewardCount02);
    }

    /// <summary>
    /// Redraws from the stored fields; if nothing was stored yet, they are still at their defaults.
    /// </summary>
    public override void OnListItemActivated()
    {        
        //데이터 초기화
        SetRewardList(RewardInfoList, MyRankingInfo, RankingType, RankingRewardType);
    }
    #region IListItem members
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        // Buttons are routed by GameObject name, so a renamed object no longer matches this case.
        switch (go.name)
        {

            case "sp_btn_OpenInfo":
                //순위정보 
                if(RankingType == RankingTableMgr.RankingType.Friend)
                {
                    // Only Friend rankings open the friend popup; every other ranking type opens
                    // the total popup. Both pass the stored reward type and rank info, and their
                    // callbacks do nothing.
                    StageMgr.instance.OpenPopup("StagePopupFriendRankDetail", Hash("Type", this.RankingRewardType, "RankInfo", MyRankingInfo), (str)=> { }, false);
                }
                else
                {
                    StageMgr.instance.OpenPopup("StagePopupTotalRankDetail", Hash("Type", this.RankingRewardType, "RankInfo", MyRankingInfo), (str) => { }, false);
                }
                        
                
                break;
        }
    }
    #endregion

    

    public void SetRewardList(List<RankingRewawrdInfo> info, PlayerData.UserPrevRankinfInfo MyInfo, RankingTableMgr.RankingType rankingType, RankingTableMgr.RankingRewardType rankingRewardType)
    {
        RewardInfoList = info;        
        // The episode comes from MyInfo rather than from the reward list, so MyInfo must always be
        // supplied.
        EpisodeID = MyInfo.EpisodeID;        
        MyRankingInfo = MyInfo;

        RankingType = rankingType;
        RankingRewardType = rankingRewardType;

        bool IsClickBtn = false;
        bool IsNoneReward = true;

        // Without an info button assigned, nothing in the row is refreshed.
        if (sp_btn_OpenInfo != null)
        {
            if (RewardInfoList != null)
            {
                //아이템 보상 우선으로 보여줌
                for (int i = 0; i < RewardInfoList.Count; i++)
                {
                    // With three rewards and two slots, the first two are drawn and the third only
                    // sets the flags. So even a reward that cannot be drawn makes the button
                    // clickable.
                    if (RewardUIObj.Count > i)
                    {
                        RewardUIObj[i].SetActive(true);
                        RewardItemIcon[i].sprite = DataMgr.instance.GetSprite(ItemTableMgr.instance.GetItemData(RewardInfoList[i].ItemId).Icon);
                        RewardItemCount[i].text = string.Format(" X {0}", RewardInfoList[i].Number);
                    }
                    
                    IsClickBtn = true;
                    IsNoneReward = false;
                }
                
                //나머지들은 꺼준다.
                for (int i = RewardInfoList.Count; i < RewardUIObj.Count; i++)
                {
                    // With one reward, this hides slot 1 so an old reward from a reused row does
                    // not remain.
                    RewardUIObj[i].SetActive(false);
                }

                // The row is locked when the value returned for this episode is below the episode
                // ID. When the list is null this step is skipped, and the lock keeps its previous
                // state.
                int OpenEpisode = PlayerData.instance.OpenEpisodeCheck(EpisodeID);
                sp_obj_Lock.SetActive(OpenEpisode < EpisodeID);
            }            


            // The message is chosen from the lock state even when the text is hidden.
            sp_txt_NonRewardText.gameObject.SetActive(IsNoneReward);
            //IsNoneReward = false 면 보상이 있다
            if (sp_obj_Lock.activeSelf)
                sp_txt_NonRewardText.text = LocalizationMgr.GetMessage(10949);
            else
                sp_txt_NonRewardText.text = LocalizationMgr.GetMessage(10948);

            sp_btn_OpenInfo.interactable = IsClickBtn;
            //보상받기
            sp_txt_RewardBtnTitle.text = LocalizationMgr.GetMessage(10963);

            //UI구성======
            sp_txt_EpName.text = LocalizationMgr.GetMessage(10950, EpisodeID);

            //획득완료            
            bool IsAbleReward = false;

            switch (rankingType)
            {
                case RankingTableMgr.RankingType.Friend:
                    // Each pair of ranking type and reward type reads its own PlayerData flag,
                    // where "Y" means the reward is available. Any other combination leaves
                    // IsAbleReward false.
                    if (rankingRewardType == RankingTableMgr.RankingRewardType.Daily && PlayerData.instance.m_AbleDailyFriendRankReward == "Y")
                    {
                        IsAbleReward = true;
                    }
                    else if (rankingRewardType == RankingTableMgr.RankingRewardType.Weekly && PlayerData.instance.m_AbleWeeklyFriendRankReward == "Y")
                    {
                        IsAbleReward = true;
                    }
                    break;

                case RankingTableMgr.RankingType.Total:
                    if (rankingRewardType == RankingTableMgr.RankingRewardType.Daily && PlayerData.instance.m_AbleDailyTotalRankReward == "Y")
                    {
                        IsAbleReward = true;
                    }
                    else if (rankingRewardType == RankingTableMgr.RankingRewardType.Weekly && PlayerData.instance.m_AbleWeeklyTotalRankReward == "Y")
                    {
                        IsAbleReward = true;
                    }
                    break;
            }            

            //순위가 없을 경우에 IsNoneReward에 의해서 보상정보가 사라지게 됨
            //그렇기 때문에 IsClickBtn의 값을 보고 있음
            sp_obj_Complete.SetActive(IsAbleReward && IsClickBtn);            
        }
    }

    
}
