/*
 * Runs the game's lobby screen. It binds the lobby UI, keeps the top bar, stamina hearts and alarm
 * badges current, and routes each lobby button click by GameObject name to a popup or action. It
 * also edits relay (tag) characters in a selection mode. init runs once to bind UI and register
 * for events, OnStageActivated runs each time the lobby is shown and asks the server for lobby
 * data, and loop and Update tick every frame. Popups that should appear on entry are flagged
 * NeedToOpen by CheckOpenPopup or CheckEvolveCompleteBuddy; loop_manageToOpenPopup then opens them
 * one at a time, in a fixed priority, and only while no other popup is open. Relay edits are
 * snapshotted in OldChoiceCharacterIDs when the selection UI opens, and ChoiceCharacter sends them
 * to the server only when the selection differs from that snapshot or a slot was deleted.
 */
using RennoTro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using static CustomNetwork;
using DG.Tweening;
using ZenvoMex;
using static ZenvoMex.HttpNetwork;

public class StageLobby : Stage, IListener
{
    #region[public enum]
    /// <summary>
    /// Guide and Review index m_EventIcon, and Max is only the loop bound in UpDateUserLobbyInfo. A
    /// new icon type must go before Max and be registered in LobbyInit, because SetLobbyEventIcon
    /// skips types missing from m_EventIcon.
    /// </summary>
    public enum EventIconType
    {
        Guide = 0,
        Review,
        Max
    }

    /// <summary>
    /// The three relay positions. ActiveTagUIMode picks one from the name of the plus button that
    /// opened the selection UI.
    /// </summary>
    public enum SelectTagCharacter
    {
        Runner1 = 0,
        Runner2,
        Runner3,
    }

    /// <summary>
    /// Slot being edited while the tag selection UI is open; it is written only when that UI opens.
    /// </summary>
    public SelectTagCharacter m_NowSelectTagCharacter = SelectTagCharacter.Runner1;

    /// <summary>
    /// Each value is a pixel width limit. GetSortStringInfo starts a new line once the Text's
    /// preferredWidth exceeds the number, and SetTextEmpty picks the continuation indent from the
    /// same value. Because the numbers double as widths, two members given the same number would
    /// become aliases and fall into the same switch case.
    /// </summary>
    public enum SortStringTextSize
    {
        TresureSlot = 139,
        TreasureDetail = 350,
        TreasureDetailBook = 349,
        TreasureEnhance = 380,
        TreasureEvolve = 330,
        TreasureEnhanceResult = 448,
        TreasureSelect = 325,
        TreasureMulti =378,
    }
    #endregion
    public GameObject camera_displayedCharacter;
    /// <summary>
    /// Holds at most one link: the web view address of the current review event quest.
    /// SetLobbyEventIcon refills it and GetReVeiwURL hands it out.
    /// </summary>
    private List<string> ReViewEventWebViewURL = new List<string>();
    private GameObject displayedCharacterParent;
    /// <summary>
    /// Instantiated common effects keyed by prefab name, filled lazily by
    /// GetEffect_NeedToCommonEffect_Handler.
    /// </summary>
    private Dictionary<string, GameObject> m_CommonEffect = new Dictionary<string, GameObject>();
    private GridLayoutGroup BottomButtonGroup;
    /// <summary>
    /// Maps notice type names to alarm badge objects. SetNotice builds it and UINotificationMgr's
    /// handler receives it whenever badges are redrawn.
    /// </summary>
    public Dictionary<string, GameObject> m_NoticeDic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Id of the event quest last examined by SetLobbyEventIcon for the review icon.
    /// </summary>
    private int NowEventQuestId = 0;
    /// <summary>
    /// Foreground sub UI located in LobbyInit. OpenUserBevaior hides it for every popup except the
    /// character screen.
    /// </summary>
    public GameObject m_FowardUI;
    /// <summary>
    /// Heart images in display order; heart i is active when i is below the current stamina.
    /// </summary>
    private List<GameObject> HeartImgList = new List<GameObject>();
    private ListItemManager<ListItemSetMyCharacter> m_CharacterList = new ListItemManager<ListItemSetMyCharacter>();
    private CharacterVoiceMgr CharacterVoice = new CharacterVoiceMgr();
    /// <summary>
    /// True while a stamina refill countdown runs; Update then redraws the timer every frame
    /// through SetHeartInfo(true).
    /// </summary>
    public bool SteminaOnCoolTime = false;
    /// <summary>
    /// Moment the next stamina point is due, set by StaminaCountAdd from the last refill time.
    /// </summary>
    private DateTime SteminaTotalTime;
    /// <summary>
    /// Remaining seconds recorded on the first countdown frame; reset to 0 whenever stamina is
    /// recounted at max or in offline mode.
    /// </summary>
    private double OldTime = 0f;
    private UnityEngine.Font EngTiTleFont;
    private UnityEngine.Font KoreanTitleFont;
    private GameObject commoneffectParent;
    private Animator SnailAnim;
    private Animator CandleAnim;
    private Animator RightBtnAnim;
    private Animator TagUIModeAnim;
    private float SnailAnimCount = 0;
    private float CandleAnimCount = 0;
    /// <summary>
    /// True once the candle animation has scheduled its next run, so UpDateUserLobbyInfo does not
    /// start a second candle and snail loop on every server refresh.
    /// </summary>
    private bool AnimCheck = false;
    private bool ActiveCharacter = false;
    /// <summary>
    /// Selection snapshot taken when the tag UI first opens. Entries 0..n-1 hold relay slot item
    /// ids (0 for an empty slot) and entry 2 holds the active character id, so with two relay slots
    /// it reads [slot0, slot1, active]. An empty list makes ChoiceCharacter treat the selection as
    /// changed.
    /// </summary>
    private List<int> OldChoiceCharacterIDs = new List<int>();
    /// <summary>
    /// Lobby event icons by type, registered in LobbyInit.
    /// </summary>
    private Dictionary<EventIconType, Image> m_EventIcon = new Dictionary<EventIconType, Image>();
    /// <summary>
    /// True while the relay selection UI is open. GetRunnernumber then reads the active character
    /// from Active_CharacterController instead of the saved character uid, and ChoiceCharacter sets
    /// it back to false when it finishes.
    /// </summary>
    public bool IsOnTagUiMode = false;
    /// <summary>
    /// Set when a relay slot is cleared with a delete button; nothing in this class resets it.
    /// </summary>
    public bool ChangeTagCharacter = false;
    public bool popupopenBtnClick = false;
    /// <summary>
    /// When true, the next StopEnterLobby call skips the lobby request once and resets the flag.
    /// </summary>
    public bool quitPopupOpen = false;
    /// <summary>
    /// Gate for loop_manageToOpenPopup. CheckOpenPopup or CheckEvolveCompleteBuddy set it after
    /// flagging popups, and the queue clears it again once its tracked steps are all Closed.
    /// </summary>
    public bool didFinishToCheckOpenPopup = false;
    /// <summary>
    /// While true, GuideNotice reports nothing to show.
    /// </summary>
    public bool inGameReady = false;
    /// <summary>
    /// Set once SetLobbyEventIcon finds no open guide quest under relay type 1; from then on
    /// OnStageActivated shows the ad reward icon.
    /// </summary>
    bool didCompleteGuideQuest = false;
    /// <summary>
    /// Static, so the value is shared by every lobby instance. The TutorialEnd event sets it, and
    /// the popup queue clears it once drained. While it is set, EnterLobby does not queue the
    /// evolve buddy popup.
    /// </summary>
    static public bool tutorialEnd = false;

    /// <summary>
    /// Life cycle of each queued startup popup. A step is NeedToOpen when flagged, Opening once
    /// loop_manageToOpenPopup has requested it, and Closed after its callback reports the close. A
    /// step left in Opening keeps every lower-priority step waiting.
    /// </summary>
    public enum enumOpenPopupStep
    {
        NeedToOpen = 0,
        Opening,
        Closed
    }
    /// <summary>
    /// One step per startup popup. All start Closed, so nothing opens until a check flags them.
    /// </summary>
    public enumOpenPopupStep popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.Closed;
    public enumOpenPopupStep popupStep_StageAttendance = enumOpenPopupStep.Closed;
    public enumOpenPopupStep popupStep_StageWebView = enumOpenPopupStep.Closed;
    public enumOpenPopupStep popupStep_StageImageNotice = enumOpenPopupStep.Closed;
    public enumOpenPopupStep popupStep_StageEventBM = enumOpenPopupStep.Closed;
    public enumOpenPopupStep popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.Closed;
    /// <summary>
    /// The sp_ properties hold lobby UI references that init and the other methods use without null
    /// checks. SetButtonGoogleAndFacebook and SetButtonFacebookOFF repoint the scroll and alarm
    /// ones to a platform variant at run time.
    /// </summary>
    public Text sp_txt_cash
    {
        get;
        set;
    }

    public Text sp_txt_coin
    {
        get;
        set;
    }

    public Text sp_txt_stamina
    {
        get;
        set;
    }

    public Text sp_txt_playerlevel
    {
        get;
        set;
    }

    public GameObject sp_obj_ButtonList
    {
        get;
        set;
    }

    public GameObject sp_obj_RightAlarm
    {
        get;
        set;
    }

    /// <summary>
    /// Repointed by SetButtonGoogleAndFacebook to the Google or facebook variant, so SetNotice has
    /// to run after that call to register the visible badge.
    /// </summary>
    public GameObject sp_obj_MailAlarm
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendsAlarm
    {
        get;
        set;
    }


    public GameObject sp_obj_MailAlarm_Google
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendsAlarm_Google
    {
        get;
        set;
    }

    public GameObject sp_obj_QuestAlarm
    {
        get;
        set;
    }

    public GameObject sp_obj_CharacterAlarm
    {
        get;
        set;
    }

    public GameObject sp_obj_TreasureAlarm
    {
        get;
        set;
    }

    public GameObject sp_obj_ItemAlarm
    {
        get;
        set;
    }

    public GameObject sp_obj_ShopAlarm
    {
        get;
        set;
    }

    public GameObject sp_obj_GuideAlarm
    {
        get;
        set;
    }

    public GameObject sp_obj_GuideOn
    {
        get;
        set;
    }

    public Text sp_txt_EpisordId
    {
        get;
        set;
    }

    public Text sp_txt_ExpPersent
    {
        get;
        set;
    }

    public Image sp_img_Gage
    {
        get;
        set;
    }

    public GameObject sp_obj_InviteBtn
    {
        get;
        set;
    }

    public GameObject sp_obj_Heart01
    {
        get;
        set;
    }

    public GameObject sp_obj_Heart02
    {
        get;
        set;
    }

    public GameObject sp_obj_Heart03
    {
        get;
        set;
    }

    public GameObject sp_obj_Heart04
    {
        get;
        set;
    }

    public GameObject sp_obj_Heart05
    {
        get;
        set;
    }

    public Text sp_txt_FriendsInviteTitle
    {
        get;
        set;
    }

    /// <summary>
    /// Also repointed to a platform variant. ActiveRightScrollArrowBtn toggles whichever variant is
    /// current.
    /// </summary>
    public GameObject sp_obj_ScrollUpBtnObj
    {
        get;
        set;
    }

    public GameObject sp_obj_ScrollDownBtnObj
    {
        get;
        set;
    }

    public GameObject sp_obj_ScrollUpBtnObj_Google
    {
        get;
        set;
    }

    public GameObject sp_obj_ScrollDownBtnObj_Google
    {
        get;
        set;
    }

    public GameObject sp_obj_ScrollUpBtnObj_facebook
    {
        get;
        set;
    }

    public GameObject sp_obj_ScrollDownBtnObj_facebook
    {
        get;
        set;
    }

    public GameObject sp_obj_MailAlarm_facebook
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendsAlarm_facebook
    {
        get;
        set;
    }

    public GameObject sp_obj_ScrollUpBtnObj_facebook_ios
    {
        get;
        set;
    }

    public GameObject sp_obj_ScrollDownBtnObj_facebook_ios
    {
        get;
        set;
    }

    public GameObject sp_obj_MailAlarm_facebook_ios
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendsAlarm_facebook_ios
    {
        get;
        set;
    }

    public GameObject sp_obj_SelectCharacterUI
    {
        get;
        set;
    }

