/*
 * Runs the quest popup, which shows daily, weekly and episode quests in three tabs built from
 * PlayerData quest lists that are sorted by ComplateQuest and then filtered by FilteringShowQuest.
 * init sets the localized labels and picks between an episode button list (client V4_3 and later)
 * and five fixed episode buttons, then opens the Daily tab; QuestPopupOpen fetches quests from the
 * server and fills the lists. Lists are built either from pooled ListItemQuest objects kept in
 * three maps keyed by quest id, or, when GameDefine.DynamicScrollOn is set, from
 * LoopVerticalScrollRect cells that read SortQuestList. SetAlarm recomputes the alarm markers on
 * tabs and episode buttons, and curEpisodeType chooses which episode the Normal list shows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using UnityEngine.UI;

/// <summary>
/// Registers itself with ListenerManager in init, so HandleEvent receives the "SelectEpisodeQuest"
/// and "FirstSetting" events.
/// </summary>
public class StageQuest : Stage, IListener
{
    public delegate void CallBack(PlayerData.QuestType type);
    public delegate void EpisodeBtnCallBack(EpisodeType type);
    /// <summary>
    /// Signature of the static m_RefreshQuestTab hook.
    /// </summary>
    public delegate void RefreshQuestTab();

    /// <summary>
    /// Values equal the episode ids passed to QuestTableMgr and PlayerData. MAX bounds the loop in
    /// CreateEpisodeBtn, so only EP1 to EP10 can get buttons. The "EP{n}" names are also parsed in
    /// SetAlarm and matched against object names in SetEpisodeTab.
    /// </summary>
    public enum EpisodeType
    {
        EP1 = 1,
        EP2 = 2,
        EP3 = 3,
        EP4 = 4,
        EP5 = 5,
        EP6 = 6,
        EP7 = 7,
        EP8 = 8,
        EP9 = 9,
        EP10 = 10,
        MAX = 11,
    }

    /// <summary>
    /// init points this at QuestPopupOpen, so other code can re-fetch and redraw the popup. Because
    /// it is static, it refers to whichever instance ran init last.
    /// </summary>
    public static RefreshQuestTab m_RefreshQuestTab;

    /// <summary>
    /// Daily map from quest id to its pooled list item, used in the non-dynamic mode.
    /// QuestPopupOpen treats an empty daily map as the first open.
    /// </summary>
    Dictionary<int, ListItemQuest> m_dailyQuestList = new Dictionary<int, ListItemQuest>();
    Dictionary<int, ListItemQuest> m_weeklyQuestList = new Dictionary<int, ListItemQuest>();
    Dictionary<int, ListItemQuest> m_normalQuestList = new Dictionary<int, ListItemQuest>();
    /// <summary>
    /// Episode shown by the Normal list. GetEpisodeIdByEpisodeType casts it straight to the episode
    /// id, so EP1 gives 1.
    /// </summary>
    EpisodeType curEpisodeType = EpisodeType.EP1;
    private bool IsChangeTab = false;

    private LoopVerticalScrollRect EpisordScroll = null;
    private LoopVerticalScrollRect DailyScroll = null;
    private LoopVerticalScrollRect WeeklyScroll = null;
    private GameObject NowHolder = null;
    /// <summary>
    /// Lets SetAlarm act on an alarmed episode quest. Before V4_3 it is set only by init in the
    /// dynamic mode and is cleared after the first such quest, so only one episode switch happens.
    /// From V4_3 on, SetAlarm sets it again on every hit.
    /// </summary>
    private bool IsChangeEpTab = false;
    
    /// <summary>
    /// Sorted, filtered list for each quest type. setItemData reads it by cell index.
    /// ApplyDynamicScrollItem replaces an entry before it resizes its scroll.
    /// </summary>
    private Dictionary<PlayerData.QuestType, List<PlayerData.UserQuest>> SortQuestList = new Dictionary<PlayerData.QuestType, List<PlayerData.UserQuest>>();
    List<PlayerData.UserQuest> EpisodeQuestList = new List<PlayerData.UserQuest>();
    ScrollRect episodeSubScroll = null;
    /// <summary>
    /// Keys have the form "sp_btn_EP{n}On", "Off" and "Lock", and each maps to that child of a
    /// fixed button. AddEpisodeObj fills the map only on clients below V4_3, so on newer clients it
    /// stays empty and the loops in CheckLock and SetEpisodeTab do nothing.
    /// </summary>
    Dictionary<string, GameObject> m_EpisodeOnOffList = new Dictionary<string, GameObject>();
    /// <summary>
    /// Episode buttons for V4_3 and later, one for each episode that has quests, kept in episode
    /// order.
    /// </summary>
    ListItemManager<ListItemEpisodeBtn> m_EpisodeListItem = new ListItemManager<ListItemEpisodeBtn>();
    /// <summary>
    /// Makes RefreshEpisodeAlarmScrollItem act once. The close button and the Daily and Weekly tabs
    /// reset it, but the Episode tab does not.
    /// </summary>
    bool EpisodeListActive = false;
    //remain time
    private DateTime time;
    private Text timeText;
    /// <summary>
    /// Set from server time plus the refresh seconds each time the quest list arrives.
    /// GetRemainTime counts down to these two values.
    /// </summary>
    private DateTime remainTime_d = DateTime.Now;
    private DateTime remainTime_w = DateTime.Now;
    /// <summary>
    /// Quest type of the cell that setItemData filled last. GetRemainTime uses it to pick which
    /// countdown label to update.
    /// </summary>
    private PlayerData.QuestType m_type = PlayerData.QuestType.Normal;

    public Text sp_txt_Title { get; set; }
    public Text sp_txt_DailyBonus { get; set; }
    public Text sp_txt_DailyQuestInfo { get; set; }
    public Text sp_txt_WeeklyQuestInfo { get; set; }
    public GameObject sp_obj_DailyTab { get; set; }
    public GameObject sp_obj_WeeklyTab { get; set; }
    public GameObject sp_obj_EpisodeTab { get; set; }
    public GameObject sp_obj_DailyOn { get; set; }
    public GameObject sp_obj_DailyOff { get; set; }
    public GameObject sp_obj_WeeklyOn { get; set; }
    public GameObject sp_obj_WeeklyOff { get; set; }
    public GameObject sp_obj_EpisodeOn { get; set; }
    public GameObject sp_obj_EpisodeOff { get; set; }
    public GameObject sp_obj_DailyQuestHolder { get; set; }
    public GameObject sp_obj_WeeklyQuestHolder { get; set; }
    public GameObject sp_obj_EpisodeQuestHolder { get; set; }
    public GameObject sp_obj_EpisodeView { get; set; }
    public GameObject sp_obj_DailyView { get; set; }
    public GameObject sp_obj_WeeklyView { get; set; }
    public GameObject sp_obj_DailyAlarm { get; set; }
    public GameObject sp_obj_WeeklyAlarm { get; set; }
    public GameObject sp_obj_EpisodeAlarm { get; set; }
    public Text sp_txt_DailyTitleInfo { get; set; }
    public Text sp_txt_WeeklyTitleInfo { get; set; }
    public Text sp_txt_EpisodeTitleInfo { get; set; }
    public Button sp_btn_EP1 { get; set; }
    public Button sp_btn_EP2 { get; set; }
    public Button sp_btn_EP3 { get; set; }
    public Button sp_btn_EP4 { get; set; }
    public Button sp_btn_EP5 { get; set; }
    public Text sp_txt_DailyOnTitle { get; set; }
    public Text sp_txt_DailyOffTitle { get; set; }
    public Text sp_txt_WeeklyOnTitle { get; set; }
    public Text sp_txt_WeeklyOffTitle { get; set; }
    public Text sp_txt_EpisodeOnTitle { get; set; }
    public Text sp_txt_EpisodeOffTitle { get; set; }
    public GameObject sp_obj_FirstUpdateUI { get; set; }
    public GameObject sp_obj_BasicUI { get; set; }
    public GameObject sp_obj_EpisodeBtnHolder { get; set; }

    /// <summary>
    /// "SelectEpisodeQuest" repaints the episode buttons and rebuilds the Normal list for the
    /// current curEpisodeType. "FirstSetting" recomputes the alarms and then jumps to the first
    /// alarmed episode. Other event names are ignored, and the method always returns true.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName == "SelectEpisodeQuest")
        {
            EpisodeBtnOnOff();
            if (GameDefine.DynamicScrollOn)
                ApplyDynamicScrollItem(PlayerData.QuestType.Normal);
            else
                AddScrollItem(PlayerData.QuestType.Normal);
        }
        else if (eventName == "FirstSetting")
        {
            SetAlarm();
            RefreshEpisodeAlarmScrollItem();
        }
        return true;
    }

    /// <summary>
    /// The loading indicator switched on here is switched off by the SetTab(Daily) call at the end,
    /// which turns it on and off again. The listener must be registered before any event can reach
    /// HandleEvent.
    /// </summary>
    public override void init()
    {
        m_RefreshQuestTab = QuestPopupOpen;
        StageLobby.instance.SetTitleFont(sp_txt_Title);
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
        MonoSingleton<ListenerManager>.instance.AddListener(this);
        sp_txt_Title.text = LocalizationMgr.GetMessage(10500);
        sp_txt_DailyTitleInfo.text = LocalizationMgr.GetMessage(10503);
        sp_txt_WeeklyTitleInfo.text = LocalizationMgr.GetMessage(10504);
        sp_txt_EpisodeTitleInfo.text = LocalizationMgr.GetMessage(10513);
        sp_txt_DailyBonus.text = LocalizationMgr.GetMessage(10507);
        sp_txt_DailyQuestInfo.text = LocalizationMgr.GetMessage(10508);
        sp_txt_WeeklyQuestInfo.text = LocalizationMgr.GetMessage(10512);
        sp_txt_DailyOnTitle.text = LocalizationMgr.GetMessage(10501);
        sp_txt_DailyOffTitle.text = LocalizationMgr.GetMessage(10501);
        sp_txt_WeeklyOnTitle.text = LocalizationMgr.GetMessage(10502);
        sp_txt_WeeklyOffTitle.text = LocalizationMgr.GetMessage(10502);
        sp_txt_EpisodeOnTitle.text = LocalizationMgr.GetMessage(10511);
        sp_txt_EpisodeOffTitle.text = LocalizationMgr.GetMessage(10511);

        // The five fixed buttons are used only by older clients. Each one must have children named
        // with the suffixes On, Off and Lock, or AddEpisodeObj fails.
        if(GameDefine.Version_Client < TangentDefineEnum.ClientVersion.Client_V4_3)
        {
            AddEpisodeObj(sp_btn_EP1);
            AddEpisodeObj(sp_btn_EP2);
            AddEpisodeObj(sp_btn_EP3);
            AddEpisodeObj(sp_btn_EP4);
            AddEpisodeObj(sp_btn_EP5);
        }

        // In the dynamic mode, the looping scroll components are taken from the three views.
        // IsChangeEpTab is set so the first alarmed episode quest can select its episode.
        if (GameDefine.DynamicScrollOn)
        {
            EpisordScroll = sp_obj_EpisodeView.GetComponent<LoopVerticalScrollRect>();
            DailyScroll = sp_obj_DailyView.GetComponent<LoopVerticalScrollRect>();
            WeeklyScroll = sp_obj_WeeklyView.GetComponent<LoopVerticalScrollRect>();
            IsChangeEpTab = true;
        }

        // Exactly one of FirstUpdateUI (V4_3 and later) and BasicUI (older clients) is active.
        sp_obj_FirstUpdateUI.SetActive(GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3);
        episodeSubScroll = sp_obj_FirstUpdateUI.GetComponent<ScrollRect>();

        sp_obj_BasicUI.SetActive(GameDefine.Version_Client < TangentDefineEnum.ClientVersion.Client_V4_3);

        // In the non-dynamic mode this only switches visibility, because the items are created
        // later in QuestPopupOpen.
        SetTab(PlayerData.QuestType.Daily);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        QuestPopupOpen();
    }

    /// <summary>
    /// Fetches the quest list asynchronously, and all the work runs in the callback only when
    /// success is true. IsChangeTab is raised before the request, and SetAlarm lowers it when it
    /// finds an alarmed quest.
    /// </summary>
    private void QuestPopupOpen()
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
        IsChangeTab = true;
        MonoSingleton<PlayerDataMgr>.instance.GetQuestList((p, success) =>
        {
            if (success)
            {
                // For example, a daily refresh value of 7200 seconds makes remainTime_d the server
                // time plus two hours.
                remainTime_d = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_QuestDailyRefreshTime);
                remainTime_w = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_QuestWeeklyRefreshTime);


                // On older clients SetAlarm can call SetEpisodeTab, which changes curEpisodeType.
                // It must therefore run before the Normal list is built from
                // GetEpisodeIdByEpisodeType.
                SetAlarm();

                // In the non-dynamic mode, the list items are created on the first open and only
                // refreshed on later opens; in the dynamic mode the three scrolls are refreshed.
                if (GameDefine.DynamicScrollOn == false)
                {
                    if (m_dailyQuestList.Count == 0)
                        AddScrollItem();
                    else
                        RefreshScrollItem();
                }
                else
                {
                    ApplyDynamicScrollItem(PlayerData.QuestType.Daily);
                    ApplyDynamicScrollItem(PlayerData.QuestType.Weekly);
                    ApplyDynamicScrollItem(PlayerData.QuestType.Normal);
                }



                // Newer clients build or reuse one button per episode. Older clients recompute the
                // lock states of the fixed buttons.
                if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
                {
                    CreateEpisodeBtn();
                }
                else
                {
                    CheckLock();
                }

                BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);

                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);

            }
        });
    }

    public override void loop()
    {
        base.loop();
    }

    /// <summary>
    /// Dispatches on the clicked object's name after the base handling. Names that match no case
    /// are ignored here.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_DailyBonus":
                MonoSingleton<StageMgr>.instance.OpenPopup("StageAttendance", null, (str) => { }, false);
                break;
            case "Btn_DailyTab":
            case "Btn_WeeklyTab":
            case "Btn_EpisodeTab":
                SetTab(go.name);
                break;

            case "sp_btn_EP1":
            case "sp_btn_EP2":
            case "sp_btn_EP3":
            case "sp_btn_EP4":
            case "sp_btn_EP5":
                // The version check comes first, so on newer clients the map is never indexed and
                // cannot throw. A fixed button reacts only while its Lock child is inactive.
                if (GameDefine.Version_Client < TangentDefineEnum.ClientVersion.Client_V4_3 && m_EpisodeOnOffList[go.name + "Lock"].activeSelf == false)
                    SetEpisodeTab(go.name);
                break;
            // Clearing EpisodeListActive lets the next "FirstSetting" event jump to an alarmed
            // episode again. The popup is closed before PopupCallback is called with an empty
            // string.
            case "Button_Close":
                EpisodeListActive = false;
                CLog.Log("EpisodeListActive : " + EpisodeListActive);
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
            
                if (null != PopupCallback)
                {
                    PopupCallback(string.Empty);
                }
                break;
        }
    }

    /// <summary>
    /// Selects the first episode button whose alarm is on, repaints the buttons, rebuilds all three
    /// lists and scrolls to that button. If no button has an alarm, it scrolls to the current
    /// episode instead. The guard makes this happen once until EpisodeListActive is reset.
    /// </summary>
    private void RefreshEpisodeAlarmScrollItem()
    {
        if (EpisodeListActive == true)
        {
            return;
        }

        EpisodeListActive = true;
        List<ListItemEpisodeBtn> list = m_EpisodeListItem.GetList();
        bool isDailyQuest = false;

        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].GetAlarmActive())
            {
                SetEpisodeIdByEpisodeType(list[i].GetEpisodeType());
                EpisodeBtnOnOff();
                RefreshScrollItem();
                EpisodeAlarmScrollPosition(i);
                isDailyQuest = true;
                break;
            }
        }

        if (isDailyQuest == false)
        {
            // Position id - 1 matches the button's place only when every lower episode has a
            // button, because CreateEpisodeBtn skips episodes that have no quests. For example,
            // EP3 maps to index 2.
            EpisodeAlarmScrollPosition(GetEpisodeIdByEpisodeType() - 1);
        }
    }

    /// <summary>
    /// Maps a button index to a horizontal position between 0 and 1 by dividing by the number of
    /// buttons. With five buttons, index 2 gives 0.4 and the last index, 4, gives 0.8.
    /// </summary>
    private void EpisodeAlarmScrollPosition(int index)
    {
        ScrollRect scrollRect = sp_obj_FirstUpdateUI.GetComponent<ScrollRect>();
        float position = (float)index / (float)sp_obj_EpisodeBtnHolder.transform.childCount;
        scrollRect.horizontalNormalizedPosition = position;
    }

    /// <summary>
    /// Callback handed to each episode button. It only stores the type and redraws nothing itself.
    /// </summary>
    private void SetSelectEpisodeId(EpisodeType type)
    {
        curEpisodeType = type;
    }

    private void CreateEpisodeBtn()
    {
        int index = 0;
        // Walks EP1 to EP10. For example, if EP3 has no quests, EP4 takes slot 2.
        for(EpisodeType type = EpisodeType.EP1; type < EpisodeType.MAX; ++type)
        {
            // A null list and an empty list are treated the same way, and neither gets a button.
            List<QuestInfo> questList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByEpisode((int)type);
            if (questList != null && questList.Count > 0)
            {
                // Buttons sit in episode order, one for each episode with quests; an episode with
                // no quests gets no button. One is added only when that slot does not exist yet,
                // so reopening the popup reuses the existing buttons.
                if (m_EpisodeListItem.GetList().Count <= index)
                    m_EpisodeListItem.Add(sp_obj_EpisodeBtnHolder, "ListItemEpisodeBtn");
                m_EpisodeListItem.GetList()[index++].SetInfo(type, SetSelectEpisodeId);
            }
        }
        // Runs after every button has its type, so each one can compare itself with
        // curEpisodeType.
        EpisodeBtnOnOff();
    }

    /// <summary>
    /// Each button decides its own look by comparing its type with curEpisodeType inside
    /// BtnController.
    /// </summary>
    private void EpisodeBtnOnOff()
    {
        for(int i = 0; i < m_EpisodeListItem.GetList().Count; ++i)
        {
            m_EpisodeListItem.GetList()[i].BtnController(curEpisodeType);
        }
    }

    /// <summary>
    /// For example, the button sp_btn_EP2 adds the keys sp_btn_EP2On, sp_btn_EP2Off and
    /// sp_btn_EP2Lock. A missing child makes FindChild return null, and reading .gameObject from it
    /// throws.
    /// </summary>
    private void AddEpisodeObj(Button episodeBtn)
    {
        string onObjName = string.Format("{0}On", episodeBtn.name);
        string offObjName = string.Format("{0}Off", episodeBtn.name);
        string lockObjName = string.Format("{0}Lock", episodeBtn.name);

        m_EpisodeOnOffList[onObjName] = episodeBtn.transform.FindChild(onObjName).gameObject;
        m_EpisodeOnOffList[offObjName] = episodeBtn.transform.FindChild(offObjName).gameObject;
        m_EpisodeOnOffList[lockObjName] = episodeBtn.transform.FindChild(lockObjName).gameObject;
    }

    /// <summary>
    /// Builds all three non-dynamic lists, with the Normal list built for curEpisodeType. Alarms
    /// are recomputed first and the loading indicator is shown around the work.
    /// </summary>
    public void AddScrollItem()
    {
        SetAlarm();
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
        AddScrollItem(PlayerData.QuestType.Normal);
        AddScrollItem(PlayerData.QuestType.Daily);
        AddScrollItem(PlayerData.QuestType.Weekly);
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
    }

    /// <summary>
    /// Rebuilds one looping scroll for the given type, which must be Daily, Weekly or Normal. The
    /// Normal list comes from the current episode, so its cells are cleared first because the
    /// episode may have changed.
    /// </summary>
    public void ApplyDynamicScrollItem(PlayerData.QuestType type)
    {
        SetAlarm();
        List<PlayerData.UserQuest> list = null;
        LoopVerticalScrollRect scrollRect = null;
        GameObject holder = null;
        switch (type)
        {
            case PlayerData.QuestType.Daily:
                holder = sp_obj_DailyQuestHolder;
                list = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Daily);
                scrollRect = DailyScroll;
                break;
            case PlayerData.QuestType.Weekly:
                holder = sp_obj_WeeklyQuestHolder;
                list = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Weekly);
                scrollRect = WeeklyScroll;
                break;
            case PlayerData.QuestType.Normal:
                holder = sp_obj_EpisodeQuestHolder;
                list = MonoSingleton<PlayerData>.instance.GetUserEpisodeQuestList(GetEpisodeIdByEpisodeType());
                scrollRect = EpisordScroll;
                scrollRect.ClearCells();
                break;
        }

        // Sorting happens before filtering, and filtering keeps the input order, so the cells show
        // quests in ComplateQuest order.
        list.Sort(ComplateQuest);
        list = FilteringShowQuest(list);

        if (!SortQuestList.ContainsKey(type))
            SortQuestList[type] = new List<PlayerData.UserQuest>();

        SortQuestList[type].Clear();
        SortQuestList[type] = list;

        // The cell count is set first. Init, which gives the scroll its factory and cell filler,
        // runs only while the holder has no children and there is at least one quest. Every other
        // call just refreshes the existing cells, and an empty list with no children only sets the
        // count to zero.
        scrollRect.ChangeTotalCount(list.Count);
        if (holder.transform.childCount == 0 && list.Count > 0)
            scrollRect.Init(list.Count, () => InstantiateItemForDynamicScroll(holder), (obj, index) => setItemData(obj, index, holder));
        else
            scrollRect.RefreshScroll();
    }

    /// <summary>
    /// Keeps a quest, once, if it has a table entry and the player has cleared every quest id
    /// that its open-limit entries of type QuestId list. Entries of any other type do not hide it.
    /// </summary>
    private List<PlayerData.UserQuest> FilteringShowQuest(List<PlayerData.UserQuest> src)
    {
        // Builds a new list in the same order as src, so an earlier sort is preserved.
        var holder = new List<PlayerData.UserQuest>();
        for (int i = 0; i < src.Count; ++i)
        {
            QuestInfo questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(src[i].QuestId);
            if (questInfo != null)
            {
                bool isShow = true;
                for (int j = 0; j < questInfo.ListOpenLimit.Count; j++)
                {
                    if (questInfo.ListOpenLimit[j].Type == QuestTableMgr.OpenLimitType.QuestId)
                    {
                        for (int k = 0; k < questInfo.ListOpenLimit[j].Value.Length; ++k)
                        {
                            // Open 조건에 걸려있는 QuestId 값이 클랜 완료 상태가 아닐 경우
                            if (MonoSingleton<PlayerData>.instance.IsClearQuest(questInfo.ListOpenLimit[j].Value[k]) == false)
                                isShow = false;
                        }
                    }
                }
                if (isShow)
                    holder.Add(src[i]);
            }
        }
        return holder;
    }

    /// <summary>
    /// Builds the non-dynamic list for one type, which must be Daily, Weekly or Normal. For Normal,
    /// it hides the old items and clears the map here, so a change of episode reuses them through
    /// CreateItem. Daily and Weekly rely on the map already being empty, either on the first open
    /// or after RefreshScrollItem_Quest.
    /// </summary>
    public void AddScrollItem(PlayerData.QuestType type)
    {
        GameObject holder = null;
        List<PlayerData.UserQuest> list = null;
        Dictionary<int, ListItemQuest> m_questList = null;
        switch (type)
        {
            case PlayerData.QuestType.Daily:
                holder = sp_obj_DailyQuestHolder;
                list = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Daily);
                m_questList = m_dailyQuestList;
                break;
            case PlayerData.QuestType.Weekly:
                holder = sp_obj_WeeklyQuestHolder;
                list = MonoSingleton<PlayerData>.instance.GetUserQuestListByType(PlayerData.QuestType.Weekly);
                m_questList = m_weeklyQuestList;
                break;
            case PlayerData.QuestType.Normal:
                holder = sp_obj_EpisodeQuestHolder;
                list = MonoSingleton<PlayerData>.instance.GetUserEpisodeQuestList(GetEpisodeIdByEpisodeType());
                m_questList = m_normalQuestList;
                foreach (var item in m_questList.Values)
                    item.gameObject.SetActive(false);
                m_questList.Clear();
                break;
        }

        list.Sort(ComplateQuest);
        list = FilteringShowQuest(list);

        for (int i = 0; i < list.Count; ++i)
        {
            PlayerData.UserQuest userQuest = list[i];
            // CheckOpenLimit is a second gate after FilteringShowQuest, and only quests that pass
            // it get an item.
            bool isOpened = MonoSingleton<PlayerData>.instance.CheckOpenLimit(userQuest.QuestId);
            if (isOpened)
            {
                // A quest id that is already in the map is logged and skipped.
                if (m_questList.ContainsKey(userQuest.QuestId))
                    CLog.Log("AddScrollItem, Overlap QuestID : " + userQuest.QuestId);
                else
                    m_questList[userQuest.QuestId] = CreateItem(holder, "ListItemQuest", "ListItemQuest", userQuest, type);
            }
        }
    }

    /// <summary>
    /// Orders quests by IsTakeReward ascending, then quests that reached their target before those
    /// that did not, then by table Id. For example, quest A at 5 of 5 and quest B at 2 of 5, both
    /// with the same IsTakeReward, give A flag 0 and B flag 1, so A sorts first. Both quest ids
    /// must have table entries, because their fields are read without null checks.
    /// </summary>
    public int ComplateQuest(PlayerData.UserQuest item1, PlayerData.UserQuest item2)
    {
        if (item1.IsTakeReward < item2.IsTakeReward)
            return -1;
        else if (item1.IsTakeReward == item2.IsTakeReward)
        {
            QuestInfo item1Info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(item1.QuestId);
            QuestInfo item2Info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(item2.QuestId);

            // The flag is 0 when Value has reached the Postcondition target and 1 while it is
            // still short.
            int item1CompleteFlag = item1Info.Postcondition.Value > item1.Value ? 1 : 0;
            int item2CompleteFlag = item2Info.Postcondition.Value > item2.Value ? 1 : 0;

            if (item1CompleteFlag < item2CompleteFlag)
            {
                return -1;
            }
            if (item1CompleteFlag == item2CompleteFlag)
            {
                // Ties on both keys fall back to the table Id in ascending order; the same quest
                // gives 0.
                return item1Info.Id.CompareTo(item2Info.Id);
            }
        }


        // Reached when item1 has the larger IsTakeReward, or when the rewards tie and item1 has
        // the larger flag.
        return 1;
    }

    /// <summary>
    /// Rebuilds the Daily, Weekly and Normal lists in that order, with the loading indicator shown
    /// around the work.
    /// </summary>
    public void RefreshScrollItem()
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
        RefreshScrollItem_Quest(PlayerData.QuestType.Daily);
        RefreshScrollItem_Quest(PlayerData.QuestType.Weekly);
        RefreshScrollItem_Quest(PlayerData.QuestType.Normal);
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
    }

    /// <summary>
    /// Also handed to every non-dynamic ListItemQuest as its refresh callback. Hiding all children
    /// first makes every existing object available for CreateItem to reuse, and the map is emptied
    /// so that AddScrollItem(type) can fill it again.
    /// </summary>
    private void RefreshScrollItem_Quest(PlayerData.QuestType type)
    {
        Transform holder = null;
        Dictionary<int, ListItemQuest> m_questList = null;
        switch (type)
        {
            case PlayerData.QuestType.Daily:
                holder = sp_obj_DailyQuestHolder.transform;
                m_questList = m_dailyQuestList;
                break;
            case PlayerData.QuestType.Weekly:
                holder = sp_obj_WeeklyQuestHolder.transform;
                m_questList = m_weeklyQuestList;
                break;
            case PlayerData.QuestType.Normal:
                holder = sp_obj_EpisodeQuestHolder.transform;
                m_questList = m_normalQuestList;
                break;
        }

        for (int i = 0; i < holder.childCount; ++i)
            holder.GetChild(i).gameObject.SetActive(false);

        m_questList.Clear();
        SetAlarm();
        if (GameDefine.DynamicScrollOn)
            ApplyDynamicScrollItem(type);
        else
            AddScrollItem(type);
    }


    /// <summary>
    /// Reuses the first inactive child of the holder, or instantiates the prefab and parents it at
    /// unit scale. The flag passed to SyncItemData is true for a reused child and false for a newly
    /// instantiated one.
    /// </summary>
    private ListItemQuest CreateItem(GameObject parent, string prefabName, string scriptName, PlayerData.UserQuest useritem, PlayerData.QuestType type)
    {
        GameObject insetObject = null;

        Transform holder = parent.transform;
        bool isNewItem = false;
        for (int i = 0; i < holder.childCount; ++i)
        {
            if (holder.GetChild(i).gameObject.activeSelf == false)
            {
                insetObject = holder.GetChild(i).gameObject;
                isNewItem = true;
                break;
            }
        }
        if (insetObject == null)
        {
            GameObject prefab = BuildUI.Instance.LoadPrefabFromListOrAB(prefabName, scriptName, false);
            insetObject = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            Radical.SetParent(insetObject.transform, parent);
            insetObject.transform.localScale = Vector3.one;
        }

        ListItemQuest infoItem = insetObject.GetComponent<ListItemQuest>();
        infoItem.SyncItemData(useritem, RefreshScrollItem_Quest, type, isNewItem);

        return infoItem;
    }

    /// <summary>
    /// An empty name counts as the Daily tab. On older clients the Episode tab also selects the
    /// fixed button for PlayerData.CurEpisodeID.
    /// </summary>
    public void SetTab(string name)
    {
        switch (name)
        {
            case "":
            case "Btn_DailyTab":
                SetTab(PlayerData.QuestType.Daily);
                EpisodeListActive = false;
                CLog.Log("EpisodeListActive : " + EpisodeListActive);
                break;
            case "Btn_WeeklyTab":
                SetTab(PlayerData.QuestType.Weekly);
                EpisodeListActive = false;
                CLog.Log("EpisodeListActive : " + EpisodeListActive);
                break;
            case "Btn_EpisodeTab":
                SetTab(PlayerData.QuestType.Normal);
				if(GameDefine.Version_Client < TangentDefineEnum.ClientVersion.Client_V4_3)
                    SetEpisodeTab(string.Format("sp_btn_EP{0}", MonoSingleton<PlayerData>.instance.CurEpisodeID));
                CLog.Log("EpisodeListActive : " + EpisodeListActive);
                break;
        }
    }

    /// <summary>
    /// An empty name selects EP1. A name that matches no case leaves curEpisodeType unchanged, but
    /// the Normal list is still rebuilt.
    /// </summary>
    public void SetEpisodeTab(string name)
    {
        switch (name)
        {
            case "":
            case "sp_btn_EP1":
                SetEpisodeTab(EpisodeType.EP1);
                break;
            case "sp_btn_EP2":
                SetEpisodeTab(EpisodeType.EP2);
                break;
            case "sp_btn_EP3":
                SetEpisodeTab(EpisodeType.EP3);
                break;
            case "sp_btn_EP4":
                SetEpisodeTab(EpisodeType.EP4);
                break;
            case "sp_btn_EP5":
                SetEpisodeTab(EpisodeType.EP5);
                break;
        }
        if (GameDefine.DynamicScrollOn)
            ApplyDynamicScrollItem(PlayerData.QuestType.Normal);
        else
            AddScrollItem(PlayerData.QuestType.Normal);
    }

    /// <summary>
    /// Shows exactly one tab panel, sets each On/Off pair and records NowHolder. It reports the
    /// stage as the object's name joined by "_" to the type, such as a name ending in "_Daily".
    /// Only the dynamic mode rebuilds the list here, while non-dynamic lists stay built and are
    /// simply shown or hidden.
    /// </summary>
    public void SetTab(PlayerData.QuestType type)
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
        GAHelper.StageIsChanged(gameObject.name + "_" + type.ToString());
        switch (type)
        {
            case PlayerData.QuestType.Daily:
                sp_obj_DailyTab.SetActive(true);
                sp_obj_WeeklyTab.SetActive(false);
                sp_obj_EpisodeTab.SetActive(false);

                sp_obj_DailyOn.SetActive(true);
                sp_obj_DailyOff.SetActive(false);
                sp_obj_WeeklyOn.SetActive(false);
                sp_obj_WeeklyOff.SetActive(true);
                sp_obj_EpisodeOn.SetActive(false);
                sp_obj_EpisodeOff.SetActive(true);
                NowHolder = sp_obj_DailyQuestHolder;

                if (GameDefine.DynamicScrollOn)
                    ApplyDynamicScrollItem(PlayerData.QuestType.Daily);
                break;
            case PlayerData.QuestType.Weekly:
                sp_obj_DailyTab.SetActive(false);
                sp_obj_WeeklyTab.SetActive(true);
                sp_obj_EpisodeTab.SetActive(false);

                sp_obj_DailyOn.SetActive(false);
                sp_obj_DailyOff.SetActive(true);
                sp_obj_WeeklyOn.SetActive(true);
                sp_obj_WeeklyOff.SetActive(false);
                sp_obj_EpisodeOn.SetActive(false);
                sp_obj_EpisodeOff.SetActive(true);
                NowHolder = sp_obj_WeeklyQuestHolder;

                if (GameDefine.DynamicScrollOn)
                    ApplyDynamicScrollItem(PlayerData.QuestType.Weekly);
                break;
            case PlayerData.QuestType.Normal:
                sp_obj_DailyTab.SetActive(false);
                sp_obj_WeeklyTab.SetActive(false);
                sp_obj_EpisodeTab.SetActive(true);

                sp_obj_DailyOn.SetActive(false);
                sp_obj_DailyOff.SetActive(true);
                sp_obj_WeeklyOn.SetActive(false);
                sp_obj_WeeklyOff.SetActive(true);
                sp_obj_EpisodeOn.SetActive(true);
                sp_obj_EpisodeOff.SetActive(false);
                NowHolder = sp_obj_EpisodeQuestHolder;

                if (GameDefine.DynamicScrollOn)
                    ApplyDynamicScrollItem(PlayerData.QuestType.Normal);
                break;
        }
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
    }

    /// <summary>
    /// Sets the lock state of each fixed button from values carried over from the episode visited
    /// before it: that episode's clear count, its AchievementMaxCount, and whether all of its
    /// OpenCondition quests reached their targets. EP1 is always unlocked. For example, if EP1 has
    /// a maximum of 10 with 7 cleared and an unmet open condition, EP2 is locked. Because of this
    /// carry-over, the result depends on GetEpisodeList yielding episodes in id order, and episodes
    /// without a fixed button are skipped without updating the carried values.
    /// </summary>
    private void CheckLock()
    {
        int clearCount = 0;
        int clearAchiCount = 0;
        bool isOpen = false;
        foreach (EpisodeInfo item in MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList().Values)
        {
            if (m_EpisodeOnOffList.ContainsKey("sp_btn_EP" + item.Id.ToString() + "Lock"))
            {
                if (item.Id == 1)
                {
                    m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "Lock"].gameObject.SetActive(false);
                }
                else
                {
                    // A later episode stays unlocked when the previous episode's clear count
                    // reached its maximum, or when all of the previous episode's open-condition
                    // quests are done.
                    if (clearAchiCount > clearCount)
                    {
                        if (isOpen == false)
                        {
                            m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "Lock"].gameObject.SetActive(true);
                            m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "Off"].gameObject.SetActive(false);
                            m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "On"].gameObject.SetActive(false);
                        }
                        else
                        {
                            m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "Lock"].gameObject.SetActive(false);
                            m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "Off"].gameObject.SetActive(true);

                        }
                    }
                    else
                    {
                        m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "Lock"].gameObject.SetActive(false);
                        m_EpisodeOnOffList["sp_btn_EP" + item.Id.ToString() + "Off"].gameObject.SetActive(true);
                    }
                    // Reset here, so an episode with an empty OpenCondition leaves isOpen false
                    // for the next episode.
                    isOpen = false;
                }
                clearCount = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByEpisode(item.Id);
                clearAchiCount = item.AchievementMaxCount;
                for (int i = 0; i < item.OpenCondition.Length; i++)
                {
                    QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(item.OpenCondition[i]);
                    PlayerData.UserQuest useruestData = MonoSingleton<PlayerData>.instance.GetQuestData(info.Id);
                    isOpen = info.Postcondition.Value > useruestData.Value ? false : true;
                    if (isOpen == false)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Stores the episode, recomputes the locks, and then sets the children of the fixed buttons.
    /// For the selected episode, objects whose name contains "On" are shown and its Off and Lock
    /// objects are hidden. For every other episode, On is hidden and Off is shown, while Lock keeps
    /// the state CheckLock gave it.
    /// </summary>
    public void SetEpisodeTab(EpisodeType type)
    {
        GAHelper.StageIsChanged(gameObject.name + "_" + type.ToString());
        curEpisodeType = type;
        CheckLock();
        foreach (GameObject btn in m_EpisodeOnOffList.Values)
        {
            if (btn.name.Contains(type.ToString()) && type == curEpisodeType)
            {
                if (btn.name.Contains("On"))
                {
                    btn.gameObject.SetActive(true);
                }
                else
                {
                    btn.gameObject.SetActive(false);
                }

            }
            else
            {
                if (btn.name.Contains("On"))
                    btn.SetActive(false);
                else if (btn.name.Contains("Off"))
                    btn.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears every alarm, then walks the quest types by integer value from FaceBookLogin down to
    /// zero. A quest with a successful behaviour record that passes CheckOpenLimit lights its tab's
    /// alarm. Types other than Daily, Weekly and Normal match no case in SetAlarm(type, active), so
    /// they light nothing.
    /// </summary>
    public void SetAlarm()
    {
        SetAlarm(PlayerData.QuestType.MAX, false);

        for (int i = (int)PlayerData.QuestType.FaceBookLogin; i >= 0; i--)
        {
            List<PlayerData.UserQuest> userQuestList = MonoSingleton<PlayerData>.instance.GetUserQuestListByType((PlayerData.QuestType)i);
            foreach (PlayerData.UserQuest userQuest in userQuestList)
            {
                UserBehavior behavior = MonoSingleton<UserBehaviorMgr>.instance.GetUserBehaviorData(userQuest.QuestId);
                if (behavior != null && behavior.m_bSuccess)
                {
                    if (false == MonoSingleton<PlayerData>.instance.CheckOpenLimit(behavior.m_QuestId))
                        continue;

                    QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(behavior.m_QuestId);
                    SetAlarm((PlayerData.QuestType)i, true);
                    IsChangeTab = false;
                    IsChangeEpTab = GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3 ? true : IsChangeEpTab;

                    if (i == (int)PlayerData.QuestType.Normal && IsChangeEpTab == true)
                    {
                        // For example, an episode id of 3 gives "EP3", which parses to
                        // EpisodeType.EP3, while 12 gives "EP12", which is skipped. The name check
                        // matters because Enum.Parse throws on an unknown name.
                        string typeName = string.Format("EP{0}", info.Postcondition.EpisodeId);
                        if (ZenvoMex.Utils.IsEnumParseName(typeof(EpisodeType), typeName))
                        {
                            EpisodeType type = (EpisodeType)Enum.Parse(typeof(EpisodeType), typeName);
                            if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
                            {
                                for (int j = 0; j < m_EpisodeListItem.GetList().Count; ++j)
                                {
                                    m_EpisodeListItem.GetList()[j].SetAlarm(type, true);
                                }
                            }
                            else
                            {
                                SetEpisodeTab(type);
                            }
                        }
                        IsChangeEpTab = false;
                    }
                    // On older clients only the first alarmed quest of each type is handled.
                    if (GameDefine.Version_Client < TangentDefineEnum.ClientVersion.Client_V4_3)
                        break;
                }
            }
        }
    }


    /// <summary>
    /// MAX sets all three tab alarms and, on newer clients, the alarm of every episode button for
    /// its own type, which is how a full clear works.
    /// </summary>
    public void SetAlarm(PlayerData.QuestType type, bool active)
    {
        switch (type)
        {
            case PlayerData.QuestType.Daily:
                sp_obj_DailyAlarm.SetActive(active);
                break;
            case PlayerData.QuestType.Weekly:
                sp_obj_WeeklyAlarm.SetActive(active);
                break;
            case PlayerData.QuestType.Normal:
                sp_obj_EpisodeAlarm.SetActive(active);
                break;
            case PlayerData.QuestType.MAX:
                sp_obj_DailyAlarm.SetActive(active);
                sp_obj_WeeklyAlarm.SetActive(active);
                sp_obj_EpisodeAlarm.SetActive(active);
                if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
                {
                    foreach (ListItemEpisodeBtn episodeBtn in m_EpisodeListItem.GetList())
                    {
                        episodeBtn.SetAlarm(episodeBtn.GetEpisodeType(), active);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns the enum value itself, so EP4 gives 4. This matches the episode ids that PlayerData
    /// and QuestTableMgr use.
    /// </summary>
    public int GetEpisodeIdByEpisodeType()
    {
        return (int)curEpisodeType;
    }

    public void SetEpisodeIdByEpisodeType(EpisodeType type)
    {
        curEpisodeType = type;
    }

    #region DynamicScroll
    /// <summary>
    /// Factory that the looping scroll calls for each new cell. PreSetProperty runs before
    /// parenting, and the result is the object's transform as a RectTransform.
    /// </summary>
    private RectTransform InstantiateItemForDynamicScroll(GameObject holder)
    {
        RectTransform rect = null;

        GameObject prefab = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemQuest", "ListItemQuest", false);
        GameObject insetObject = Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
        ListItem infoItem = insetObject.GetComponent<ListItem>();
        infoItem.PreSetProperty();

        Radical.SetParent(insetObject.transform, holder);
        insetObject.transform.localScale = new Vector3(1f, 1f, 1f);

        rect = insetObject.transform as RectTransform;
        return rect;
    }

    /// <summary>
    /// Cell filler for the looping scroll. The quest type is taken from the name of the scroll's
    /// holder, so the holder objects must keep these exact names. An unmatched name falls back to
    /// Normal. The index is checked against the cached list because the cell count and the list can
    /// briefly differ.
    /// </summary>
    private void setItemData(GameObject _obj, int _index, GameObject holder)
    {
        ListItemQuest infoItem = _obj.transform.GetComponent<ListItemQuest>();
        PlayerData.QuestType type = PlayerData.QuestType.Normal;

        switch (holder.name)
        {
            case "sp_obj_DailyQuestHolder":
                type = PlayerData.QuestType.Daily;
                m_type = PlayerData.QuestType.Daily;
                break;
            case "sp_obj_WeeklyQuestHolder":
                type = PlayerData.QuestType.Weekly;
                m_type = PlayerData.QuestType.Weekly;
                break;
            case "sp_obj_EpisodeQuestHolder":
                type = PlayerData.QuestType.Normal;
                m_type = PlayerData.QuestType.Normal;
                break;
        }

        // The entry always exists here, because Init is called only from ApplyDynamicScrollItem
        // after that method has stored the list for this type.
        List<PlayerData.UserQuest> list = SortQuestList[type];
        if (list.Count > _index)
            infoItem.SyncItemData(list[_index], ApplyDynamicScrollItem, type, true);

        // Runs on every cell fill, which is what keeps the countdown label of the active tab up to
        // date.
        GetRemainTime();
    }

    /// <summary>
    /// Updates the countdown label for the type of the last filled cell, and Normal has no
    /// countdown.
    /// </summary>
    private void GetRemainTime()
    {
        if (m_type == PlayerData.QuestType.Normal)
            return;

        string timeString_d = LocalizationMgr.GetMessage(10508);
        string timeString_w = LocalizationMgr.GetMessage(10512);

        string remainTime = string.Empty;

        switch (m_type)
        {
            case PlayerData.QuestType.Daily:
                time = remainTime_d;
                timeText = sp_txt_DailyQuestInfo;
                remainTime = timeString_d;
                break;
            case PlayerData.QuestType.Weekly:
                time = remainTime_w;
                timeText = sp_txt_WeeklyQuestInfo;
                remainTime = timeString_w;
                break;
        }

        // The label is shown only while the refresh time is later than the server time, and is
        // hidden otherwise.
        if (time > MonoSingleton<PlayerData>.instance.m_ServerDateTime)
        {
            TimeSpan restTime = time - DateTime.UtcNow;
            int hour = restTime.Hours;
            int minute = restTime.Minutes;
            int day = restTime.Days;
            int second = restTime.Seconds;

            // For example, 45 seconds left uses message 10621 with the seconds, 3 hours 20 minutes
            // uses 10620 with hours and minutes, and 2 days 5 hours uses 10619 with days and
            // hours. Each result is put into the 10508 or 10512 format string.
            if (restTime.TotalMinutes < 1d)
            {
                timeText.text = string.Format(remainTime, LocalizationMgr.GetMessage(10621, second));
            }
            else if (restTime.TotalDays < 1d)
            {
                timeText.text = string.Format(remainTime, LocalizationMgr.GetMessage(10620, hour, minute));
            }
            else
            {
                timeText.text = string.Format(remainTime, LocalizationMgr.GetMessage(10619, day, hour));
            }
            timeText.gameObject.SetActive(true);
        }
        else
        {
            timeText.gameObject.SetActive(false);
        }
    }
    #endregion
}
