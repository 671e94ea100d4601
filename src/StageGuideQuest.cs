/*
 * Shows the player's current guide quest in a popup and lets them either claim its reward or jump
 * to the screen where it is done. On open, the guide quest definitions are reloaded before
 * CheckNowQuest runs, because CheckNowQuest looks quests up in them. CheckNowQuest picks the first
 * open, unrewarded user quest. It may first send an UpdateQuest request, then calls SetQuestInfo
 * to fill the texts and reward slots and to pick the reward or move button. A reward click
 * completes the quest on the server and opens a reward popup whose "Yes" result re-runs the check
 * to show the next quest. A move click only records a target and sets PopupOpen; Update acts on it
 * on a later frame.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;

#endregion

public class StageGuideQuest : Stage, IListener
{
    private TextType m_NowTextType;
    /// <summary>
    /// Guide quest definitions, replaced on every open; CheckNowQuest finds entries here by Id, so
    /// this must be loaded before that call.
    /// </summary>
    private List<QuestInfo> m_QuestList;
    /// <summary>
    /// The quest currently displayed, set only in SetQuestInfo; the button handlers and Update
    /// dereference it, so they rely on a quest having been shown.
    /// </summary>
    private QuestInfo NowQuestInfo;
    /// <summary>
    /// Copy of the displayed quest's rewards, rebuilt by SetQuestInfo; the reward callback reads
    /// entries 0 and 1 from it to build the message.
    /// </summary>
    private List<QuestRewardInfo> listRewardInfo = new List<QuestRewardInfo>();

    #region Outlook Variable

    public GameObject sp_obj_tutorial_Image_Balloon { get; set; }

    public GameObject sp_obj_ScrollView { get; set; }
    public Text sp_txt_QuestName { get; set; }
    public Text sp_txt_QuestAchievement { get; set; }
    public Text sp_txt_Title { get; set; }
    public GameObject sp_obj_RewardBtn { get; set; }
    public GameObject sp_obj_MovedBtn { get; set; }
    public Text sp_txt_RewardBtnTitle { get; set; }
    public Text sp_txt_MoveBtnTitle { get; set; }
    public Text sp_txt_Contents { get; set; }
    public Image sp_img_Reward1 { get; set; }
    public Text sp_txt_RewardText1 { get; set; }
    public Image sp_img_Reward2 { get; set; }
    public Text sp_txt_RewardText2 { get; set; }
    public GameObject sp_obj_GuideBg { get; set; }
    public GameObject sp_obj_RewardBg { get; set; }
    public GameObject sp_obj_Complete { get; set; }
    public Text sp_txt_CompleteTitle { get; set; }

    private enum GuideOnPopupName
    {
        StageGuideQuest,
        StageBasicPopup,
        StageLoadingIndicator,
        MAX
    }

    private enum TextType
    {
        OnlyText,
        UpImageOn,
        DownImageOn,
        AllImageOn
    }

    #endregion

    /// <summary>
    /// Returns true for every event without reading eventName or data.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }

    /// <summary>
    /// Sets the fixed labels once, registers with ListenerManager and caches the reward button's
    /// Button component.
    /// </summary>
    public override void init()
    {
        LocalInit();
        MonoSingleton<ListenerManager>.instance.AddListener(this);
        RrwardBtn = sp_obj_RewardBtn.GetComponent<Button>();
    }

    /// <summary>
    /// The callback is stored before CheckNowQuest, which may close the popup at once when no guide
    /// quest qualifies.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        m_QuestList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);

        // Check_Quest
        CheckNowQuest();

        // 튜토리얼 중일 때 퀘스트 열면 튜토리얼 대기상태 멈춤
        if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
        {
            // Sent only while a tutorial step is active.
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("GuideQuestOpen");
        }
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    protected override void setVariable()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // Reports "No" to the opener after closing.
            case "Button_Close":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                    PopupCallback("No");
                break;
            case "sp_obj_RewardBtn": // 보상 받기.
                // 패킷 날림.
                MonoSingleton<PlayerDataMgr>.instance.CompleteQuest(NowQuestInfo.Type.ToString(), NowQuestInfo.Id,
                    (p, success) =>
                    {
                        if (success)
                        {
                            GAHelper.GALogEvent(GAHelper.GAEventCategory.Quest, "GetReward", NowQuestInfo.Type.ToString(), NowQuestInfo.Id);

                            // type1 takes the first reward's name and type2 the second's; with
                            // more than two rewards, each later name overwrites type2.
                            var text = string.Empty;
                            var type1 = string.Empty;
                            var type2 = string.Empty;
                            for (int i = 0; i < listRewardInfo.Count; i++)
                            {
                                string title;
                                // A reward with IsGacha equal to 1 is named from the gacha table,
                                // any other from the item table; a missing entry gives an empty
                                // name.
                                if (listRewardInfo[i].IsGacha == 1)
                                {
                                    var info = MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(listRewardInfo[i].ItemId);
                                    title = info != null ? info.Name : string.Empty;
                                }
                                else
                                {
                                    var info = MonoSingleton<ItemTableMgr>.instance.GetItemData(listRewardInfo[i].ItemId);
                                    title = info != null ? info.Name : string.Empty;
                                }

                                if (i == 0)
                                    type1 = title;
                                else
                                    type2 = title;
                            }

                            // An empty type2 picks the one-reward message 50082, which also
                            // happens when the second reward's table entry is missing; otherwise
                            // 50088 takes both names and counts.
                            if (type2 == string.Empty)
                                text = LocalizationMgr.GetMessage(50082, type1, listRewardInfo[0].Number);
                            else
                                text = LocalizationMgr.GetMessage(50088, type1, listRewardInfo[0].Number, type2, listRewardInfo[1].Number);
                         
                            // Only a "Yes" result re-runs CheckNowQuest, so the popup moves on to
                            // the next guide quest or closes if none is left.
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageQuestGetReward", UTIL.Hash("QuestInfo", NowQuestInfo), str =>
                            {
                                if (str == "Yes")
                                {
                                    CheckNowQuest();
                                }
                            });
                        }
                    });
                break;
            case "sp_obj_MovedBtn": // 이동 버튼.
                // Null이면 팝업만 닫기.
                if (string.IsNullOrEmpty(NowQuestInfo.LinkedPopup_LobbyIcon))
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                }
                else
                {
                    // Reset first so a value from an earlier click never carries over; targets not
                    // matched below, or whose postcondition doesn't match, open with null.
                    PopupHash = null;
                    switch (NowQuestInfo.LinkedPopup_LobbyIcon)
                    {
                        case "StageShop":
                            PopupHash = UTIL.Hash("Type", "Draw"); // 상점 일때, 뽑기 화면으로 연다.
                            break;
                        case "StageFriend":
                            PopupHash = UTIL.Hash("Type", StageFriend.FriendsItemType.Nomal); // 일반 친구 화면.  
                            break;
                        case "StageEpisodeMapAdv":
                            if (NowQuestInfo.Postcondition.Type == QuestTableMgr.PostconditionType.ShowObtainableItems) // 던전 입장 아이템 획득 화면
                                PopupHash = UTIL.Hash("Type", "RewardPopup");
                            break;
                        case "StageSetCharacter":
                            if (NowQuestInfo.Postcondition.Type == QuestTableMgr.PostconditionType.BuyCharacter) // 캐릭터 구매
                                PopupHash = UTIL.Hash("Type", "BuyGuide", "Id", NowQuestInfo.Postcondition.Id);
                            break;
                        case "StageOption":
                            if (NowQuestInfo.Postcondition.Type == QuestTableMgr.PostconditionType.ChangeNickName) // 닉네임 변경
                                PopupHash = UTIL.Hash("Type", "ChangeNickName");
                            break;
                    }
                    // The linked screen is opened by Update on a later frame, not here.
                    this.PopupOpen = true;
                }
                break;
        }
    }

    /// <summary>
    /// Runs every frame. While the lobby is in tag UI mode, this popup closes itself whenever it is
    /// the current popup.
    /// </summary>
    private void Update()
    {
        if (StageLobby.instance.IsOnTagUiMode)
        {
            if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageGuideQuest")
            {
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
            }
        }

        if (this.PopupOpen)
        {
            // The guide popup is closed before the linked screen is opened.
            MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
            // A target of "StageLobby" only closes the guide popup.
            if (NowQuestInfo.LinkedPopup_LobbyIcon != "StageLobby")
            {
                // Any of the three treasure targets first ensures StageSetTreasure is open,
                // opening it only if it is not already current.
                if (NowQuestInfo.LinkedPopup_LobbyIcon == "StageSetTreasureBook"
                    || NowQuestInfo.LinkedPopup_LobbyIcon == "StageEnhanceTreasure"
                    || NowQuestInfo.LinkedPopup_LobbyIcon == "StageEvolveTreasure")
                {
                    if(MonoSingleton<StageMgr>.instance.CurPopupName != "StageSetTreasure")
                    {
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageSetTreasure", null, (str)=> { });
                    }
                }
                else
                {
                    // Every other target is reported to UserBehaviorMgr as a StageOpen behavior
                    // carrying the target name.
                    MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, NowQuestInfo.LinkedPopup_LobbyIcon);
                }

                // "StageQuest" switches the current stage. Every other target, the treasure ones
                // included, is opened as a popup with PopupHash, so a treasure target can end up
                // with StageSetTreasure and the named popup both opened.
                if (NowQuestInfo.LinkedPopup_LobbyIcon == "StageQuest")
                {
                    MonoSingleton<StageMgr>.instance.SetCurStage(NowQuestInfo.LinkedPopup_LobbyIcon);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup(NowQuestInfo.LinkedPopup_LobbyIcon, PopupHash, str => { });
                }
            }
            // Cleared so each move click is acted on only once.
            this.PopupOpen = false;
        }
    }

    #region CustomFuntion

    private bool PopupOpen = false;
    private Hashtable PopupHash = null;
    private Button RrwardBtn;

    /// <summary>
    /// Walks the user's guide quests in list order and stops at the first one that passes
    /// CheckOpenLimit and whose IsTakeReward is not 1, even if no definition is found for it. If no
    /// quest was shown, the popup closes.
    /// </summary>
    private void CheckNowQuest()
    {
        List<PlayerData.UserQuest> UserQuestList = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);
        bool bClearQuest = false;

        for (int i = 0; i < UserQuestList.Count; i++)
        {
            var bQuest = MonoSingleton<PlayerData>.instance.CheckOpenLimit(UserQuestList[i].QuestId);
            if (bQuest)
            {
                if (UserQuestList[i].IsTakeReward != 1)
                {
                    // The UpdateQuest callback below also reads UserQuestList[i]; it still refers
                    // to this entry because the loop breaks right after, leaving i unchanged.
                    QuestInfo Info = m_QuestList.Find(item => item.Id == UserQuestList[i].QuestId);
                    if (Info != null)
                    {
                        //서버에 패치가 밀림(앞 길드 퀘스트 완료한 경우 다음 단계 퀘스트 즉시 완료 )
                        //클라에서 막을 수 있는 조건은 막음 얘외처리 함수에서 true를 던지면 서버에 조건이 맞춰지기 전까지 UI에 펑션을 호출하지 않음
                        var CheckGuide = ExceptionCheckGuide(Info, UserQuestList[i]);
                        // True means the client already sees the condition met. The postcondition
                        // is sent as a behavior, and the quest is shown only after the server
                        // accepts it; on failure nothing is filled in, yet bClearQuest keeps the
                        // popup open.
                        if (CheckGuide)
                        {
                            List<UserBehavior> listBehavior = new List<UserBehavior>();
                            listBehavior.Add(new UserBehavior(Info.Postcondition.Type, Info.Id, Info.Postcondition.Id, Info.Postcondition.Value));
                            MonoSingleton<PlayerDataMgr>.instance.UpdateQuest(listBehavior,
                                (p, success) =>
                                {
                                    if (success)
                                    {
                                        SetQuestInfo(Info, UserQuestList[i]);
                                    }
                                }, true);
                        }
                        else
                        {
                            SetQuestInfo(Info, UserQuestList[i]);
                        }
                        bClearQuest = true;
                    }
                    // Reached for the first qualifying quest even when its definition is missing;
                    // in that case bClearQuest stays false and the popup closes.
                    break;
                }
            }
        }

        if (!bClearQuest)
        {
            MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
        }
    }

    /// <summary>
    /// Fills the popup for one quest and chooses the button from the quest's progress.
    /// </summary>
    private void SetQuestInfo(QuestInfo Info, PlayerData.UserQuest UserInfo)
    {
        NowQuestInfo = Info;

        // 퀘스트명
        sp_txt_QuestName.text = Info.Name;
        // quest_achievement
        sp_txt_Title.text = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, Info.Id, 0);
        // 설명.
        sp_txt_Contents.text = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, Info.Id, 1);

        // perc
        float perc = (float)UserInfo.Value / (float)Info.Postcondition.Value;
        listRewardInfo.Clear();
        // Each reward slot is shown only if that reward exists. Icons are always looked up in the
        // item table, and when no item is found the previous sprite stays.
        sp_img_Reward1.gameObject.SetActive((Info.ListQuestReward.Count > 0));
        if (sp_img_Reward1.gameObject.activeSelf)
        {
            ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(Info.ListQuestReward[0].ItemId);
            if (item != null) sp_img_Reward1.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
            sp_txt_RewardText1.text = Info.ListQuestReward[0].Number.ToString();
        }
        sp_img_Reward2.gameObject.SetActive((Info.ListQuestReward.Count > 1));
        if (sp_img_Reward2.gameObject.activeSelf)
        {
            ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(Info.ListQuestReward[1].ItemId);
            if (item != null) sp_img_Reward2.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
            sp_txt_RewardText2.text = Info.ListQuestReward[1].Number.ToString();
        }

        // Refilled after the Clear above so the reward handler sees only this quest's rewards.
        if (Info.ListQuestReward != null)
            listRewardInfo.AddRange(Info.ListQuestReward);
        ActiveBtn(perc >= 1f);
    }

    /// <summary>
    /// Counts lines by turning newlines into ';' and splitting, so semicolons in the text count as
    /// line breaks too. Each line takes 35 units off a base of 170 for the balloon's bottom offset:
    /// 3 lines give 65, and 6 give -40. Scrolling is enabled only above 11 pieces.
    /// </summary>
    private void SetTextSize()
    {
        var str = sp_txt_Contents.text;
        str = str.Replace("\n", ";");
        var strList = str.Split(';');
        int ctFont = 35 * strList.Length;

        var size = sp_obj_tutorial_Image_Balloon.GetComponent<RectTransform>();
        size.offsetMin = Vector2.right * size.offsetMin.x + Vector2.up * (170 - ctFont);

        sp_obj_ScrollView.GetComponent<ScrollRect>().enabled = strList.Length > 11;
    }

    /// <summary>
    /// The reward button, its background and the complete marker are shown together; the move
    /// button is always in the opposite state.
    /// </summary>
    private void ActiveBtn(bool IsOn)
    {
        sp_obj_RewardBtn.SetActive(IsOn);
        sp_obj_RewardBg.SetActive(IsOn);
        sp_obj_Complete.SetActive(IsOn);
        sp_obj_MovedBtn.SetActive(!IsOn);
    }

    private void LocalInit()
    {
        sp_txt_QuestAchievement.text = LocalizationMgr.GetMessage(12105);
        sp_txt_RewardBtnTitle.text = LocalizationMgr.GetMessage(12104);
        sp_txt_MoveBtnTitle.text = LocalizationMgr.GetMessage(12103);
        sp_txt_CompleteTitle.text = LocalizationMgr.GetMessage(12106);
    }

    /// <summary>
    /// Returns true when local player data already satisfies the quest's postcondition but the
    /// server does not yet report the quest as completable. It returns false as soon as the server
    /// does report it completable, and for any type not listed below.
    /// </summary>
    private bool ExceptionCheckGuide(QuestInfo Info, PlayerData.UserQuest UserInfo)
    {
        //클라에서 패치가 밀림(앞 길드 퀘스트 완료한 경우 다음 단계 퀘스트 즉시 완료 )
        //클라에서 막을 수 있는 조건은 막음 얘외처리 함수에서 true를 던지면 서버에 조건이 맞춰지기 전까지 UI에 펑션을 호출하지 않음

        if (MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(Info.Id))
            return false;

        // 닉네임.
        if (Info.Postcondition.Type == QuestTableMgr.PostconditionType.ChangeNickName && Info.Type == QuestTableMgr.Quest_Type.Guide)
        {
            // Met once the nickname has been changed at least once.
            if (MonoSingleton<PlayerData>.instance.m_NumChangeNickName>0)
            {
                return true;
            }
        }
        // 캐릭터 구매 (뽑기로만 가능)
        else if (Info.Postcondition.Type == QuestTableMgr.PostconditionType.BuyCharacter && Info.Type == QuestTableMgr.Quest_Type.Guide)
        {
            // Met when the player owns the character with the postcondition Id.
            if (MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(Info.Postcondition.Id) != null)
            {
                return true;
            }
        }
        // 캐릭터 세팅
        else if (Info.Postcondition.Type == QuestTableMgr.PostconditionType.SelectCharacter && Info.Type == QuestTableMgr.Quest_Type.Guide)
        {
            // Id 0 requires the count of non-null relay slots to equal the postcondition value
            // exactly; any other Id requires that character to be in a relay slot.
            if (Info.Postcondition.Id == 0)
            {
                if (MonoSingleton<PlayerData>.instance.m_RelayCharacterList.FindAll(item => item != null).Count == Info.Postcondition.Value)
                    return true;
            }
            else
            {
                var list = MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Find(item => item != null && item.ItemId == Info.Postcondition.Id);
                if (list != null)
                {
                    return true;
                }
            }
        }
        // 리그전 1회 클리어.
        else if (Info.Postcondition.Type == QuestTableMgr.PostconditionType.EpisodeClear && Info.Type == QuestTableMgr.Quest_Type.Guide)
        {
            // Met when quest 20115 is either cleared or completable, regardless of this quest's
            // own Id.
            if(MonoSingleton<PlayerData>.instance.IsClearQuest(20115) || MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(20115)) 
            {
                return true;
            }
        }
        return false;
    }

    #endregion
}