    public GameObject sp_obj_CharHolder
    {
        get;
        set;
    }

    public Image sp_img_EmptyRun3
    {
        get;
        set;
    }

    public Image sp_img_EmptyRun2
    {
        get;
        set;
    }

    public GameObject sp_obj_TagCharDelete2
    {
        get;
        set;
    }

    public GameObject sp_obj_TagCharDelete3
    {
        get;
        set;
    }

    public Image sp_img_TagPlusBtnObj2
    {
        get;
        set;
    }

    public Image sp_img_TagPlusBtnObj3
    {
        get;
        set;
    }

    public GameObject sp_obj_Arrow01
    {
        get;
        set;
    }

    public GameObject sp_obj_Arrow02
    {
        get;
        set;
    }

    public GameObject sp_obj_Arrow03
    {
        get;
        set;
    }

    public Button sp_btn_CashPlusBtn
    {
        get;
        set;
    }

    public Image sp_img_GuideIcon
    {
        get;
        set;
    }

    public Image sp_img_EventIcon
    {
        get;
        set;
    }

    public GameObject sp_obj_Snail
    {
        get;
        set;
    }

    public GameObject sp_obj_Candle
    {
        get;
        set;
    }

    public GameObject sp_obj_RightObj
    {
        get;
        set;
    }

    public GameObject sp_obj_RightObj_Google
    {
        get;
        set;
    }

    public GameObject sp_obj_TagUIMode
    {
        get;
        set;
    }

    public GameObject sp_obj_RightObj_facebook_off
    {
        get;
        set;
    }

    public GameObject sp_obj_RightObj_facebook_off_ios
    {
        get;
        set;
    }

    public GameObject sp_obj_LockRealy2
    {
        get;
        set;
    }

    public GameObject sp_obj_LockRealy3
    {
        get;
        set;
    }

    public Text sp_txt_LockRealyText2
    {
        get;
        set;
    }

    public Text sp_txt_LockRealyText3
    {
        get;
        set;
    }

    public GameObject sp_obj_ChooseBox02
    {
        get;
        set;
    }

    public GameObject sp_obj_ChooseBox03
    {
        get;
        set;
    }

    public GameObject sp_obj_GuideDia
    {
        get;
        set;
    }

    public Image sp_img_Image_LobbyBg
    {
        get;
        set;
    }

    public Text sp_txt_ChooseText01
    {
        get;
        set;
    }

    public Text sp_txt_ChooseText02
    {
        get;
        set;
    }

    public Text sp_txt_Reachtext02
    {
        get;
        set;
    }


    public Text sp_txt_Reachtext03
    {
        get;
        set;
    }

    public GameObject sp_obj_AdReward
    {
        get;
        set;
    }

    public Text sp_txt_AdrewardTitle
    {
        get;
        set;
    }

    public GameObject sp_obj_AdRewardTime
    {
        get;
        set;
    }

    public Text sp_txt_AdRewardCoolTime
    {
        get;
        set;
    }

    public Text sp_txt_AdRewardDiaCount
    {
        get;
        set;
    }

    public Button sp_btn_AdReward
    {
        get;
        set;
    }

    public GameObject sp_obj_DiaAnim
    {
        get;
        set;
    }

    public GameObject sp_obj_AdRewardBoxOpen
    {
        get;
        set;
    }

    public GameObject sp_obj_AdRewardBox
    {
        get;
        set;
    }

    /// <summary>
    /// Assigned in init; other code reaches the live lobby through it.
    /// </summary>
    public static StageLobby instance
    {
        get;
        set;
    }

    #region [      Override Functions      ]
    /// <summary>
    /// init
    /// </summary>
    public override void init()
    {
        // The global build type reads the global cooldown key and every other build reads the
        // regular one. It is set before anything below draws the ad icon.
        UnityAdsManager.adCooltimeInSec = (GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global ? MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Time_Global") : MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Time"));
        Application.runInBackground = true;
        // Published before LobbyInit so anything it triggers can already reach the lobby.
        instance = this;        
        CharacterVoice.Init();

        // Registers for HandleEvent, which reacts to changeStatus and TutorialEnd events.
        MonoSingleton<ListenerManager>.instance.AddListener(this);

        // The cash plus button is enabled only when payment is allowed and the build is not the
        // one build type excluded here.
        sp_btn_CashPlusBtn.interactable = GameDefine.isAbleToPay && !(GameDefine.BuildType == GameDefine.eBuildType.Korea_CultureLand);

        // LobbyInit must run before the calls below. It binds the notice badges, the heart images
        // and the right button animator that PlayAnim_RightBtnsScrollDown plays.
        LobbyInit();
        SetUserTopInfo();

        //  튜토리얼 없을 때만 이벤트 팝업을 보여준다.
        if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null)
        {
            CheckOpenPopup();
        }
        else
        {
            // During a tutorial the startup popups are not queued here; HandleEvent queues them
            // later when TutorialEnd arrives.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageOutGameTutorial", null, (str) => { });
        }

        // Starts with the right button column scrolled down and the scroll up arrow showing.
        PlayAnim_RightBtnsScrollDown();
        ActiveRightScrollArrowBtn(true);
        SetActiveDeletBtn();

        // The ad icon starts hidden; OnStageActivated and SetLobbyEventIcon decide later whether
        // it shows.
        SetAdvertisementIcon(false);

        // Reports the attendance reward count to the quest tracker as a reach-count behavior, then
        // lets achievements re-check completion.
        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ReachCount_Attendance, MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount, 0, string.Empty, true);
        MonoSingleton<AchievementTableMgr>.instance.CheckAchieveMentComplete();
    }

    private void CleanUpResources()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
    /// <summary>
    /// 활성화 시
    /// </summary>
    public override void OnStageActivated()
    {
        SoundMgr.PlayBGM("Lobby");

        // A selection UI still open from earlier is closed through ActiveTagUIMode with a
        // non-empty name, so any changed relay selection is sent to the server first.
        if (sp_obj_SelectCharacterUI.activeSelf)
        {
            ActiveTagUIMode(false, "selectuiclose");
        }

        ActiveCharacter = false;
        // Moves the displayed character parent back to the origin and re-enables it through
        // Active_CharacterController.
        setPosition_displayedCharacterParent_Handler(Vector3.zero);
        SetActiveDeletBtn();
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        SetHeartInfo(false);

        // Episodes from the gold map start id onward show "G" instead of a number. For example, if
        // the gold map starts at 100, episode 100 shows G and episode 12 shows 12.
        sp_txt_EpisordId.text = MonoSingleton<PlayerData>.instance.CurEpisodeID >= MonoSingleton<EpisodeTableMgr>.instance.GetGoldMapStartID() ? "G" : MonoSingleton<PlayerData>.instance.CurEpisodeID.ToString();
        
        Input.multiTouchEnabled = false;

        // Recomputes the ad button, since the daily count or cooldown may have changed while the
        // lobby was hidden.
        SetAdIcon();

        //광고 아이콘 초기화 (튜토리얼 이후에 보여준다)
        if (!didCompleteGuideQuest)
        {
            SetAdvertisementIcon(false);
        }
        else
        {
            SetAdvertisementIcon(true);
        }

        // EnterLobby runs after the local refresh so the server reply can overwrite it with fresh
        // data.
        EnterLobby();
        // Hides the in-game root while the lobby is showing.
        InGameRootController.SetActiveRoot(false);
    }

    void EnterLobby()
    {
        // When StopEnterLobby reports a skip, the lobby keeps its current data and no request is
        // made.
        if (StopEnterLobby()) return;
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true);

        // The callback runs when the lobby request returns. It redraws from the refreshed data and
        // may queue the buddy or guide quest popup.
        MonoSingleton<PlayerDataMgr>.instance.EnterLobby((Packet p, bool success) =>
        {
            if (success)
            {
                UpDateUserLobbyInfo();
                LobbyInfo packet = p as LobbyInfo;
                // Buddies are queued only when the server sent a list, no tutorial is active and
                // the tutorial has not just ended.
                if (packet.buddyList != null && MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null && !tutorialEnd)
                {
                    CheckEvolveCompleteBuddy(packet.buddyList);
                }
                // A null buddyList counts as empty here. The guide quest popup opens only when no
                // buddy popup is pending and the
                // popup queue is idle.
                if ((packet.buddyList == null || packet.buddyList.Length == 0) && MonoSingleton<StageMgr>.instance.CurPopupName != "StageEvolveCompleteBuddy" && !didFinishToCheckOpenPopup)
                {
                    if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null)
                    {
                        if (GuideNotice() && MonoSingleton<StageMgr>.instance.CurPopupName != "StageGuideQuest")
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageGuideQuest", null, (string str) => { });
                        }
                    }
                }
                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false);
            }
        });
    }

    /// <summary>
    /// Returns true, skipping the lobby request, when coming back from the guide quest popup, while
    /// a level-up popup is open, or after a quit popup. In each skipped case the top info is still
    /// redrawn, and quitPopupOpen is reset so that only one return is skipped.
    /// </summary>
    public bool StopEnterLobby()
    {
        if (MonoSingleton<StageMgr>.instance.PrevPopupName == "StageGuideQuest" || MonoSingleton<OngoingGameDataMgr>.instance.LevelupPopupOpen || quitPopupOpen)
        {
            quitPopupOpen = false;
            UpDateUserLobbyInfo();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Redraws everything that depends on player data without a server call: top bar, alarm badges,
    /// hearts, both event icons and relay slot locks. The ambient animations start only if their
    /// loop is not already running.
    /// </summary>
    void UpDateUserLobbyInfo()
    {
        SetUserTopInfo();
        if (UINotificationMgr.m_SetNoticeOn_Handler != null)
            UINotificationMgr.m_SetNoticeOn_Handler(m_NoticeDic);
        if (!AnimCheck)
        {
            CandleRandomAnimPlay();
            SnailRandomAnimPlay();
        }
        SetHeartInfo(false);
        // Walks every icon type up to Max, so each registered icon is re-evaluated.
        for (EventIconType type = EventIconType.Guide; type < EventIconType.Max; type++)
        {
            SetLobbyEventIcon(type);
        }
        SetLockRelay(sp_obj_LockRealy2, sp_obj_LockRealy3);
    }

    /// <summary>
    /// Returns true when the guide quest popup should open: a guide quest is open, unrewarded and
    /// fully progressed. Returns false while an in-game result is pending or inGameReady is set.
    /// </summary>
    bool GuideNotice()
    {
        if (MonoSingleton<OngoingGameDataMgr>.instance.InGameResult)
            return false;
        if (inGameReady)
            return false;

        List<PlayerData.UserQuest> UserQuestList = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);
        List<QuestInfo> m_QuestList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);
        // User guide quests are scanned in list order. The first one that is open, unrewarded and
        // present in the quest table decides the result on its own.
        for (int i = 0; i < UserQuestList.Count; i++)
        {
            bool OpenCheck = MonoSingleton<PlayerData>.instance.CheckOpenLimit(UserQuestList[i].QuestId);
            if (OpenCheck && UserQuestList[i].IsTakeReward != 1)
            {
                QuestInfo info = m_QuestList.Find(item => item.Id == UserQuestList[i].QuestId);
                if (info != null)
                {
                    // For example, Value 3 against a Postcondition value of 5 gives 0.6, so the
                    // loop breaks and false is returned; Value 5 gives 1.0 and returns true.
                    float progress = (float)UserQuestList[i].Value / (float)info.Postcondition.Value;
                    if (progress >= 1.0f)
                    {
                        return true;
                    }
                    else
                        break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows each relay slot's lock while its configured level limit is above the player level. For
    /// example, a limit of 10 shows the lock at level 9 and hides it at level 10.
    /// </summary>
    public void SetLockRelay(GameObject Second, GameObject Third)
    {
        Second.SetActive(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SecondRelayCharacterLevelLimit") > MonoSingleton<PlayerData>.instance.PlayerLevel);
        Third.SetActive(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ThirdRelayCharacterLevelLimit") > MonoSingleton<PlayerData>.instance.PlayerLevel);

        // Resets both prompt texts to the default message, replacing the level hint a lock click
        // may have set.
        sp_txt_ChooseText01.text = LocalizationMgr.GetMessage(10105);
        sp_txt_ChooseText02.text = LocalizationMgr.GetMessage(10105);

        // The choose prompt shows only on a slot that is unlocked and still has no relay
        // character.
        sp_obj_ChooseBox02.SetActive(!Second.activeSelf && !(CheckRelayCharacterChoice(0)) ? true : false);
        sp_obj_ChooseBox03.SetActive(!Third.activeSelf && !(CheckRelayCharacterChoice(1)) ? true : false);
    }

    /// <summary>
    /// 변수 셋팅
    /// </summary>
    protected override void setVariable()
    {
        
    }

    /// <summary>
    /// 루프
    /// </summary>
    public override void loop()
    {
        // After the base loop, drains the popup queue and refreshes the ad cooldown text every
        // tick.
        base.loop();

        loop_manageToOpenPopup();
        AdRewardRefreshTime();
    }

    private void Update()
    {
        // Runs every frame, but only the countdown path of SetHeartInfo, and only while a refill
        // cooldown is active.
        if (sp_txt_stamina != null)
        {
            if (SteminaOnCoolTime)
            {
                SetHeartInfo(true);
            }
        }
    }

    #endregion

    /// <summary>
    /// 버튼 클릭 이벤트 처리
    /// </summary>
    /// <param name="go"></param>
    public override void OnBtnClickEvent(GameObject go)
    {
        // Buttons the tutorial blocks are dropped before the base handler sees the click.
        if (EnsureButtonIsBlockedByTutorial(go))
            return;
        else
            base.OnBtnClickEvent(go);

        // Dispatch uses the clicked GameObject's name, so renaming an object in the scene
        // disconnects its handler without any error.
        switch (go.name)
        {
            case "Button_Run":                
                OpenUserBevaior("StageAdventureRunLobby");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobby", null, (string str) => { });
                break;
            case "Button_Option":
                OpenUserBevaior("StageOption");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageOption", null, (string str) =>
                {
                    // A "Refresh" result from the options popup rebinds the platform variants and
                    // then rebuilds the badge map. It is cleared first because SetNotice uses
                    // Dictionary.Add, which throws on a duplicate key.
                    if (str == "Refresh")
                    {
                        SetButtonGoogleAndFacebook();
                        ClearNotice();
                        SetNotice();
                    }
                });
                break;
            case "Button_Quest":                
                OpenUserBevaior("StageQuest");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageQuest", null, (string str) => { });
                break;            
            case "Button_Character":
                OpenUserBevaior("StageSetCharacter");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageSetCharacter", null, (string str) => { });
                break;
            case "Button_Item":
                OpenUserBevaior("StageItemInven");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageItemInven", null, (string str) => { });
                break;
            case "Button_Treasure":
                OpenUserBevaior("StageSetTreasure");
                // The treasure screen is not reopened while it is already the current popup.
                if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageSetTreasure") {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageSetTreasure", null, (string str) => { });
                }
                break;
            case "Button_Mail":
                OpenUserBevaior("StageMail");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageMail", null, (string str) => { });
                break;
            case "Button_AddFriend":
                OpenUserBevaior("StageFriend");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageFriend", Hash("Type", StageFriend.FriendsItemType.Nomal), (string str) => { });
                break;
            case "Button_Shop":
                OpenUserBevaior("StageShop");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", Hash("Type", "Draw"), (string str) => { });
                break;
            case "sp_btn_CashPlusBtn":                
                OpenUserBevaior("StageShop");
                // If the shop is already current, only its tab is switched through the static
                // delegate, so a second shop is not stacked. The same pattern repeats for the coin
                // and heart plus buttons.
                if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop")
                {

                    if (StageShop.m_SetShopUIOn != null)
                        StageShop.m_SetShopUIOn(StageShop.TabState.Diamond);
                }
                else
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", Hash("Type", "Diamond"), (string str) => { });
                break;
            case "Button_CoinPlus":
                OpenUserBevaior("StageShop");
                if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop")
                {

                    if (StageShop.m_SetShopUIOn != null)
                        StageShop.m_SetShopUIOn(StageShop.TabState.Gold);
                }
                else
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", Hash("Type", "Gold"), (string str) => { });
                break;
            case "Button_HeartPlus":
                OpenUserBevaior("StageShop");
                if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageShop")
                {

                    if (StageShop.m_SetShopUIOn != null)
                        StageShop.m_SetShopUIOn(StageShop.TabState.Heart);
                }
                else
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", Hash("Type", "Heart"), (string str) => { });
                break;
            case "sp_obj_InviteBtn":
                OpenUserBevaior("StageFriend");
                // The invite list type follows GameDefine.bUseFaceBook.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageFriend", Hash("Type", GameDefine.bUseFaceBook ? StageFriend.FriendsItemType.FaceBookInvte : StageFriend.FriendsItemType.KaKaoInvite), (string str) => { });
                break;
            case "Button_Episode":
                OpenUserBevaior("StageEpisodeMapAdv");
                MonoSingleton<StageMgr>.instance.OpenPopup("StageEpisodeMapAdv", null, (string str) => { });
                break;
            case "sp_img_GuideIcon":
                // Hides the guide speech bubble, then opens the guide quest popup unless it is
                // already current.
                sp_obj_GuideDia.SetActive(false);
                if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageGuideQuest")
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageGuideQuest", null, (string str) => { });
                }
                break;
            // Every platform variant of the scroll arrows maps to the same two actions.
            case "sp_obj_ScrollUpBtnObj_Google":
            case "sp_obj_ScrollUpBtnObj":
            case "sp_obj_ScrollUpBtnObj_facebook":
            case "sp_obj_ScrollUpBtnObj_facebook_ios":
                PlayAnim_RightBtnsScrollUP();
                ActiveRightScrollArrowBtn(false);
                break;
            case "sp_obj_ScrollDownBtnObj_Google":
            case "sp_obj_ScrollDownBtnObj":
            case "Image_ScrollUp":
            case "sp_obj_ScrollDownBtnObj_facebook":
            case "sp_obj_ScrollDownBtnObj_facebook_ios":
                PlayAnim_RightBtnsScrollDown();
                ActiveRightScrollArrowBtn(true);
                break;
            case "Button_1ndPlus":
            case "sp_img_TagPlusBtnObj2":
            case "sp_img_TagPlusBtnObj3":
                int charactorcount = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Count;
                // A plus button on a locked slot does nothing, using the same level limits as
                // SetLockRelay. The first slot's button has no limit.
                if (MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SecondRelayCharacterLevelLimit") > MonoSingleton<PlayerData>.instance.PlayerLevel && go.name == "sp_img_TagPlusBtnObj2" ||
                    MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ThirdRelayCharacterLevelLimit") > MonoSingleton<PlayerData>.instance.PlayerLevel && go.name == "sp_img_TagPlusBtnObj3")
                {
                    return;
                }
                // Selecting relay characters needs at least two owned characters. Otherwise a
                // two-button prompt appears, and "Yes" opens the character screen.
                if (charactorcount > 1)
                {
                    ActiveTagUIMode(true, go.name);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50078)), (string str) =>
                    {
                        if (str == "Yes")
                        {
                            MonoSingleton<StageMgr>.instance.OpenPopup("StageSetCharacter", null, (string str2) => { });
                        }
                    });
                }
                break;
            case "Button_SelectCharacterClose":
                ActiveTagUIMode(false, go.name);
                // After the selection UI closes, the guide quest popup opens if a guide quest is
                // ready to claim.
                if (GuideNotice() && MonoSingleton<StageMgr>.instance.CurPopupName != "StageGuideQuest")
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageGuideQuest", null, (string str) => { });
                }
                break;
            case "sp_obj_TagCharDelete2":
                // Delete button 2 clears relay list index 0, and button 3 clears index 1.
                DeletTagCharacter(0);
                break;
            case "sp_obj_TagCharDelete3":
                DeletTagCharacter(1);
                break;
            case "selectuiclose":
                if (sp_obj_SelectCharacterUI.activeSelf)
                {
                    ActiveTagUIMode(false, go.name);
                }
                break;
            case "sp_img_EventIcon":
                // Below player level 3 the review event opens a one-button message instead of the
                // web view.
                if (MonoSingleton<PlayerData>.instance.PlayerLevel >= 3)
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView", Hash("OpenType", "ReViewEvent"), (string _str) => { });
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50087)), (string str) => { });
                }
                break;
            case "sp_obj_LockRealy2":
                if (!sp_obj_ChooseBox02.activeSelf)
                {
                    sp_obj_ChooseBox02.SetActive(true);
                    sp_txt_ChooseText01.text = LocalizationMgr.GetMessage(10267, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SecondRelayCharacterLevelLimit"));
                    // Shows the level hint for two seconds. Invoke finds the target by method
                    // name, so renaming AfterClickEventDisableChooseBox02 stops the hide without a
                    // compile error; the same holds for box 03 below.
                    Invoke("AfterClickEventDisableChooseBox02", 2f);
                }
                break;
            case "sp_obj_LockRealy3":
                if (!sp_obj_ChooseBox03.activeSelf)
                {
                    sp_obj_ChooseBox03.SetActive(true);
                    sp_txt_ChooseText02.text = LocalizationMgr.GetMessage(10267, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ThirdRelayCharacterLevelLimit"));
                    Invoke("AfterClickEventDisableChooseBox03", 2f);
                }
                break;
            case "Button_FaceBook":
                Application.OpenURL(GamePath.FacebookURL);
                break;
            case "Button_Google":
                NativeHelperContainer.achievementHelper.ShowAchieve();                
                break;
            case "sp_btn_AdReward"://광고 보기
                // The ad manager handles the reward and updates the counters that SetAdIcon and
                // AdRewardRefreshTime read.
                UnityAdsManager.ShowRewardedAd();
                break;
        }
    }

    /// <summary>
    /// Called every loop tick, and only while the ad button is disabled. It shows the remaining
    /// cooldown and calls SetAdIcon once the cooldown has run out.
    /// </summary>
    void AdRewardRefreshTime()
    {
        if (!sp_btn_AdReward.interactable)
        {
            // The difference of the two instants is just adRemainingTimeInSec as a TimeSpan. For
            // example, 3725 seconds gives 0 days, 1 hour, 2 minutes and 5 seconds.
            TimeSpan oTimeSpan = DateTime.Now.AddSeconds(UnityAdsManager.adRemainingTimeInSec) - DateTime.Now;
            if (oTimeSpan.TotalSeconds > 0)
            {
                int iHour = oTimeSpan.Hours;
                int iMinute = oTimeSpan.Minutes;
                int iDay = oTimeSpan.Days;
                int iSeconds = oTimeSpan.Seconds;

                // The largest non-zero unit picks the message, which also shows the next smaller
                // unit. With 3725 seconds the hour branch runs with 1 and 2; with 45 seconds only
                // the seconds message is used.
                if (iDay > 0)
                {
                    sp_txt_AdRewardCoolTime.text = LocalizationMgr.GetMessage(10608, iDay, iHour);
                }
                else if (iHour > 0)
                {
                    sp_txt_AdRewardCoolTime.text = LocalizationMgr.GetMessage(10609, iHour, iMinute);
                }
                else if (iMinute > 0)
                {
                    sp_txt_AdRewardCoolTime.text = LocalizationMgr.GetMessage(10611, iMinute, iSeconds);
                }
                else
                {
                    sp_txt_AdRewardCoolTime.text = LocalizationMgr.GetMessage(10610, iSeconds);
                }               
            }
            else
            {
                // With no time left, SetAdIcon re-enables the button and hides the timer if daily
                // views remain.
                SetAdIcon();
            }
        }
    }

    /// <summary>
    /// Decides the ad reward widget's look. The daily count against its build-specific cap chooses
    /// the open or closed box, and the remaining cooldown decides whether the button is usable.
    /// </summary>
    public void SetAdIcon()
    {
        int receivedCount = UnityAdsManager.receivedCountPerDay;
        int maxCount = (GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global ? MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_DailyMaxCount_Global") : MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_DailyMaxCount"));

        // For example, 2 views received against a cap of 5 leaves views available; 5 of 5 does
        // not.
        bool bActvie = receivedCount < maxCount;

        // The open and closed box objects are swapped only when availability actually changes, so
        // repeated calls do not restart their animations.
        if (sp_obj_DiaAnim.activeSelf != bActvie)
        {            
            sp_obj_DiaAnim.SetActive(bActvie);
            sp_obj_AdRewardBoxOpen.SetActive(bActvie);
            sp_obj_AdRewardBox.SetActive(!bActvie);
        }

        if (bActvie) // true 이면 버튼을 보여준다.
        {
            // From here the flag means a cooldown is still running: the timer shows and the button
            // stays disabled until AdRewardRefreshTime sees the time run out.
            bActvie = UnityAdsManager.adRemainingTimeInSec > 0;

            sp_obj_AdRewardTime.SetActive(bActvie);    // 창에서 시간이 보여진다.
            sp_btn_AdReward.interactable = !bActvie;     // false 이면 광고를 Off 시킨다.
        }
        else
        {
            // With the daily cap reached, the timer is hidden and the button stays disabled
            // whatever the cooldown.
            sp_obj_AdRewardTime.SetActive(bActvie);    // 창에서 시간이 보여진다.
            sp_btn_AdReward.interactable = bActvie;     // false 이면 광고를 Off 시킨다.
        }
    }

    void AfterClickEventDisableChooseBox02()
    {
        if (sp_obj_ChooseBox02.activeSelf)
            sp_obj_ChooseBox02.SetActive(false);
    }

    void AfterClickEventDisableChooseBox03()
    {
        if (sp_obj_ChooseBox03.activeSelf)
            sp_obj_ChooseBox03.SetActive(false);
    }

    /// <summary>
    /// Reuses the toast stage if it is already showing by restarting it with the new text;
    /// otherwise it opens a new toast at the given local position.
    /// </summary>
    void OpenToastMessage(string ToastText, Vector3 ToastPos)
    {
        if (MonoSingleton<StageMgr>.instance.GetStageObj("StageToast").activeSelf)
        {
            StageToast m_StageToast = MonoSingleton<StageMgr>.instance.GetStageObj("StageToast").GetComponent<StageToast>();
            m_StageToast.RestartToast(ToastText);
        }
        else
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageToast", Hash("TextInfo", ToastText, "LocalPosition", ToastPos), (string str2) => { });
        }
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers see later refills by SetLobbyEventIcon.
    /// </summary>
    public List<string> GetReVeiwURL()
    {
        return ReViewEventWebViewURL;
    }

    /// <summary>
    /// Common pre-step for every popup-opening button. It hides the guide bubble, closes a guide
    /// quest popup, hides the foreground UI except for the character screen, and reports the screen
    /// open to the quest tracker.
    /// </summary>
    void OpenUserBevaior(string name)
    {
        sp_obj_GuideDia.SetActive(false);
        if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageGuideQuest")
        {
            MonoSingleton<StageMgr>.instance.CloseCurPopup(true);
        }
        if (name != "StageSetCharacter" && m_FowardUI != null)
        {
            m_FowardUI.SetActive(false);
        }
        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, name, true);
    }

    /// <summary>
    /// Clears the relay slot locally, then calls ChoiceCharacter with the current active character.
    /// DeleteCharacter is true so the new list is sent even though ChoiceCharacter's change check
    /// ignores emptied slots.
    /// </summary>
    void DeletTagCharacter(int index)
    {
        MonoSingleton<PlayerData>.instance.m_RelayCharacterList[index] = null;
        ChangeTagCharacter = true;
        ChoiceCharacter(MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(Active_CharacterController.GetCharacterIndex()), -1, true);
    }

    /// <summary>
    /// Opens or closes the relay selection UI. All arrows are hidden first, and on opening only the
    /// arrow of the chosen slot is turned back on.
    /// </summary>
    void ActiveTagUIMode(bool IsOn, string name)
    {
        sp_obj_Arrow01.SetActive(false);
        sp_obj_Arrow02.SetActive(false);
        sp_obj_Arrow03.SetActive(false);

        if (IsOn)
        {
            #region 진입 시 사용 캐릭터 확인 - OldChoiceCharacterIDs에 캐릭터ID 저장
            // The snapshot is taken only on first entry, so switching slots while the UI is open
            // keeps comparing against the selection from before the UI opened.
            if (!IsOnTagUiMode)
            {
                for (int i = 0; i < MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Count; i++)
                {
                    PlayerData.UserCharacterItem character = MonoSingleton<PlayerData>.instance.m_RelayCharacterList[i];
                    if (OldChoiceCharacterIDs.Count <= i)
                    {
                        OldChoiceCharacterIDs.Add(0);
                    }
                    if (character != null)
                    {
                        OldChoiceCharacterIDs[i] = character.ItemId;
                    }
                    else
                    {
                        OldChoiceCharacterIDs[i] = 0;
                    }
                }
                // Entry 2 receives the active character id. It is appended if the list is shorter,
                // or overwritten otherwise.
                if (OldChoiceCharacterIDs.Count < 3)
                {
                    OldChoiceCharacterIDs.Add(Active_CharacterController.GetCharacterIndex());
                }
                else
                {
                    OldChoiceCharacterIDs[2] = Active_CharacterController.GetCharacterIndex();
                }
            }
            #endregion
            switch (name)
            {
                case "Button_1ndPlus":
                    m_NowSelectTagCharacter = SelectTagCharacter.Runner1;
                    sp_obj_Arrow01.SetActive(IsOn);
                    break;
                case "sp_img_TagPlusBtnObj2":
                    m_NowSelectTagCharacter = SelectTagCharacter.Runner2;
                    sp_obj_Arrow02.SetActive(IsOn);
                    break;
                case "sp_img_TagPlusBtnObj3":
                    m_NowSelectTagCharacter = SelectTagCharacter.Runner3;
                    sp_obj_Arrow03.SetActive(IsOn);
                    break;
            }
            // The character list is rebuilt and sorted each time the UI opens.
            CreateListItem();
            PlayAnim_TagUiModeOn();
            sp_obj_SelectCharacterUI.SetActive(IsOn);
            
        }
        else
        {
            // The UI is hidden before ChoiceCharacter runs, so SetActiveDeletBtn inside it can
            // show the delete buttons again.
            sp_obj_SelectCharacterUI.SetActive(IsOn);
            PlayAnim_TagUiModeOff();
            #region 나갈 때 이전에 캐릭터와 다를때 서버로 캐릭터 변경.
            // An empty name closes the UI without contacting the server.
            if (name != string.Empty)
            {
                ChoiceCharacter(MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(Active_CharacterController.GetCharacterIndex()), -1, false);
            }
            #endregion
        }

        IsOnTagUiMode = IsOn;

        // Badges are redrawn because their visibility may depend on whether tag mode is on.
        if (UINotificationMgr.m_SetNoticeOn_Handler != null)
            UINotificationMgr.m_SetNoticeOn_Handler(m_NoticeDic);
        if (IsOn)
        {
            // Refreshes the slot buttons after opening.
            SetActiveDeletBtn();
        }
    }

    /// <summary>
    /// Builds the relay list string, compares it with the snapshot and, if anything changed or
    /// DeleteCharacter is set, sends the selection to the server. A successful reply is followed by
    /// quest reporting, analytics and character-screen updates.
    /// </summary>
    public void ChoiceCharacter(PlayerData.UserCharacterItem item, int index = -1, bool DeleteCharacter = false)
    {
        string useRelayCharacterInfo = string.Empty;
        List<PlayerData.UserCharacterItem> relayCharacterList = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;
        // count starts at 1 for the active character and grows by one per filled relay slot. For
        // example, slots [101, null] give "101,0" and a count of 2.
        int count = 1;
        // Without a snapshot there is nothing to compare against, so the selection is treated as
        // changed.
        bool isChanged = OldChoiceCharacterIDs.Count <= 0 ? true : false;
        for (int i = 0; i < relayCharacterList.Count; i++)
        {
            if (relayCharacterList[i] != null)
            {
                useRelayCharacterInfo += relayCharacterList[i].ItemId.ToString();
                count++;
            }
            else
                useRelayCharacterInfo += "0";
            if (i < relayCharacterList.Count - 1)
            {
                useRelayCharacterInfo += ",";
            }
            // Only filled slots are compared, so a slot emptied since the snapshot does not set
            // isChanged here.
            if (relayCharacterList[i] != null && OldChoiceCharacterIDs.Count > i && OldChoiceCharacterIDs[i] != relayCharacterList[i].ItemId)
            {
                isChanged = true;
            }
        }
        // A different active character than the one in snapshot entry 2 also counts as a change.
        if (OldChoiceCharacterIDs.Count > 2 && OldChoiceCharacterIDs[2] != item.ItemId && !isChanged)
        {
            isChanged = true;
        }
        // With nothing changed, tag mode ends locally and the snapshot is dropped without a
        // request.
        if (!isChanged && !DeleteCharacter)
        {
            IsOnTagUiMode = false;
            SetActiveDeletBtn();
            OldChoiceCharacterIDs.Clear();
            return;
        }

        // An empty relay list is sent as "0".
        if (useRelayCharacterInfo == string.Empty)
        {
            useRelayCharacterInfo = "0";
        }

        MonoSingleton<PlayerDataMgr>.instance.ChoiceCharacter(item, useRelayCharacterInfo, (Packet p, bool success) =>
        {
            if (success)
            {
                // The quest tracker receives how many characters are now in use.
                MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.SelectCharacter, count, 0, string.Empty, true);
                GAHelper.GALogEvent(GAHelper.GAEventCategory.Character, "Select",string.Empty,item.ItemId);
                SetActiveDeletBtn();
                OldChoiceCharacterIDs.Clear();
                if (StageSetCharacter.Instance != null)
                {
                    // The runner toast shows only while the character screen or a toast is
                    // current. index 0 to 2 picks the message, and the default -1 shows an empty
                    // toast text.
                    if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageSetCharacter" || MonoSingleton<StageMgr>.instance.CurPopupName == "StageToast")
                    {
                        StageSetCharacter.Instance.RefreshScrollItem_Char();
                        StageSetCharacter.Instance.ActiveRunnerUI();
                        string text = string.Empty;
                        switch (index)
                        {
                            case 0:
                                text = LocalizationMgr.GetMessage(50084);
                                break;
                            case 1:
                                text = LocalizationMgr.GetMessage(50085);
                                break;
                            case 2:
                                text = LocalizationMgr.GetMessage(50086);
                                break;
                        }
                        OpenToastMessage(text, new Vector3(-2.9f, 65.5f, 0f));
                    }
                    else
                    {
                        // Otherwise the character screen's index is synced to the now-current
                        // character so it opens on it later.
                        StageSetCharacter.Instance.characterIndex = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
                    }
                }
                IsOnTagUiMode = false;
            }
        });
    }

    /// <summary>
    /// Shows the scroll up arrow when IsOn is true, and the scroll down arrow otherwise.
    /// </summary>
    void ActiveRightScrollArrowBtn(bool IsOn)
    {
        sp_obj_ScrollUpBtnObj.SetActive(IsOn);
        sp_obj_ScrollDownBtnObj.SetActive(!IsOn);
    }

    /// <summary>
    /// 셀렉트
    /// </summary>
    /// <param name="go"></param>
    /// <param name="data"></param>
    public override void OnSelect(GameObject go, BaseEventData data)
    {
        // Only logs the selection event.
        CLog.LogError("OnSelect / " + data.ToString());
    }

    /// <summary>
    /// 포인터 클릭
    /// </summary>
    /// <param name="go"></param>
    /// <param name="data"></param>
    public override void OnPointerClick(GameObject go, BaseEventData data)
    {
        PointerEventData pointerEventData = data as PointerEventData;
        // Only logs the click. A data object that is not PointerEventData becomes null and would
        // throw on ToString.
        CLog.LogError("OnPointerClick / " + pointerEventData.ToString());
    }

    public void SetNewMailCount(int mailcount, int GachaCount)
    {


    }

    /// <summary>
    /// 캐릭터 커먼 이펙트 생성
    /// </summary>
    /// <param name="effectname"></param>
    /// <param name="pos"></param>
    /// <param name="scale"></param>
    /// <returns></returns>
    public GameObject GetEffect_NeedToCommonEffect_Handler(string effectname, Vector3 pos, Vector3 scale)
    {
        if (m_CommonEffect.ContainsKey(effectname))
        {
            return m_CommonEffect[effectname];
        }

        GameObject obj = Instantiate(MonoSingleton<ObjectMgr>.instance.GetObject(effectname), pos, Quaternion.identity);
        obj.transform.localScale = scale;
        Radical.SetParent(obj, commoneffectParent);
        obj.SetActive(false);
        m_CommonEffect.Add(effectname, obj);
        return m_CommonEffect[effectname];
    }

    /// <summary>
    /// displayed character scale값 SET
    /// </summary>
    /// <param name="Itemid"></param>
    /// <param name="scale"></param>
    public void setScale_DisplayedCharacter_Handler(int Itemid, Vector3 scale)
    {
        // A zero scale means the item table's collider size is used instead. For example, a
        // ColliderSize of 120 gives a uniform scale of 1.2.
        if (scale == Vector3.zero)
        {
            float colliderSize = MonoSingleton<ItemTableMgr>.instance.GetItemData(Itemid).ColliderSize * 0.01f;
            // Throws if the displayed character dictionary has no entry for Itemid.
            MonoSingleton<PlayerData>.instance.GetdicDisplayedCharacter()[Itemid].transform.localScale = new Vector3(colliderSize, colliderSize, colliderSize);
        }
        else
        {
            MonoSingleton<PlayerData>.instance.GetdicDisplayedCharacter()[Itemid].transform.localScale = scale;
        }
    }

    /// <summary>
    /// displayedCharacterParent Position 정해주는 함수
    /// </summary>
    /// <param name="pos"></param>
    public void setPosition_displayedCharacterParent_Handler(Vector3 pos)
    {
        // Looked up by name on first use and cached afterwards; if it cannot be found, the call
        // does nothing.
        if (displayedCharacterParent == null)
        {
            displayedCharacterParent = GameObject.Find("CharacterParent");
        }
        if (displayedCharacterParent != null)
        {
            displayedCharacterParent.transform.localPosition = pos;
            if (MonoSingleton<Active_CharacterController>.instance != null)
            {
                MonoSingleton<Active_CharacterController>.instance.SetDisplayedCharacterParentActive(true);
            }
        }
    }

    public void FowardUIOn(bool IsOn)
    {
        m_FowardUI.SetActive(IsOn);
    }

    /// <summary>
    /// Sets the frame sprite and, when a label is given, its text and outline colors from string
    /// config keys per grade: 0 common, 1 rare, 2 unique, 3 epic. Any other grade leaves both
    /// unchanged.
    /// </summary>
    public void SetIcon_ItemIconColorSet_Handler(int Grade, Image frame, Text iconname = null)
    {
        switch (Grade)
        {
            case 0:
                frame.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureFrameCommon"));
                if (iconname != null)
                    TextColor(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureTextColorCommon"), iconname, iconname.gameObject.GetComponents<UnityEngine.UI.Outline>(), MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureOutLineColorCommon"));
                break;
            case 3:
                frame.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureFrameEpic"));
                if (iconname != null)
                    TextColor(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureTextColorEpic"), iconname, iconname.gameObject.GetComponents<UnityEngine.UI.Outline>(), MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureOutLineColorEpic"));
                break;
            case 1:
                frame.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureFrameRare"));
                if (iconname != null)
                    TextColor(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureTextColorRare"), iconname, iconname.gameObject.GetComponents<UnityEngine.UI.Outline>(), MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureOutLineColorRare"));
                break;
            case 2:
                frame.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureFrameUnique"));
                if (iconname != null)
                    TextColor(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureTextColorUnique"), iconname, iconname.gameObject.GetComponents<UnityEngine.UI.Outline>(), MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureOutLineColorUnique"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills the ability's format string with up to nine values. Zero values are dropped so the
    /// remaining ones shift forward, and the item id argument is replaced by that item's name.
    /// </summary>
    public string SetDescription_Item_Handler(ItemAbilityInfo abilityinfo, int TriggerConditionValue1, int TriggerConditionValue2, int value1, int value2, float mincooltime, float maxcooltime, int UseAblePercent, int AvailableNumber, float EffectiveTime)
    {
        string description = string.Empty;
        if (abilityinfo.AbilitySkillDescription == null)
        {
            // An ability without a description string returns a fixed message instead of
            // formatting.
            return "독스에 정보 없습니다.";
        }
        float bynum = 1f;
        // UseAblePercent 1 is a flag: value2 is scaled by 0.01 and the flag is zeroed so it never
        // appears as an argument. For example, value2 250 becomes 2.5.
        if (UseAblePercent == 1)
        {
            bynum = 0.01f; UseAblePercent = 0;
        }
        // Cooldowns are also scaled by 0.01, so a mincooltime of 300 becomes 3.
        float[] datas = { TriggerConditionValue1, TriggerConditionValue2, value1, value2 * bynum, mincooltime * 0.01f, maxcooltime * 0.01f, UseAblePercent, AvailableNumber, EffectiveTime };

        ItemInfo temp = MonoSingleton<ItemTableMgr>.instance.GetItemData(abilityinfo.ItemId);

        if (temp.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
        {
            // Treasures place UseAblePercent and AvailableNumber before the two cooldowns, so
            // indexes 4 and 5 hold different values than for other items.
            float[] datas2 = { TriggerConditionValue1, TriggerConditionValue2, value1, value2 * bynum, UseAblePercent, AvailableNumber, mincooltime * 0.01f, maxcooltime * 0.01f, EffectiveTime };
            datas = datas2;
        }

        ArrayList arrylist = new ArrayList();
        for (int i = 0; i < datas.Length; i++)
        {
            // Non-zero values are kept, and index 4 is kept even when zero. Index 2 is looked up
            // as an item id and replaced by the item's name when one exists.
            if (datas[i] != 0 || i ==4)
            {
                if (i == 2)
                {
                    ItemInfo tempitem = MonoSingleton<ItemTableMgr>.instance.GetItemData((int)datas[i]);
                    if (tempitem == null)
                    {
                        arrylist.Add(datas[i]);
                    }
                    else
                    {
                        arrylist.Add(tempitem.Name);
                    }
                }
                else
                    arrylist.Add(datas[i]);
            }
            else
            {
                // A zero at index 5 removes the last value added, which is index 4's value when
                // nothing else was skipped after it.
                if (datas[i] == 0 && i == 5)
                    arrylist.RemoveAt(arrylist.Count - 1);
            }

        }
        // Pads the list from the original array so all nine format arguments exist. For example,
        // datas [0,0,0,50,3,0,0,0,0] keeps 50, adds 3, removes it at index 5, then pads to
        // [50,0,0,50,3,0,0,0,0], so {0} is 50.
        for (int i = arrylist.Count; i < datas.Length; i++)
        {
            arrylist.Add(datas[i]);
        }

        description = string.Format(abilityinfo.AbilitySkillDescription, arrylist[0], arrylist[1], arrylist[2], arrylist[3], arrylist[4], arrylist[5], arrylist[6], arrylist[7], arrylist[8]);
        return description;
    }

    /// <summary>
    /// Each collect method gets the prefix and a trailing newline; an empty list returns an empty
    /// string.
    /// </summary>
    public string GetCollectMethod_Item_Handler(ItemInfo info, string plusstr)
    {
        string txtreturn = string.Empty;
        for (int i = 0; i < info.CollectMethod.Count; i++)
        {
            txtreturn += plusstr + info.CollectMethod[i] + "\n";
        }
        return txtreturn;
    }

    /// <summary>
    /// Uses Dictionary.Add, so calling it twice without ClearNotice throws. It registers whichever
    /// platform variant of the mail and friends badges is current at the time.
    /// </summary>
    void SetNotice()
    {
        m_NoticeDic.Add(UINotificationMgr.NoticeType.CharacterNotice.ToString(), sp_obj_CharacterAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.FriendsNotice.ToString(), sp_obj_FriendsAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.ItemNotice.ToString(), sp_obj_ItemAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.MailNotice.ToString(), sp_obj_MailAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.QuastNotice.ToString(), sp_obj_QuestAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.ShopNotice.ToString(), sp_obj_ShopAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.TreasureNotice.ToString(), sp_obj_TreasureAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.ButtonBoxNotice.ToString(), sp_obj_RightAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.GuideNotice.ToString(), sp_obj_GuideAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.GuideOnNotice.ToString(), sp_obj_GuideOn);
    }

    void ClearNotice()
    {
        m_NoticeDic.Clear();
    }

    /// <summary>
    /// One-time setup called from init. Because several steps Add to dictionaries and lists,
    /// running it again would throw or duplicate hearts.
    /// </summary>
    void LobbyInit()
    {
        CheckFacebookAge();
        // Platform variants are bound before SetNotice so the badge map points at the visible
        // objects.
        SetButtonGoogleAndFacebook();
        //Setting Notice Instance
        SetNotice();
        //로비에 우측 이벤트 아이콘 초기 ON OFF
        m_EventIcon.Add(EventIconType.Guide, sp_img_GuideIcon);
        m_EventIcon.Add(EventIconType.Review, sp_img_EventIcon);
        //체력 있는지 없는지 Info갱신
        HeartImgList.Add(sp_obj_Heart01);
        HeartImgList.Add(sp_obj_Heart02);
        HeartImgList.Add(sp_obj_Heart03);
        HeartImgList.Add(sp_obj_Heart04);
        HeartImgList.Add(sp_obj_Heart05);

        // Creates the character controller object only if none exists in the scene yet.
        if (GameObject.Find("Active_CharacterController") == null)
        {
            GameObject Active_Character = new GameObject("Active_CharacterController");
            Active_Character.AddComponent<Active_CharacterController>();
        }

        commoneffectParent = new GameObject("CommonEffect");

        // Finds the foreground UI by canvas and child name and places it at a fixed local
        // position.
        m_FowardUI = GameObject.Find("d10_SubUIPopupCanvas").transform.FindChild("SubUICharacterBuyingLimit").gameObject;
        m_FowardUI.transform.localPosition = new Vector3(288, 616, 0);

        sp_txt_FriendsInviteTitle.text = LocalizationMgr.GetMessage(10103);

        BottomButtonGroup = sp_obj_ButtonList.GetComponent<GridLayoutGroup>();

        SnailAnim = sp_obj_Snail.GetComponent<Animator>();
        CandleAnim = sp_obj_Candle.GetComponent<Animator>();
        TagUIModeAnim = sp_obj_TagUIMode.GetComponent<Animator>();

        sp_txt_LockRealyText2.text = LocalizationMgr.GetMessage(10268);
        sp_txt_LockRealyText3.text = LocalizationMgr.GetMessage(10268);

        sp_txt_ChooseText01.text = LocalizationMgr.GetMessage(10105);
        sp_txt_ChooseText02.text = LocalizationMgr.GetMessage(10105);

        // The reach texts show the level limits that SetLockRelay and the plus buttons enforce.
        sp_txt_Reachtext02.text = LocalizationMgr.GetMessage(10264, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SecondRelayCharacterLevelLimit"));
        sp_txt_Reachtext03.text = LocalizationMgr.GetMessage(10264, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ThirdRelayCharacterLevelLimit"));

        sp_txt_AdrewardTitle.text = LocalizationMgr.GetMessage(10271);
        // The reward amount label uses the global config key for the global build type, as the
        // cooldown in init does.
        sp_txt_AdRewardDiaCount.text = (GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global) ? string.Format("X{0}", MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Value_Global")) : string.Format("X{0}", MonoSingleton<ConfigTableMgr>.instance.GetConfigData("Adreward_Value"));
    }

    /// <summary>
    /// When facebook is in use, logs the player out on the server if the stored age is below the
    /// minimum or the SDK reports no login. After a successful logout the platform friends are
    /// cleared and the SDK logs out too.
    /// </summary>
    void CheckFacebookAge()
    {
        if (GameDefine.bUseFaceBook)
        {
            // PlayerPrefs.GetInt returns 0 when the key is absent, so a missing age is compared as
            // 0.
            int age = PlayerPrefs.GetInt("Player_Age");
            if (age < GameDefine.CheckMinAge)
            {
                MonoSingleton<PlayerDataMgr>.instance.LogoutFaceBook((Packet p, bool success) =>
                {
                    if (success)
                    {
                        MonoSingleton<PlayerData>.instance.GetPlatformFriendList().Clear();
                        MonoSingleton<PlayerData>.instance.AddPlatformFriends(null);
                        NativeHelperContainer.facebookHelper.Logout();
                    }
                });
            }
            else
            {
                bool bCheckFBLogin = NativeHelperContainer.facebookHelper.CheckFaceBookLogin();

                if (bCheckFBLogin == false)
                {
                    MonoSingleton<PlayerDataMgr>.instance.LogoutFaceBook((Packet p, bool success) =>
                    {
                        if (success)
                        {
                            MonoSingleton<PlayerData>.instance.GetPlatformFriendList().Clear();
                            MonoSingleton<PlayerData>.instance.AddPlatformFriends(null);
                            NativeHelperContainer.facebookHelper.Logout();
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Shows the Google button column when FaceBookConnect is on, and the facebook-off column
    /// otherwise. Either way RightBtnAnim and the scroll and alarm references are repointed to the
    /// shown column.
    /// </summary>
    void SetButtonGoogleAndFacebook()
    {
        if (GameDefine.FaceBookConnect == false)
        {
            SetButtonFacebookOFF();
        }
        else
        {
            if (sp_obj_RightObj_facebook_off.activeSelf == true)
                sp_obj_RightObj_facebook_off.SetActive(false);

            sp_obj_RightObj_Google.SetActive(true);
            RightBtnAnim = sp_obj_RightObj_Google.GetComponent<Animator>();
            // The column's parent is activated as well so the column is visible.
            sp_obj_RightObj_Google.transform.parent.gameObject.SetActive(true);

            sp_obj_ScrollDownBtnObj = sp_obj_ScrollDownBtnObj_Google;
            sp_obj_ScrollUpBtnObj = sp_obj_ScrollUpBtnObj_Google;
            sp_obj_MailAlarm = sp_obj_MailAlarm_Google;
            sp_obj_FriendsAlarm = sp_obj_FriendsAlarm_Google;
        }
    }

    /// <summary>
    /// The facebook-off counterpart of the branch above; the _ios variants are not bound here.
    /// </summary>
    void SetButtonFacebookOFF()
    {
        #region FaceBook OFF UI On Mobile Version 

        if (sp_obj_RightObj_Google.activeSelf == true)
            sp_obj_RightObj_Google.SetActive(false);

        sp_obj_RightObj_facebook_off.SetActive(true);
        RightBtnAnim = sp_obj_RightObj_facebook_off.GetComponent<Animator>();
        sp_obj_RightObj_facebook_off.transform.parent.gameObject.SetActive(true);

        sp_obj_ScrollDownBtnObj = sp_obj_ScrollDownBtnObj_facebook;
        sp_obj_ScrollUpBtnObj = sp_obj_ScrollUpBtnObj_facebook;
        sp_obj_MailAlarm = sp_obj_MailAlarm_facebook;
        sp_obj_FriendsAlarm = sp_obj_FriendsAlarm_facebook;

        #endregion
    }

    /// <summary>
    /// Redraws cash, coin, level, episode and the experience gauge from PlayerData.
    /// </summary>
    public void SetUserTopInfo()
    {
        // The format adds group separators, so 1234567 shows as 1,234,567 under a culture that
        // groups with commas.
        sp_txt_cash.text = string.Format("{0:#,##0}", MonoSingleton<PlayerData>.instance.Cash);
        sp_txt_coin.text = string.Format("{0:#,##0}", MonoSingleton<PlayerData>.instance.Coin);
        sp_txt_playerlevel.text = LocalizationMgr.GetMessage(10100, MonoSingleton<PlayerData>.instance.PlayerLevel);
        sp_txt_EpisordId.text = MonoSingleton<PlayerData>.instance.CurEpisodeID >= MonoSingleton<EpisodeTableMgr>.instance.GetGoldMapStartID() ? "G" : MonoSingleton<PlayerData>.instance.CurEpisodeID.ToString();

        // Progress is measured against the next level's required experience; at a level with no
        // next entry the gauge keeps its last value.
        PlayerLevelUpInfo info = MonoSingleton<PlayerLevelUpInfoTableMgr>.instance.GetPlayerLevelInfoFromLevel(MonoSingleton<PlayerData>.instance.PlayerLevel + 1);
        if (info != null)
        {
            sp_img_Gage.fillAmount = (float)MonoSingleton<PlayerData>.instance.PlayerExp / (float)info.NeedExp;
            // Truncates to one decimal: exp 4567 of 10000 gives fill 0.4567, then floor(456.7) /
            // 10 = 45.6 %.
            sp_txt_ExpPersent.text = (Mathf.Floor(sp_img_Gage.fillAmount * 1000) / 10).ToString() + " %";
        }
    }

    /// <summary>
    /// With UpdateRefresh it only advances the running countdown and returns. Without it, it
    /// recounts hearts and restarts the countdown through StaminaCountAdd.
    /// </summary>
    public void SetHeartInfo(bool UpdateRefresh)
    {
        if (UpdateRefresh)
        {
            if (SteminaOnCoolTime)
            {
                TimeSpan ts = SteminaTotalTime - DateTime.Now;
                // Shows minutes and zero-padded seconds; 4 minutes 7 seconds left displays "4 :
                // 07".
                sp_txt_stamina.text = string.Format("{0} : {1}", ts.Minutes, string.Format("{0:00}", ts.Seconds));
                if (OldTime == 0)
                {
                    OldTime += ts.TotalSeconds;
                }
                // Stamina that reached the cap during the countdown, for example from a purchase,
                // ends the countdown through StaminaCountAdd.
                if (MonoSingleton<PlayerData>.instance.Stamina >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("RechargeableMaxStamina"))//MAX
                {
                    StaminaCountAdd(sp_txt_stamina, HeartImgList);
                }
                else
                {
                    // When time runs out, one point is added locally and the refill clock restarts
                    // now. StaminaCountAdd then starts the next countdown if still below the cap.
                    if (ts.TotalSeconds <= 0) //업데이트 후 체력 추가
                    {
                        SteminaOnCoolTime = false;
                        MonoSingleton<PlayerData>.instance.m_StaminaTime = DateTime.Now;
                        MonoSingleton<PlayerData>.instance.Stamina += 1;
                        StaminaCountAdd(sp_txt_stamina, HeartImgList);
                    }
                }
            }
            return;
        }
        else
        {
            StaminaCountAdd(sp_txt_stamina, HeartImgList);
        }
    }

    /// <summary>
    /// Lights hearts for the current stamina and sets the label. At or above the recharge cap it
    /// stops the cooldown; below it, the cooldown restarts from the last refill time.
    /// </summary>
    void StaminaCountAdd(Text txt, List<GameObject> HeartList)
    {
        for (int i = 0; i < HeartList.Count; i++)
        {
            HeartList[i].SetActive(i < MonoSingleton<PlayerData>.instance.Stamina ? true : false);
        }
        if (MonoSingleton<PlayerData>.instance.Stamina >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("RechargeableMaxStamina"))
        {
            SteminaOnCoolTime = false;
            // The label shows the over-cap surplus when there is one; stamina 7 with a cap of 5
            // shows " + 2".
            int add = MonoSingleton<PlayerData>.instance.Stamina - MonoSingleton<ConfigTableMgr>.instance.GetConfigData("RechargeableMaxStamina");
            txt.text = LocalizationMgr.GetMessage(10101);
            if (add > 0)
            {
                txt.text = " + " + add.ToString();
            }
            OldTime = 0;
        }
        else
        {
            // Offline, the refill time is recalculated locally before the due time is derived.
            if (!MonoSingleton<PlayerDataMgr>.instance.OnlineMode)
            {
                OldTime = 0;
                MonoSingleton<PlayerData>.instance.checkStaminaRefillTime();
            }

            double SecDouble = (MonoSingleton<PlayerData>.instance.m_StaminaTimeSeconds - OldTime);

            // StaminaChargingTime is in minutes: a value of 10 makes the next point due 600
            // seconds after m_StaminaTime.
            SteminaTotalTime = MonoSingleton<PlayerData>.instance.m_StaminaTime.AddSeconds(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("StaminaChargingTime") * 60);
            SteminaOnCoolTime = true;
            //enterlobby에서 처리 안하는 이유는 로비에 들어와 있을 수 있기때문
        }
    }

    /// <summary>
    /// Returns true when PlayerValue covers Value. Otherwise it opens a two-button prompt, where
    /// "Yes" closes every popup and opens the shop on the heart tab, and returns false.
    /// </summary>
    public bool NoticeLackWhenGameStartByOpenPopup(int PlayerValue, int Value)
    {
        if (PlayerValue < Value)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, LocalizationMgr.GetMessage(50019))), (string str) =>
                {
                    if (str == "Yes")
                    {
                        MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", Hash("Type", "Heart"), (string str3) => { });
                    }
                });
            return false;
        }
        else
            return true;
    }

    /// <summary>
    /// Parses both color strings with Utils.ConvertToByteList and applies the first four bytes as
    /// RGBA to the label and to every outline. With fewer than four bytes in the text color it only
    /// logs and leaves the colors unchanged.
    /// </summary>
    public void TextColor(string color, Text iconname, UnityEngine.UI.Outline[] outline = null, string outlinecolor = "")
    {
        byte[] bytes = Utils.ConvertToByteList(color);
        byte[] outbyte = null;
        if (outlinecolor != string.Empty)
        {
            outbyte = Utils.ConvertToByteList(outlinecolor);
        }
        if (bytes.Length > 3)
        {
            Color32 colorRed = new Color32(bytes[0], bytes[1], bytes[2], bytes[3]);
            iconname.color = colorRed;
            if (outbyte != null)
            {
                Color32 outcolor = new Color32(outbyte[0], outbyte[1], outbyte[2], outbyte[3]);
                for (int i = 0; i < outline.Length; i++)
                {
                    outline[i].effectColor = outcolor;
                }
            }
        }
        else
        {
            CLog.LogError("TreasureDatail.cs 105 TextColor");
        }
    }

    /// <summary>
    /// Shows the notices one after another: each popup's "No" result opens the next entry. When
    /// count reaches the end, including an empty list, the matching popup step is marked Closed so
    /// the queue moves on.
    /// </summary>
    public void OpenImgUrl<T>(int count, List<T> notice, string PopupName)
    {
        if (count < notice.Count)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup(PopupName, Hash("Data", notice[count]), (string _str) =>
            {
                if (_str == "No")
                {
                    // count += 1 passes the incremented index; the lambda's captured copy of count
                    // changes too, but it is not read again.
                    OpenImgUrl(count += 1, notice, PopupName);
                }
            });
        }
        else
        {
            switch (PopupName)
            {
                case "StageImgNotice":
                    popupStep_StageImageNotice = enumOpenPopupStep.Closed;
                    break;
                case "StageBM":
                    popupStep_StageEventBM = enumOpenPopupStep.Closed;
                    break;
            }
        }
    }

    /// <summary>
    /// Re-flows str into lines no wider than size, using the Text component as a measuring buffer.
    /// Continuation lines start with SetTextEmpty's indent, and anything between '&lt;' and '&gt;'
    /// is collected into tag and discarded, so markup never reaches the output. Any text already in
    /// the component starts the first line, and the component holds the last line afterwards.
    /// </summary>
    public string GetSortStringInfo(Text text, string str, SortStringTextSize size)
    {
        string str2 = string.Empty;
        string str3 = string.Empty;
        bool tagcheck = false;
        string tag = string.Empty;
        float tagsize = text.fontSize + 14;

        for (int i = 0; i < str.Length; i++)
        {
            // Width is measured before each character is added, so a line can end one character
            // past the limit.
            if (text.preferredWidth > (int)size)
            {
                text.text += "\n";
                str2 += text.text;
                text.text = SetTextEmpty(size);
            }
            if (str[i].ToString() == "<")
            {
                tagcheck = true;

            }
            if (tagcheck)
            {
                tag += str[i];
            }
            else
            {
                text.text += str[i];
            }
            if (str[i].ToString() == ">")
            {
                tagcheck = false;
                tag = string.Empty;
            }
        }

        str2 += text.text;
        // The result always ends with a newline.
        return str2 + "\n";
    }

    /// <summary>
    /// Returns 1 for the active character and 2 or higher for a relay slot (slot 0 gives 2, slot 1
    /// gives 3). It returns 0 for characters not owned or not in use.
    /// </summary>
    public int GetRunnernumber(int itemid)
    {
        int num = 0;
        List<PlayerData.UserCharacterItem> relayCharacterList = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;
        PlayerData.UserCharacterItem useritem = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == itemid);
        // While the tag UI is open, the active character comes from the controller's pending
        // choice rather than the saved uid.
        int chartorID = IsOnTagUiMode ? Active_CharacterController.GetCharacterIndex() : MonoSingleton<PlayerData>.instance.GetCharacterID(MonoSingleton<PlayerData>.instance.m_CurCharacterUID);
        if (useritem == null)
        {
            return 0;
        }
        if (useritem.ItemId == chartorID)
        {
            num = 1;
        }
        else if (relayCharacterList.Find(item => item != null && item.ItemId == useritem.ItemId) != null)
        {
            num = 2;
            // num starts at 2 and grows once for every slot before the match, including empty
            // ones.
            for (int i = 0; i < relayCharacterList.Count; i++)
            {
                if (relayCharacterList[i] != null && useritem.ItemId == relayCharacterList[i].ItemId)
                {
                    break;
                }
                else
                    num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Maps runner numbers 1 to 3 to their labels; any other number, including 0, gives an empty
    /// string.
    /// </summary>
    public string RunnerText(int itemid)
    {
        int num = 0;
        num = GetRunnernumber(itemid);
        string numtxt = string.Empty;
        if (num != 0)
        {
            switch (num)
            {
                case 1:
                    numtxt = LocalizationMgr.GetMessage(10258);
                    break;
                case 2:
                    numtxt = LocalizationMgr.GetMessage(10259);
                    break;
                case 3:
                    numtxt = LocalizationMgr.GetMessage(10260);
                    break;
            }
        }
        return numtxt;
    }

    /// <summary>
    /// Indent used for continuation lines: four spaces for slot and evolve widths, three for
    /// enhance, six for select, five otherwise.
    /// </summary>
    public string SetTextEmpty(SortStringTextSize size)
    {
        string str = string.Empty;
        switch (size)
        {
            case SortStringTextSize.TresureSlot:
            case SortStringTextSize.TreasureEvolve:
                str = "    ";
                break;
            case SortStringTextSize.TreasureEnhance:
                str = "   ";
                break;
            case SortStringTextSize.TreasureSelect:
                str = "      ";
                break;
            default:
                str = "     ";
                break;
        }
        return str;
    }

    /// <summary>
    /// Decides whether an event icon shows and, for Guide, also the ad reward icon. Types not
    /// registered in m_EventIcon are ignored.
    /// </summary>
    public void SetLobbyEventIcon(EventIconType type)
    {
        if (m_EventIcon.ContainsKey(type))
        {
            bool isOn = false;
            string icon = string.Empty;
            // Relay type 1 is the only case in which finishing the guide quests unlocks the ad
            // icon.
            bool noCharacterOn = MonoSingleton<PlayerData>.instance.m_relaytype == 1 ? true : false;
            switch (type)
            {
                case EventIconType.Guide:
                    // During a tutorial the ad icon is hidden and the guide icon stays off.
                    if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
                    {
                        SetAdvertisementIcon(false);
                        break;
                    }
                    List<PlayerData.UserQuest> UserQuestList = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);
                    List<QuestInfo> m_QuestList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);
                    // Table guide quests are scanned in order. icon follows the last non-null
                    // LobbyIcon seen, up to the first open quest that has no user record or is not
                    // yet rewarded, and that quest turns the icon on.
                    for (int i = 0; i < m_QuestList.Count; i++)
                    {
                        bool OpenCheck = MonoSingleton<PlayerData>.instance.CheckOpenLimit(m_QuestList[i].Id);
                        PlayerData.UserQuest info = UserQuestList.Find(item => item.QuestId == m_QuestList[i].Id);
                        if (m_QuestList[i].LobbyIcon != null)
                        {
                            icon = m_QuestList[i].LobbyIcon;
                        }
                        if (OpenCheck == true)
                        {
                            if ((info == null || info.IsTakeReward != 1))
                            {
                                isOn = true;
                                break;
                            }
                        }
                    }

                    // With no open guide quest left under relay type 1, the ad icon shows and
                    // didCompleteGuideQuest is set for later activations.
                    if (noCharacterOn)
                    {
                        if (!isOn)
                        {
                            SetAdvertisementIcon(true);
                            didCompleteGuideQuest = true;
                        }
                    }
                    else
                    {
                        SetAdvertisementIcon(false);
                    }
                    break;
                case EventIconType.Review:
                    Dictionary<long, QuestEventInfo> m_ReViewEventDic = MonoSingleton<PlayerData>.instance.GetEventQuestList();
                    QuestInfo m_ReViewQuestInfo = MonoSingleton<PlayerData>.instance.GetEventQuestInfo(QuestTableMgr.Quest_Type.Event);
                    if (m_ReViewQuestInfo != null)
                    {
                        bool isclear = MonoSingleton<PlayerData>.instance.IsClearQuest(m_ReViewQuestInfo.Id);
                        if (!isclear)
                        {
                            foreach (KeyValuePair<long, QuestEventInfo> qset in m_ReViewEventDic)
                            {
                                // Cleared on every entry, so the list ends holding only the
                                // matched quest's link, or nothing when the last entry visited did
                                // not match.
                                ReViewEventWebViewURL.Clear();
                                if (m_ReViewQuestInfo.Id == qset.Value.QuestId)
                                {
                                    isOn = true;
                                    ReViewEventWebViewURL.Add(qset.Value.LinkURL);
                                    break;
                                }
                            }
                        }
                        NowEventQuestId = m_ReViewQuestInfo.Id;
                    }
                    break;
            }
            // The sprite changes only when a lobby icon name was found; otherwise the previous
            // sprite stays.
            if (!string.IsNullOrEmpty(icon))
            {
                m_EventIcon[type].sprite = MonoSingleton<DataMgr>.instance.GetSprite(icon);
            }
            m_EventIcon[type].gameObject.SetActive(isOn);
        }
    }

    void SetAdvertisementIcon(bool active = false)
    {
        // When GameDefine.AdLobby is off, the icon stays hidden whatever is requested.
        if (GameDefine.AdLobby == false)
        {
            sp_obj_AdReward.SetActive(false);
        }
        else
        {
            sp_obj_AdReward.SetActive(active);
        }
    }

    /// <summary>
    /// Fills the selection list with every owned character in ascending grade, then enhance level,
    /// then id. Existing list items are reused and new ones are created only when the list is too
    /// short.
    /// </summary>
    public void CreateListItem()
    {
        List<PlayerData.UserCharacterItem> itemList = MonoSingleton<PlayerData>.instance.GetUserCharacterList();

        // Sorts the list object GetUserCharacterList returns, in place.
        itemList.Sort((x, y) =>
        {
            ItemInfo itemInfo_x = MonoSingleton<ItemTableMgr>.instance.GetItemData(x.ItemId);
            ItemInfo itemInfo_y = MonoSingleton<ItemTableMgr>.instance.GetItemData(y.ItemId);

            int[] comX = { itemInfo_x.Grade, x.EnhanceLevel, x.ItemId };
            int[] comY = { itemInfo_y.Grade, y.EnhanceLevel, y.ItemId };
            for (int i = 0; i < comX.Length; i++)
            {
                // Compares grade, then enhance level, then item id. For example, grade 2 sorts
                // before grade 3, and equal grades fall through to enhance level.
                if (comX[i] < comY[i]) return -1;
                else if (comX[i] > comY[i]) return 1;
            }
            return 0;
        });

        for (int i = 0; i < itemList.Count; i++)
        {
            if (m_CharacterList.GetList().Count <= i)
            {
                m_CharacterList.Add(sp_obj_CharHolder, "ListItemSetMyCharacter");
            }
            m_CharacterList.GetList()[i].SetCharIndex(itemList[i].ItemId);
            m_CharacterList.GetList()[i].SetHasCharacter(true);

            if (m_CharacterList.GetList()[i].sp_img_CharIcon != null)
            {
                m_CharacterList.GetList()[i].SelectCharacter();
            }
        }
        SetActiveDeletBtn();
    }

    /// <summary>
    /// Syncs both relay slots' buttons with the relay list. Delete buttons show only for filled
    /// slots while the selection UI is hidden. The empty placeholder and plus images turn fully
    /// transparent when filled, and the choose prompt shows on unlocked, empty slots.
    /// </summary>
    void SetActiveDeletBtn()
    {
        sp_obj_TagCharDelete2.SetActive(!sp_obj_SelectCharacterUI.activeSelf && CheckRelayCharacterChoice(0));
        sp_obj_TagCharDelete3.SetActive(!sp_obj_SelectCharacterUI.activeSelf && CheckRelayCharacterChoice(1));
        sp_img_EmptyRun2.color = new Color(sp_img_EmptyRun2.color.r, sp_img_EmptyRun2.color.g, sp_img_EmptyRun2.color.b, CheckRelayCharacterChoice(0) ? 0 : 1);
        sp_img_EmptyRun3.color = new Color(sp_img_EmptyRun2.color.r, sp_img_EmptyRun2.color.g, sp_img_EmptyRun2.color.b, CheckRelayCharacterChoice(1) ? 0 : 1);
        sp_img_TagPlusBtnObj2.color = new Color(sp_img_TagPlusBtnObj2.color.r, sp_img_TagPlusBtnObj2.color.g, sp_img_TagPlusBtnObj2.color.b, CheckRelayCharacterChoice(0) ? 0 : 1);
        sp_img_TagPlusBtnObj3.color = new Color(sp_img_TagPlusBtnObj3.color.r, sp_img_TagPlusBtnObj3.color.g, sp_img_TagPlusBtnObj3.color.b, CheckRelayCharacterChoice(1) ? 0 : 1);

        sp_obj_ChooseBox02.SetActive(!sp_obj_LockRealy2.activeSelf && !(CheckRelayCharacterChoice(0)) ? true : false);
        sp_obj_ChooseBox03.SetActive(!sp_obj_LockRealy3.activeSelf && !(CheckRelayCharacterChoice(1)) ? true : false);
    }

    /// <summary>
    /// True only when the relay list is long enough for index and that slot holds a character.
    /// </summary>
    bool CheckRelayCharacterChoice(int index)
    {
        if (MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Count > index && MonoSingleton<PlayerData>.instance.m_RelayCharacterList[index] != null)
            return true;
        return false;
    }

    /// <summary>
    /// Caches the first label's font as the English title font and the episode label's font as the
    /// Korean title font on the first call, then applies the one matching the selected language.
    /// </summary>
    public void SetTitleFont(Text txt)
    {
        if (EngTiTleFont == null)
        {
            EngTiTleFont = txt.font;
        }
        if (KoreanTitleFont == null)
        {
            KoreanTitleFont = sp_txt_EpisordId.font;
        }

        switch (GameDefine.SelectedLanguage)
        {
            case LocalizationMgr.ELanguage.Korean:

                    txt.font = KoreanTitleFont;
                break;

            default:
                txt.font = EngTiTleFont;
                break;
        }
    }

    #region //.애니메이션 관련
    /// <summary>
    /// Plays one candle clip and schedules itself again after that clip's length, forming an
    /// endless loop. Random.Range(1, 10) on ints yields 1 to 9, so the alternate clip plays with a
    /// chance of 1 in 9.
    /// </summary>
    public void CandleRandomAnimPlay()
    {
        int rand = UnityEngine.Random.Range(1, 10);
        if (rand <= 1)
        {
            CandleAnim.Play("UI_Lobby_Candle2");
        }
        else
        {
            CandleAnim.Play("UI_Lobby_Candle");
        }
        AnimatorClipInfo[] clipInfo = CandleAnim.GetCurrentAnimatorClipInfo(0);
        if (clipInfo.Length > 0)
        {
            // Marks the loop as running so UpDateUserLobbyInfo does not start another one.
            AnimCheck = true;
            Invoke("CandleRandomAnimPlay", clipInfo[0].clip.length);
        }
        else
        {
            AnimCheck = false;
            return;
        }
    }

    void SnailRandomAnimPlay()
    {
        // Values 1 to 2 (2 in 9) play the alternate clip, 3 to 5 (3 in 9) the idle clip and 6 to 9
        // (4 in 9) the default clip.
        int rand = UnityEngine.Random.Range(1, 10);
        if (rand <= 2)
        {
            SnailAnim.Play("UI_Lobby_Snail_lich2");
        }
        else if (rand <= 5)
        {
            SnailAnim.Play("UI_Lobby_Snail_Idle");
        }
        else
        {
            SnailAnim.Play("UI_Lobby_Snail");
        }
        AnimatorClipInfo[] clipInfo = SnailAnim.GetCurrentAnimatorClipInfo(0);
        // Without clip info the snail loop stops until UpDateUserLobbyInfo starts it again.
        if (clipInfo.Length > 0)
        {
            Invoke("SnailRandomAnimPlay", clipInfo[0].clip.length);
        }
        else
        {
            return;
        }
    }

    void PlayAnim_RightBtnsScrollUP()
    {
        // State names must exist on whichever right column animator SetButtonGoogleAndFacebook
        // bound.
        RightBtnAnim.Play("UI_Lobby_ScrollUpAni");
    }

    void PlayAnim_RightBtnsScrollDown()
    {
        RightBtnAnim.Play("UI_Lobby_ScrollDownAni");
    }

    void PlayAnim_TagUiModeOn()
    {
        // Plays the tag UI group's on or off state on the animator bound in LobbyInit.
        TagUIModeAnim.Play("UI_Lobby_AniGroupOn");
    }

    void PlayAnim_TagUiModeOff()
    {
        TagUIModeAnim.Play("UI_Lobby_AniGroupOff");
    }
    #endregion

    /// <summary>
    /// Flags which startup popups should open and then sets didFinishToCheckOpenPopup so
    /// loop_manageToOpenPopup starts on the next tick. Each step is flagged from stored PlayerPrefs
    /// and player data, and opening happens later in the queue.
    /// </summary>
    void CheckOpenPopup()
    {
        #region Open Popup - Attendance
        // Attendance opens when no attendance value is stored, or the stored count or attendance
        // id differs from the player's current ones.
        if (PlayerPrefs.GetInt("GetAttendance") == 0 ||
            PlayerPrefs.GetInt("GetAttendance") != MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount ||
            PlayerPrefs.GetInt("GetAttendanceID") != MonoSingleton<PlayerData>.instance.m_AttendanceId)
        {
            popupStep_StageAttendance = enumOpenPopupStep.NeedToOpen;
        }
        #endregion

        #region Open Popup - Image Notice
        // The web view opens when its stored date is not today and a URL exists. The date is
        // compared as "yyyyMMdd", so it shows at most once per stored day.
        if (!PlayerPrefs.GetString("GetWebView").Equals(DateTime.Now.ToString("yyyyMMdd")) && !string.IsNullOrEmpty(MonoSingleton<PlayerData>.instance.m_WebViewURL)) // 웹뷰 로비 최초 1회 노출
        {
            popupStep_StageWebView = enumOpenPopupStep.NeedToOpen;
        }

        List<PlayerData.UserImageNotice> UserImageNoticeList = MonoSingleton<PlayerData>.instance.GetImageNoticeList();

        // One unseen notice today is enough to flag the step; the queue rebuilds the exact list
        // when it opens it.
        for (int i = 0; i < UserImageNoticeList.Count; i++)
        {
            if (!PlayerPrefs.GetString("GetImgView_" + UserImageNoticeList[i].UID.ToString()).Equals(DateTime.Now.ToString("yyyyMMdd")))
            {
                popupStep_StageImageNotice = enumOpenPopupStep.NeedToOpen;
                break;
            }
        }
        #endregion

        #region Open Popup - Event BM
        Dictionary<long, QuestEventInfo> m_ReViewEventDic = MonoSingleton<PlayerData>.instance.GetEventQuestList();

        // Flags the BM step for the first uncleared EventBM quest whose stored date is not today.
        foreach (KeyValuePair<long, QuestEventInfo> qset in m_ReViewEventDic)
        {
            QuestInfo m_ReViewQuestInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(qset.Value.QuestId);
            bool isclear = MonoSingleton<PlayerData>.instance.IsClearQuest(qset.Value.QuestId);
            if (m_ReViewQuestInfo != null)
            {
                if (m_ReViewQuestInfo.Type == QuestTableMgr.Quest_Type.EventBM)
                {
                    if (!PlayerPrefs.GetString("GetEventBM_" + qset.Value.UID.ToString()).Equals(DateTime.Now.ToString("yyyyMMdd")) && !isclear)
                    {
                        popupStep_StageEventBM = enumOpenPopupStep.NeedToOpen;
                        break;
                    }
                }
            }
        }
        #endregion

        #region 나가기 눌렀을 때 결과 화면이 없는 경우 보상 후 팝업 랭킹 노출해주는 곳
        // The game result check is always queued; its handler decides whether there is anything to
        // show.
        popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.NeedToOpen;
        #endregion

        didFinishToCheckOpenPopup = true;
    }

    /// <summary>
    /// Queues the evolve-complete popup for the first buddy in the list. A buddy already waiting is
    /// kept, and an empty list changes nothing.
    /// </summary>
    void CheckEvolveCompleteBuddy(Buddyinfo[] buddyList)
    {
        if (buddyList == null) return;
        if (buddyList.Length > 0)
        {
            popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.NeedToOpen;
            if(buddyInfo == null)
                buddyInfo = buddyList[0];
            didFinishToCheckOpenPopup = true;
        }
    }
    /// <summary>
    /// Buddy shown by the evolve-complete popup; cleared when that popup returns "OK".
    /// </summary>
    CustomNetwork.Buddyinfo buddyInfo = null;

    /// <summary>
    /// Called every loop tick. It does nothing while any popup is current or before a check has
    /// run, and otherwise advances the first step that is not Closed, in the order web view, image
    /// notice, BM, attendance, game result, buddy. A step in Opening blocks all later ones until
    /// its callback closes it.
    /// </summary>
    void loop_manageToOpenPopup()
    {
        if (!string.IsNullOrEmpty(MonoSingleton<StageMgr>.instance.CurPopupName))
        {
            return;
        }
        
        if (!didFinishToCheckOpenPopup)
        {
            return;
        }

        #region Open Popup
        if (popupStep_StageWebView != enumOpenPopupStep.Closed)
        {
            if (popupStep_StageWebView == enumOpenPopupStep.NeedToOpen)
            {
                // Moved to Opening before the request so the next tick does not open it again.
                popupStep_StageWebView = enumOpenPopupStep.Opening;

                MonoSingleton<StageMgr>.instance.OpenPopup("StageWebView", Hash("OpenType", "login"), (string _str) =>
                {
                    if (_str == "Close")
                    {
                        // Only a "Close" result ends this step.
                        popupStep_StageWebView = enumOpenPopupStep.Closed;
                    }
                });
            }
        }
        else if (popupStep_StageImageNotice != enumOpenPopupStep.Closed)
        {
            if (popupStep_StageImageNotice == enumOpenPopupStep.NeedToOpen)
            {
                popupStep_StageImageNotice = enumOpenPopupStep.Opening;

                List<PlayerData.UserImageNotice> UserImageNoticeList = MonoSingleton<PlayerData>.instance.GetImageNoticeList();
                List<PlayerData.UserImageNotice> list = new List<PlayerData.UserImageNotice>();

                for (int i = 0; i < UserImageNoticeList.Count; i++)
                {
                    if (!PlayerPrefs.GetString("GetImgView_" + UserImageNoticeList[i].UID.ToString()).Equals(DateTime.Now.ToString("yyyyMMdd")))
                    {
                        list.Add(UserImageNoticeList[i]);
                    }
                }

                // Opens only the notices not yet seen today, one after another through OpenImgUrl.
                OpenImgUrl(0, list, "StageImgNotice");
            }
        }
        else if (popupStep_StageEventBM != enumOpenPopupStep.Closed)
        {
            if (popupStep_StageEventBM == enumOpenPopupStep.NeedToOpen)
            {
                popupStep_StageEventBM = enumOpenPopupStep.Opening;

                Dictionary<long, QuestEventInfo> m_ReViewEventDic = MonoSingleton<PlayerData>.instance.GetEventQuestList();

                List<QuestEventInfo> list = new List<QuestEventInfo>();

                foreach (KeyValuePair<long, QuestEventInfo> qset in m_ReViewEventDic)
                {
                    QuestInfo m_ReViewQuestInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(qset.Value.QuestId);
                    bool isclear = MonoSingleton<PlayerData>.instance.IsClearQuest(qset.Value.QuestId);
                    if (m_ReViewQuestInfo != null)
                    {
                        if (m_ReViewQuestInfo.Type == QuestTableMgr.Quest_Type.EventBM)
                        {
                            if (!PlayerPrefs.GetString("GetEventBM_" + qset.Value.UID.ToString()).Equals(DateTime.Now.ToString("yyyyMMdd")) && !isclear)
                            {
                                list.Add(qset.Value);
                            }
                        }
                    }
                }

                OpenImgUrl(0, list, "StageBM");
            }
        }
        else if (popupStep_StageAttendance != enumOpenPopupStep.Closed)
        {
            if (popupStep_StageAttendance == enumOpenPopupStep.NeedToOpen)
            {
                popupStep_StageAttendance = enumOpenPopupStep.Opening;

                MonoSingleton<StageMgr>.instance.OpenPopup("StageAttendance", null, (string str) =>
                {
                    if (str == "No")
                    {
                        // Only a "No" result ends the attendance step.
                        popupStep_StageAttendance = enumOpenPopupStep.Closed;
                    }
                });
            }
        }
        else if (popupStep_CheckGameResultLeft_AndHandleIfExist != enumOpenPopupStep.Closed)
        {
            if (popupStep_CheckGameResultLeft_AndHandleIfExist == enumOpenPopupStep.NeedToOpen)
            {
                popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.Opening;

                MonoSingleton<OngoingGameDataMgr>.instance.CheckGameResultLeft_AndHandleIfExist(() =>
                {
                    // The game result handler reports completion through this callback whatever it
                    // showed.
                    popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.Closed;
                });
            }
        }
        else if (popupStep_StageEvolveCompleteBuddy != enumOpenPopupStep.Closed)
        {
            if (popupStep_StageEvolveCompleteBuddy == enumOpenPopupStep.NeedToOpen)
            {
                popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.Opening;
                MonoSingleton<StageMgr>.instance.OpenPopup("StageEvolveCompleteBuddy", Hash("Info", buddyInfo), (string str) =>
                {
                    // Only "OK" closes the buddy step and releases the stored buddy.
                    if (str == "OK")
                    {
                        popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.Closed;
                        buddyInfo = null;
                    }
                });
            }
        }
        #endregion

        #region State 체크 
        // Once the tracked steps are Closed, the gate and the tutorial flag are cleared so later
        // checks can queue popups again.
        if (
            popupStep_StageWebView == enumOpenPopupStep.Closed
            &&
            popupStep_StageAttendance == enumOpenPopupStep.Closed
            &&
            popupStep_CheckGameResultLeft_AndHandleIfExist == enumOpenPopupStep.Closed
            &&
            popupStep_StageAttendance == enumOpenPopupStep.Closed
            && 
            popupStep_StageEvolveCompleteBuddy == enumOpenPopupStep.Closed
            )
        {
            tutorialEnd = false;
            didFinishToCheckOpenPopup = false;
        }
        #endregion
    }

    /// <summary>
    /// Redraws the top bar for any event whose name contains "changeStatus". TutorialEnd sets
    /// tutorialEnd and queues the startup popups that init skipped. Every event returns true.
    /// </summary>
    bool RennoTro.IListener.HandleEvent(string eventName, object data)
    {
        if (eventName.Contains("changeStatus"))
        {
            SetUserTopInfo();
        }
        else if (eventName == "TutorialEnd")
        {
            tutorialEnd = true;
            CheckOpenPopup();
        }
        return true;
    }
}
