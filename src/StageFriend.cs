/*
 * Runs a friends popup with three tabs: the game friends list, pending requests with
 * recommendations, and platform invites with reward tiers. init gathers the scene references into
 * per-slot lists. It binds the static delegates, and it picks either LoopVerticalScrollRect cells
 * or pooled ListItemManager rows, depending on GameDefine.DynamicScrollOn. TabController toggles
 * the tab objects by name and usually asks PlayerDataMgr for fresh data; the callbacks then fill
 * rows through UpdateListItem/setItemData or NomalScrollInit. The shared field nowHolder records
 * which holder was filled last, and the scroll factory, setItemData and NomalScrollRefresh all
 * branch on it. curPageCount, totalPageCount and the prev/next flags shape the paged friend list.
 * Button handlers send gifts to everyone, reject or accept every request, and request every
 * recommendation, each capped by MaxGameFriendNumber.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using RennoTro;
using System.Collections.Generic;

public class StageFriend : Stage, IListener
{
    /// <summary>
    /// Tags each row's role. Nomal starts at 1, so the later members count up from 2. OnPopupOpened
    /// parses the popup's "Type" value by member name, and None serves as the "already handled"
    /// marker written back into that hashtable.
    /// </summary>
    public enum  FriendsItemType
    {
        Nomal = 1,
        Waiting,
        AddFrends,
        KaKaoInvite,
        FaceBookInvte,
        PlusBtn,
        prevPage,
        nextPage,
        None
    }

    /// <summary>
    /// The popup title; init passes it to StageLobby for its font before LocalInit sets its text.
    /// </summary>
    public Text sp_txt_Title { get; set; }


    /// <summary>
    /// sp_obj_RecommendAlarm is driven by SetAlarm; sp_obj_FriendAlarm is not touched anywhere in
    /// this class.
    /// </summary>
    public GameObject sp_obj_FriendAlarm { get; set; }
    public GameObject sp_obj_RecommendAlarm { get; set; }




    // Friends ----------------------------------------------------
    public GameObject sp_obj_FriendsOn { get; set; }
    /// <summary>
    /// The On/Off title pair for each tab receives the same message in LocalInit.
    /// </summary>
    public Text sp_txt_FirendsOnTitle { get; set; }
    public Text sp_txt_FirendsOffTitle { get; set; }
    public GameObject sp_obj_FriendsTab { get; set; }
    public Text sp_txt_FriendsTitleInfo { get; set; }
    /// <summary>
    /// The platform-friend header; LocalInit picks its text from the build type and the Facebook
    /// setting.
    /// </summary>
    public Text sp_txt_KakaoTitle { get; set; }
    public Text sp_txt_KakaoCount { get; set; }
    public Text sp_txt_FriendsLabel { get; set; }
    public Text sp_txt_FriendsCount { get; set; }
    public Text sp_txt_FriendsMaxCount { get; set; }
    public Text sp_txt_AllSendBtnTitle { get; set; }
    public GameObject sp_obj_FriendsHolder { get; set; }
    //add dynamic flexible scroll view
    public GameObject sp_obj_DynamicFriendsScrollView { get; set; }


    // Recommended ----------------------------------------------------
    public GameObject sp_obj_RecommendedOn { get; set; }
    public Text sp_txt_RecommendedOnTitle { get; set; }
    public Text sp_txt_RecommendedOffTitle { get; set; }
    public GameObject sp_obj_RecommendedTab { get; set; }
    public Text sp_txt_RecommendedTitleInfo { get; set; }

    public Text sp_txt_Pending { get; set; }
    public Text sp_txt_PendingCount { get; set; }
    public Text sp_txt_PendingCountMax { get; set; }
    public Text sp_txt_RejectAllTitle { get; set; }
    public Text sp_txt_AcceptAllTitle { get; set; }
    public GameObject sp_obj_RecommendedHolder { get; set; }
    //add dynamic flexible scroll view
    public GameObject sp_obj_DynamicRecommendedScrollView { get; set; }

    /// <summary>
    /// Labels for the recommendation refresh and request-all buttons on the recommended tab.
    /// </summary>
    public Text sp_txt_RefreshTitle { get; set; }
    public Text sp_txt_RequestAllTitle { get; set; }
    public GameObject sp_obj_AddFriendsHolder { get; set; }

    // Invite ----------------------------------------------------
    public GameObject sp_obj_InviteOn { get; set; }
    public Text sp_txt_InviteOnTitle { get; set; }
    public Text sp_txt_InviteOffTitle { get; set; }
    public GameObject sp_obj_InviteTab { get; set; }
    public Text sp_txt_InviteTitleInfo { get; set; }
    public Text sp_txt_InviteFriendsLabel { get; set; }
    public Text sp_txt_NumBerOfInvite { get; set; }
    public Text sp_txt_NumBerOfInviteSuv { get; set; }
    public Text sp_txt_TitleInviteCount { get; set; }
    /// <summary>
    /// Four reward slots, each with an icon, count badge, count text, needed-invite text and name.
    /// init copies them into parallel lists in slot order.
    /// </summary>
    public Image sp_img_ItemIcon1 { get; set; }
    public GameObject sp_obj_ItemCountObj1 { get; set; }
    public Text sp_txt_ItemCount1 { get; set; }
    public Text sp_txt_InviteCount1 { get; set; }
    public Text sp_txt_ItemName1 { get; set; }
    public Image sp_img_ItemIcon2 { get; set; }
    public GameObject sp_obj_ItemCountObj2 { get; set; }
    public Text sp_txt_ItemCount2 { get; set; }
    public Text sp_txt_InviteCount2 { get; set; }
    public Text sp_txt_ItemName2 { get; set; }
    public Image sp_img_ItemIcon3 { get; set; }
    public GameObject sp_obj_ItemCountObj3 { get; set; }
    public Text sp_txt_ItemCount3 { get; set; }
    public Text sp_txt_InviteCount3 { get; set; }
    public Text sp_txt_ItemName3 { get; set; }
    public Image sp_img_ItemIcon4 { get; set; }
    public GameObject sp_obj_ItemCountObj4 { get; set; }
    public Text sp_txt_ItemCount4 { get; set; }
    public Text sp_txt_InviteCount4 { get; set; }
    public Text sp_txt_ItemName4 { get; set; }
    /// <summary>
    /// Per-slot "received" markers; GetRewardUISet turns them on once the invite count reaches that
    /// slot's threshold.
    /// </summary>
    public GameObject sp_obj_ItemReceive1 { get; set; }
    public GameObject sp_obj_ItemReceive2 { get; set; }
    public GameObject sp_obj_ItemReceive3 { get; set; }
    public GameObject sp_obj_ItemReceive4 { get; set; }
    /// <summary>
    /// Shown only when Facebook is not in use; see LocalInit.
    /// </summary>
    public Text sp_txt_InviteNotice { get; set; }
    public GameObject sp_obj_InviteHolder { get; set; }
    public GameObject sp_obj_DynamicInviteScrollView { get; set; }
    /// <summary>
    /// Enables the whole invite tab only for the Kakao build or when Facebook is in use.
    /// </summary>
    public GameObject sp_obj_InviteTabActive { get; set; }


    private FriendsItemType m_FriendsType = FriendsItemType.Nomal;

    // Static ----------------------------------------------------
    public static StageFriend Instance;

    /// <summary>
    /// TabCtrlFunc matches TabController's signature. ScrollRefresh is bound to it in init, so
    /// other code can switch or re-render a tab by name, as in ScrollRefresh(null, "Recommended").
    /// </summary>
    public delegate void TabCtrlFunc(GameObject OnBtn, string name);
    public static TabCtrlFunc ScrollRefresh;
    /// <summary>
    /// _RefreshFriends is bound in init to Refresh (dynamic scroll) or to NomalScrollRefresh
    /// (pooled rows); the send-all callback calls it before patching rows.
    /// </summary>
    public delegate void RefreshFriends();
    public static RefreshFriends _RefreshFriends;
    /// <summary>
    /// _RefreshInviteTab is bound to InviteTabRefresh so other code can re-evaluate the invite
    /// reward markers.
    /// </summary>
    public delegate void RefreshInvireTab();
    public static RefreshInvireTab _RefreshInviteTab;

    /// <summary>
    /// Pool of recommendation rows under sp_obj_AddFriendsHolder. Rows are grown on demand and
    /// reused; surplus rows are Cleared, never removed.
    /// </summary>
    private ListItemManager<ListItemFriend> m_AddFriendsList = new ListItemManager<ListItemFriend>();
    /// <summary>
    /// Parallel lists in which index 0..3 is reward slot 1..4. InviteTabInfoInfo and GetRewardUISet
    /// index them together, so init must add all six in the same slot order.
    /// </summary>
    private List<Image> m_ItemIcon = new List<Image>();
    private List<GameObject> m_ItemCountObj = new List<GameObject>();
    private List<Text> m_ItemCount = new List<Text>();
    private List<Text> m_ItemText = new List<Text>();
    private List<Text> m_InviteCount = new List<Text>();
    private List<GameObject> m_InviteReceiveReward = new List<GameObject>();

    // dynamic scroll friend the list size
    private ListItemManager<ListItemFriend> m_FriendsList = new ListItemManager<ListItemFriend>();
    /// <summary>
    /// Pool for platform invite rows in non-dynamic mode, including the trailing plus-button row.
    /// </summary>
    private ListItemManager<ListItemFriend> m_InviteList = new ListItemManager<ListItemFriend>();


    /// <summary>
    /// Must run before any tab is shown. It fills the slot lists, fetches the scroll components,
    /// binds the static delegates and Instance, then localizes the labels and looks up the buttons
    /// used by OnPopupOpened.
    /// </summary>
    public override void init()
    {
        StageLobby.instance.SetTitleFont(sp_txt_Title);
        //social
        ListenerManager.instance.AddListener(this);
        // Reward threshold keys. Slot i reads key i+1, so the first key is never read and four
        // slots need at least five keys.
        m_InviteFriendsCount = InvitePlatformRewardTableMgr.instance.GetInviteRewardKeyList();
        m_InviteReceiveReward.Add(sp_obj_ItemReceive1);
        m_InviteReceiveReward.Add(sp_obj_ItemReceive2);
        m_InviteReceiveReward.Add(sp_obj_ItemReceive3);
        m_InviteReceiveReward.Add(sp_obj_ItemReceive4);


        m_ItemIcon.Add(sp_img_ItemIcon1);
        m_ItemCountObj.Add(sp_obj_ItemCountObj1);
        m_ItemCount.Add(sp_txt_ItemCount1);
        m_ItemText.Add(sp_txt_ItemName1);
        m_InviteCount.Add(sp_txt_InviteCount1);

        m_ItemIcon.Add(sp_img_ItemIcon2);
        m_ItemCountObj.Add(sp_obj_ItemCountObj2);
        m_ItemCount.Add(sp_txt_ItemCount2);
        m_ItemText.Add(sp_txt_ItemName2);
        m_InviteCount.Add(sp_txt_InviteCount2);

        m_ItemIcon.Add(sp_img_ItemIcon3);
        m_ItemCountObj.Add(sp_obj_ItemCountObj3);
        m_ItemCount.Add(sp_txt_ItemCount3);
        m_ItemText.Add(sp_txt_ItemName3);
        m_InviteCount.Add(sp_txt_InviteCount3);

        m_ItemIcon.Add(sp_img_ItemIcon4);
        m_ItemCountObj.Add(sp_obj_ItemCountObj4);
        m_ItemCount.Add(sp_txt_ItemCount4);
        m_ItemText.Add(sp_txt_ItemName4);
        m_InviteCount.Add(sp_txt_InviteCount4);
        // dynamic scroll friend the list size
        FriendsDynamicScroll = sp_obj_DynamicFriendsScrollView.GetComponent<LoopVerticalScrollRect>();
        RecommendedDynamicScroll = sp_obj_DynamicRecommendedScrollView.GetComponent<LoopVerticalScrollRect>();
        InviteDynamicScroll = sp_obj_DynamicInviteScrollView.GetComponent<LoopVerticalScrollRect>();

        // Chooses how a friends refresh rebuilds rows: Refresh reloads the friends tab through the
        // dynamic scroll, NomalScrollRefresh refills pooled rows from the current holder.
        if (GameDefine.DynamicScrollOn)
        {
            _RefreshFriends = Refresh;
        }
        else
        {
            _RefreshFriends = NomalScrollRefresh;
        }
        _RefreshInviteTab = InviteTabRefresh;

        Instance = this;
        LocalInit();
        // Bound only after LocalInit, so external tab switches go through the fully initialized
        // TabController.
        ScrollRefresh = TabController;

        //social
        sp_txt_KakaoCount.text = "0";
        // Counters start at "0" until GetFriendList, SetInvieFriendCount or RecommendedTabInfoInit
        // overwrite them.
        sp_txt_FriendsCount.text = "0";
        sp_txt_TitleInviteCount.text = "0";
        sp_txt_PendingCount.text = "0";

        // The search includes inactive children, so these buttons are found even while their tab
        // is hidden.
        inviteBtnObj = Radical.FindChildIncludingDeactivated(transform, "Btn_InviteTab").gameObject;
        recommandBtnOBj = Radical.FindChildIncludingDeactivated(transform, "Btn_RecommendedTab").gameObject;

        // kakaoFaceBookCountImg is dimmed for underage players in OnPopupOpened. The other two
        // objects are looked up here but not used in this class.
        kakaoFaceBookCountImg = Radical.FindChildIncludingDeactivated(sp_obj_FriendsTab.transform, "Image_KaTalkFriendsBg").GetComponent<Image>();
        gameFriendCountObj = Radical.FindChildIncludingDeactivated(sp_obj_FriendsTab.transform, "Image_FriendsBg").gameObject;
        gameFreindSendAllBtnObj = Radical.FindChildIncludingDeactivated(sp_obj_FriendsTab.transform, "Button_SendToAll").gameObject;
    }

    //social
    private GameObject inviteBtnObj = null;
#pragma warning disable
    private GameObject recommandBtnOBj = null;
#pragma warning restore
    private GameObject gameFriendCountObj = null;
    private GameObject gameFreindSendAllBtnObj = null;
    private Image kakaoFaceBookCountImg = null;
    // dynamic scroll friend the list size
    private LoopVerticalScrollRect FriendsDynamicScroll;
    private LoopVerticalScrollRect RecommendedDynamicScroll;
    private LoopVerticalScrollRect InviteDynamicScroll;

    /// <summary>
    /// Threshold keys from InvitePlatformRewardTableMgr, read at index i+1 for reward slot i.
    /// </summary>
    private int[] m_InviteFriendsCount;
    /// <summary>
    /// defaultFriendCount, FBFriendCount and totalPageCount are copied from every GetFriendList
    /// response, successful or not.
    /// </summary>
    private int defaultFriendCount;
    private int FBFriendCount;
    private int totalPageCount;
    private int pageListItemCount; //친구 리스트 개수
    /// <summary>
    /// Set by AddPageItem and read by setItemData to decide whether the first cell is a
    /// previous-page button and the last is a next-page button.
    /// </summary>
    private bool prevPageItem = false; //이전 페이지 버튼 생성 여부
    private bool nextPageItem = false; //다음 페이지 버튼 생성 여부

    /// <summary>
    /// One-based page number. GetFriendList and SendSocialPoint send it, and AddPageItem compares
    /// it with totalPageCount.
    /// </summary>
    private int curPageCount = 1;

    // 친구 목록 정보 업데이트 용
    public float lastFriendUpdateTime = 0.0f;

#pragma warning disable
    /// <summary>
    /// Holder filled most recently. The dynamic cell factory parents new cells under it,
    /// setItemData and NomalScrollRefresh switch on its name, and TabController compares it with
    /// sp_obj_FriendsHolder to skip a refetch.
    /// </summary>
    private GameObject nowHolder = null;
#pragma warning restore


    /// <summary>
    /// Matches by substring, so any event name containing "UpdateFriendCount" refreshes the invite
    /// count label. It returns true for every event, handled or not.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName.Contains("UpdateFriendCount"))
        {
            SetInvieFriendCount();
        }
        return true;
    }

    /// <summary>
    /// Does nothing but toggle the loading indicator unless the hashtable's "Type" value is a
    /// FriendsItemType member name.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);

        if (hash.ContainsKey("Type") && ZenvoMex.Utils.IsEnumParseName(typeof(FriendsItemType), hash["Type"].ToString()))
        {
            SetAlarm();
            // Tab priority: the two invite types open the invite tab; otherwise any type but None
            // opens the recommended tab when PlayerData flags waiting requests; otherwise only
            // Nomal opens the friends tab. For example, "Waiting" with no waiting flag switches no
            // tab.
            FriendsItemType type = (FriendsItemType)System.Enum.Parse(typeof(FriendsItemType), hash["Type"].ToString());

            if (type == FriendsItemType.KaKaoInvite || type == FriendsItemType.FaceBookInvte)
                TabController(sp_obj_InviteOn);
            else if ((PlayerData.instance.IsWaitFriendCheck && type != FriendsItemType.None))
                TabController(sp_obj_RecommendedOn);
            else if (type == FriendsItemType.Nomal)
                TabController(sp_obj_FriendsOn);

            // Writes None back into the caller's hashtable. If the same table opens the popup
            // again, the parse still succeeds, but no tab branch matches, and only the alarm and
            // age checks run.
            hash["Type"] = FriendsItemType.None.ToString();

            //social 
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
            // PlayerPrefs.GetInt returns 0 for a missing key, so a player with no stored age is
            // treated as underage whenever CheckMinAge is above 0.
            if (UnityEngine.PlayerPrefs.GetInt("Player_Age") < GameDefine.CheckMinAge)
            {
                inviteBtnObj.SetActive(false);
                // Keeps the image's RGB and only halves its alpha to dim the platform-friend
                // count.
                kakaoFaceBookCountImg.color = new Color(kakaoFaceBookCountImg.color.r, kakaoFaceBookCountImg.color.g, kakaoFaceBookCountImg.color.b, 0.5f);

            }
            else
            {
                inviteBtnObj.SetActive(true);
                kakaoFaceBookCountImg.color = Color.white;
            }
        }
        // Turned off synchronously; the tab requests started above finish later, and
        // UpdateListItem and AddFriendsUpdate toggle the same indicator themselves.
        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
    }

    /// <summary>
    /// Dispatches on the clicked object's name after the base Stage handling.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                // Closes the popup first, then reports "No" to whoever opened it.
                StageMgr.instance.CloseCurPopup(true);
                if (PopupCallback != null)
                    PopupCallback("No");
                break;
            case "Btn_FriendsTab":
                TabController(sp_obj_FriendsOn);
                break;
            case "Btn_RecommendedTab":
                TabController(sp_obj_RecommendedOn);
                break;
            case "Btn_InviteTab":
                TabController(sp_obj_InviteOn);
                break;
            case "Button_SendToAll":
#region 모두보내기

                List<PlayerData.UserFriend> Gamefrendsdata = new List<PlayerData.UserFriend>();
                // The friends of the current page are re-read from PlayerData, and that list is
                // sent to the server as a whole.
                Gamefrendsdata = PlayerData.instance.GetAllFriendList();

                bool btncheck = false;
                // In dynamic mode eligibility comes from the data. A friend qualifies when
                // SendGiftTime is at or before FriendGiftRefreshTime minus the cooldown; e.g.
                // refresh time 12:00 and a 3600 s cooldown give 11:00, so a gift sent at 10:30
                // qualifies.
                if (GameDefine.DynamicScrollOn)
                {
                    foreach (PlayerData.UserFriend data in Gamefrendsdata)
                    {
                        if (PlayerData.instance.FriendGiftRefreshTime.AddSeconds(-ConfigTableMgr.instance.GetConfigData("CoolTime_SendSocialPointToFriend")) >= data.SendGiftTime)
                        {
                            btncheck = true;
                            break;
                        }

                    }
                }
                else
                {
                    // In pooled mode eligibility is read from the row buttons instead: any
                    // interactable send button counts.
                    for (int i = 0; i < Gamefrendsdata.Count; i++)
                    {
                        if (m_FriendsList.GetList()[i].SendBtnActive.interactable == true)
                        {
                            btncheck = true;
                            break;
                        }
                    }
                }

                if (btncheck == true)
                {
                    // Only one eligible friend is needed to send to the whole list for
                    // curPageCount; the server reply carries how many gifts actually went out.
                    PlayerDataMgr.instance.SendSocialPoint(Gamefrendsdata, (p, success) =>
                   {
                       if (success)
                       {
                           CustomNetwork.FriendList l_Data = (CustomNetwork.FriendList)p;
                           int SendCount = l_Data.sendfriendcount;
                           // Rebuilds the list first, then re-reads the friend data and patches
                           // each row's info and disables its send button, so the rows show the
                           // new send times.
                           if (_RefreshFriends != null)
                               _RefreshFriends();

                           Gamefrendsdata = PlayerData.instance.GetAllFriendList();

                           if (GameDefine.DynamicScrollOn)
                           {
                               // In dynamic mode only the cells currently instantiated under the
                               // holder are patched; cells created later get fresh data from
                               // setItemData.
                               ListItemFriend[] chlist = sp_obj_FriendsHolder.transform.GetAllComponentsInChildren<ListItemFriend>();
                               foreach (ListItemFriend data in chlist)
                               {
                                   ListItemFriend friends = data;
                                   PlayerData.UserFriend userfriend = Gamefrendsdata.Find(item => item.Friend_UserId == friends.m_FriendsInfo.Friend_UserId);

                                   if (userfriend != null)
                                       friends.SetFriendsInfo(userfriend);
                                   friends.SendBtnActiveUpdate(false);
                               }
                           }
                           else
                           {
                               for (int j = 0; j < m_FriendsList.GetList().Count; j++)
                               {
                                   // Rows are matched to friends by Friend_UserId. A row whose
                                   // friend is no longer in the list keeps its old info but still
                                   // has its send button disabled.
                                   PlayerData.UserFriend userfriend = Gamefrendsdata.Find(item => item.Friend_UserId == m_FriendsList.GetList()[j].m_FriendsInfo.Friend_UserId);

                                   if (userfriend != null)
                                       m_FriendsList.GetList()[j].SetFriendsInfo(userfriend);
                                   m_FriendsList.GetList()[j].SendBtnActiveUpdate(false);
                               }
                           }
                           // The message gets the send count and the points earned, e.g. 5 sends ×
                           // SocialPointFromSending 10 = 50.
                           StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                            "Type", "OneBtn",
                                            "Text", LocalizationMgr.GetMessage(50036, SendCount, SendCount * ConfigTableMgr.instance.GetConfigData("SocialPointFromSending"))),
                                            (str) => { });

                           // Gift quest progress advances by the number of gifts actually sent,
                           // not by the size of the friend list.
                           UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ReachCount_Gift, SendCount);
                       }
                   }, curPageCount);
                }
                else
                {
                    // Nothing is eligible, so no request is made and message 50035 is shown.
                    StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                            "Type", "OneBtn",
                                            "Text", LocalizationMgr.GetMessage(50035)),
                                            (str) => { });
                }
#endregion 
                break;
            case "Button_RejectAll":
#region 모두거절

                // Does nothing when there are no waiting requests. In dynamic mode the request
                // cells are cleared before the server answers.
                if (PlayerData.instance.GetWaitingFriendList().Count != 0)
                {
                    if (GameDefine.DynamicScrollOn)
                        RecommendedDynamicScroll.ClearCells();

                    PlayerDataMgr.instance.DenyGameFriend(PlayerData.instance.GetWaitingFriendList(), (p, success) =>
                   {
                       if (success)
                       {
                           StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                                "Type", "OneBtn",
                                                "Text", LocalizationMgr.GetMessage(50041)),
                                                (str) => { });
                           // On success the recommended tab is re-rendered locally, without a new
                           // request, through the "Recommended" branch of TabController.
                           if (ScrollRefresh != null)
                               ScrollRefresh(null, "Recommended");
                       }
                   });
                }
#endregion 
                break;
            case "Button_AcceptAll":
#region 모두수락
                var friendsReqlist = PlayerData.instance.GetWaitingFriendList();

                // No waiting requests: leaves the handler without any message.
                if (friendsReqlist.Count == 0)
                    return;


                List<PlayerData.UserFriend> friendlistchecktmep = PlayerData.instance.GetGameFriendList();
                // When accepting every request would pass MaxGameFriendNumber, only the first (max
                // − current) requests in list order are accepted. E.g. max 50, 47 friends and 5
                // requests accept the first 3. A full list shows 50040 instead.
                if (friendlistchecktmep.Count + friendsReqlist.Count > ConfigTableMgr.instance.GetConfigData("MaxGameFriendNumber"))
                {

                    if (friendlistchecktmep.Count < ConfigTableMgr.instance.GetConfigData("MaxGameFriendNumber"))
                    {
                        List<PlayerData.UserFriend> friendlist = new List<PlayerData.UserFriend>();


                        for (int i = 0; i < (ConfigTableMgr.instance.GetConfigData("MaxGameFriendNumber") - friendlistchecktmep.Count); i++)
                        {
                            friendlist.Add(friendsReqlist[i]);
                        }

                        List<GameObject> listtemp = new List<GameObject>();
                        for (int i = 0; i < friendlist.Count; i++)
                        {
                            // Finds, among the request rows under the holder, the child whose row
                            // shows the chosen request's user and keeps that child.
                            int int_item = sp_obj_RecommendedHolder.transform.GetAllComponentsInChildren<ListItemFriend>().FindIndex(item => item.m_FriendsInfo.UserId == friendlist[i].Friend_UserId);
                            if (int_item != -1)
                            {
                                listtemp.Add(sp_obj_RecommendedHolder.transform.GetChild(int_item).gameObject);
                            }
                        }

                        for (int i = 0; i < listtemp.Count; i++)
                        {
                            // Refresh rebuilds the friends tab through FriendTabOn and runs once
                            // per collected child.
                            Refresh();
                        }
                        AcceptFriendList(friendlist);
                    }
                    else
                    {
                        StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                         "Type", "OneBtn",
                                         "Text", LocalizationMgr.GetMessage(50040)),
                                         (str) => { });
                    }
                    // Returns in both the partial and the full case, so the accept-everything path
                    // below runs only when all requests fit.
                    return;
                }
                // All requests fit under the cap: in dynamic mode the request cells are cleared
                // before the whole waiting list is accepted.
                if (GameDefine.DynamicScrollOn)
                    RecommendedDynamicScroll.ClearCells();

                AcceptFriendList(friendsReqlist);
#endregion 

                break;
            case "Button_AddFriendsRefresh":
                // Asks the server for a new recommendation set; the "AddFriends" branch rebuilds
                // the rows on success.
                TabController(null, "AddFriends");
                break;
            // Ignored when there are no recommendations. A full friend list shows 50040; otherwise
            // requests go to as many recommendations as still fit.
            case "Button_AddFriendsRequestAll":
#region 모두요청
                if (PlayerData.instance.GetRecommendFriendList().Count != 0)
                {
                    if (PlayerData.instance.GetGameFriendList().Count >= ConfigTableMgr.instance.GetConfigData("MaxGameFriendNumber"))
                    {
                        StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                                "Type", "OneBtn",
                                                "Text", LocalizationMgr.GetMessage(50040)),
                                                (str) => { });
                    }
                    else
                    {
                        List<PlayerData.UserFriend> friendlist = new List<PlayerData.UserFriend>();
                        if (PlayerData.instance.GetGameFriendList().Count + PlayerData.instance.GetRecommendFriendList().Count > ConfigTableMgr.instance.GetConfigData("MaxGameFriendNumber"))
                        {
                            // Takes the first (max − current) recommendations; e.g. max 50 with 48
                            // friends takes 2. Only that many leading rows are cleared before the
                            // request.
                            for (int i = 0; i < (ConfigTableMgr.instance.GetConfigData("MaxGameFriendNumber") - PlayerData.instance.GetGameFriendList().Count); i++)
                            {
                                friendlist.Add(PlayerData.instance.GetRecommendFriendList()[i]);
                            }

                            for (int i = 0; i < friendlist.Count; i++)
                            {
                                m_AddFriendsList.GetList()[i].Clear();
                            }
                        }
                        else
                        {
                            // Everything fits, so the whole recommendation list is requested and
                            // every pooled row is cleared.
                            friendlist = PlayerData.instance.GetRecommendFriendList();

                            for (int i = 0; i < m_AddFriendsList.GetList().Count; i++)
                            {
                                m_AddFriendsList.GetList()[i].Clear();
                            }
                        }

                        // On success, quest progress counts the requested entries, then
                        // AddFriendsUpdate rebuilds the rows from the recommendation list
                        // PlayerData now holds.
                        PlayerDataMgr.instance.ApplyGameFriend(friendlist, (p, success) =>
                        {
                            if (success)
                            {
                                UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.RecommendFreidns, friendlist.Count);
                                AddFriendsUpdate();
                            }
                        });
                    }
                }
#endregion 
            break;
        }
    }

    /// <summary>
    /// Shared by both accept paths. The result message is 50039 when nothing failed and 50090
    /// otherwise; both receive the fail and success counts, then the recommended tab re-renders
    /// locally.
    /// </summary>
    private void AcceptFriendList(List<PlayerData.UserFriend> friendlist)
    {
        PlayerDataMgr.instance.AcceptGameFriend(friendlist, (p, success) =>
        {
            if (success)
            {
                CustomNetwork.RecommendFriendList AcceptFriendList = (CustomNetwork.RecommendFriendList)p;
                int textindex = 0;
                if (AcceptFriendList.failCnt == 0)
                    textindex = 50039;
                else
                    textindex = 50090;

                StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                            "Type", "OneBtn",
                                            "Text", LocalizationMgr.GetMessage(textindex, AcceptFriendList.failCnt, AcceptFriendList.sucCnt)),
                                            (str) => { });//친구 추가

                if (ScrollRefresh != null)
                    ScrollRefresh(null, "Recommended");
            }
        });
    }
    /// <summary>
    /// Non-dynamic fill. i is the number of rows to show: friends and requests use friendslist in
    /// m_FriendsList, Kakao invites use kakaoinfo in m_InviteList, and the Facebook invite shows
    /// one row only while the holder is still empty.
    /// </summary>
    private void NomalScrollInit(List<PlayerData.UserFriend> friendslist, FriendsItemType type, GameObject holder = null, List<KakaoFriendInfo> kakaoinfo = null)
    {
        int i = 0;

        // Recorded so NomalScrollRefresh, setItemData and the pooling below know which holder is
        // being filled.
        nowHolder = holder;

        // Only the Facebook invite branch keeps this fresh list; it is new on each call, so that
        // single row is created anew.
        ListItemManager<ListItemFriend> list = new ListItemManager<ListItemFriend>();

        if (type != FriendsItemType.KaKaoInvite && type != FriendsItemType.FaceBookInvte)
        {
            list = m_FriendsList;
            i = friendslist.Count;
        }
        else if (type != FriendsItemType.FaceBookInvte)
        {
            list = m_InviteList;
            i = kakaoinfo.Count;
        }
        else if (type == FriendsItemType.FaceBookInvte)
            i = nowHolder.transform.childCount > 0 ? 0 : 1;


        for (int j = 0; j < i; j++)
        {
            // The pool grows only when it has fewer rows than needed; existing rows are reused.
            if (list.GetList().Count <= j)
                list.Add(nowHolder, "ListItemFriend");

            // m_FriendsList serves both the friends holder and the request holder, so a reused row
            // is moved into the holder being filled.
            if (list.GetList()[j].gameObject.transform.parent != nowHolder.transform)
                Radical.SetParent(list.GetList()[j].gameObject, nowHolder);


            if (type != FriendsItemType.KaKaoInvite && type != FriendsItemType.FaceBookInvte)
                list.GetList()[j].Set(type, friendslist[j], j);
            else if (type != FriendsItemType.FaceBookInvte)
                list.GetList()[j].Set(type, null, j, kakaoinfo[j]);
            else if (type == FriendsItemType.FaceBookInvte)
                list.GetList()[j].Set(type, null, j);

            list.GetList()[j].gameObject.SetActive(true);
        }

        // With Kakao friends shown and the plus button enabled, a plus row goes right after the
        // last friend. E.g. 3 friends put it at index 3 and raise i to 4, so hiding starts after
        // it.
        if (list.GetList().Count > 0 && type == FriendsItemType.KaKaoInvite && ListItemFriend.PlustBtnActive)
        {
            if (list.GetList().Count <= kakaoinfo.Count)
                list.Add(nowHolder, "ListItemFriend");

            list.GetList()[kakaoinfo.Count].Set(FriendsItemType.PlusBtn, null, kakaoinfo.Count);
            list.GetList()[kakaoinfo.Count].gameObject.SetActive(true);
            ++i;
        }
        // Rows left over from an earlier, longer fill are hidden, not destroyed.
        for (int j = i; j < list.GetList().Count; j++)
            list.GetList()[j].gameObject.SetActive(false);
    }

    /// <summary>
    /// Only text and visibility are set here; no data is requested.
    /// </summary>
    private void LocalInit()
    {
        sp_txt_FirendsOnTitle.text = LocalizationMgr.GetMessage(10405);
        sp_txt_FirendsOffTitle.text = LocalizationMgr.GetMessage(10405);
        sp_txt_Title.text = LocalizationMgr.GetMessage(10400);
        // The platform header uses message 10406 for the Kakao build, 10435 when Facebook is in
        // use, and 10434 otherwise.
        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
            sp_txt_KakaoTitle.text = LocalizationMgr.GetMessage(10406);
        else if (GameDefine.bUseFaceBook)
            sp_txt_KakaoTitle.text = LocalizationMgr.GetMessage(10435);
        else
            sp_txt_KakaoTitle.text = LocalizationMgr.GetMessage(10434);

        sp_txt_FriendsLabel.text = LocalizationMgr.GetMessage(10407);
        sp_txt_AllSendBtnTitle.text = LocalizationMgr.GetMessage(10408);
        sp_txt_FriendsTitleInfo.text = LocalizationMgr.GetMessage(10409);

        // Recommended
        sp_txt_RecommendedOnTitle.text = LocalizationMgr.GetMessage(10411);
        sp_txt_RecommendedOffTitle.text = LocalizationMgr.GetMessage(10411);
        sp_txt_RecommendedTitleInfo.text = LocalizationMgr.GetMessage(10412);
        sp_txt_Pending.text = LocalizationMgr.GetMessage(10413);
        sp_txt_RejectAllTitle.text = LocalizationMgr.GetMessage(10414);
        sp_txt_AcceptAllTitle.text = LocalizationMgr.GetMessage(10415);

        sp_txt_RefreshTitle.text = LocalizationMgr.GetMessage(10417);
        sp_txt_RequestAllTitle.text = LocalizationMgr.GetMessage(10418);

        // Invite
        sp_txt_InviteOnTitle.text = LocalizationMgr.GetMessage(10419);
        sp_txt_InviteOffTitle.text = LocalizationMgr.GetMessage(10419);
        sp_txt_InviteTitleInfo.text = LocalizationMgr.GetMessage(10420);
        sp_txt_InviteFriendsLabel.text = LocalizationMgr.GetMessage(10421);
        sp_txt_NumBerOfInvite.text = LocalizationMgr.GetMessage(10422);
        sp_txt_NumBerOfInviteSuv.text = LocalizationMgr.GetMessage(10400);

        // The invite notice is hidden whenever Facebook is in use.
        sp_txt_InviteNotice.gameObject.SetActive(!GameDefine.bUseFaceBook);
        sp_txt_InviteNotice.text = LocalizationMgr.GetMessage(10423);

        sp_obj_InviteTabActive.SetActive(GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao || GameDefine.bUseFaceBook);
    }

    /// <summary>
    /// Reads the counts stored by the last GetFriendList response, so it must run after that
    /// callback to show current numbers.
    /// </summary>
    private void FriendTabInfoInif() // 친구 탭 표시될 때
    {
        sp_txt_KakaoCount.text = FBFriendCount.ToString();

        if (UnityEngine.PlayerPrefs.GetInt("Player_Age") < GameDefine.CheckMinAge)
        {
            // Underage players see message 70014 in place of the platform friend count.
            sp_txt_KakaoCount.text = LocalizationMgr.GetMessage(70014);
        }
        sp_txt_FriendsCount.text = defaultFriendCount.ToString();
        sp_txt_FriendsMaxCount.text = LocalizationMgr.GetMessage(10410, ConfigTableMgr.instance.GetConfigData("MaxGameFriendNumber"));
    }

    private void RecommendedTabInfoInit()
    {
        // Pending count against the configured MaxWaitingFriendNumber, formatted by message 10410.
        sp_txt_PendingCount.text = PlayerData.instance.GetWaitingFriendList().Count.ToString();
        sp_txt_PendingCountMax.text = LocalizationMgr.GetMessage(10410, ConfigTableMgr.instance.GetConfigData("MaxWaitingFriendNumber"));
    }

    /// <summary>
    /// For each of the four slots, shows the first reward row of threshold key i+1: the item's icon
    /// and name, its amount, and the invite count it needs.
    /// </summary>
    private void InviteTabInfoInfo()
    {
        for (int i = 0; i < m_ItemIcon.Count; i++)
        {
            List<InvitePlatformRewardInfo> invitedata = InvitePlatformRewardTableMgr.instance.GetInvitePlatformRewardInfo(m_InviteFriendsCount[i + 1]);
            ItemInfo itemdata = ItemTableMgr.instance.GetItemData(invitedata[0].RewardItemId);
            m_ItemIcon[i].sprite = DataMgr.instance.GetSprite(ItemTableMgr.instance.GetItemData(invitedata[0].RewardItemId).Icon);
            // A reward amount of 0 hides the count badge instead of showing "0".
            if (invitedata[0].RewardItemNumber == 0)
                m_ItemCountObj[i].SetActive(false);
            else
            {
                m_ItemCountObj[i].SetActive(true);
                m_ItemCount[i].text = invitedata[0].RewardItemNumber.ToString();
            }
            m_InviteCount[i].text = invitedata[0].NeedInviteFriendNumber.ToString();
            m_ItemText[i].text = (itemdata.Name);
        }
    }

    /// <summary>
    /// Dynamic fill. It picks the scroll view and data source for the row type, resets the cells,
    /// adds page-button cells, and then either initializes the scroll or only refreshes it.
    /// </summary>
    private void UpdateListItem(FriendsItemType Type, GameObject Holder)
    {

        nowHolder = Holder;
        int count = 0;
        List<PlayerData.UserFriend> Friendslist = new List<PlayerData.UserFriend>();
        List<KakaoFriendInfo> Kakaolist = new List<KakaoFriendInfo>();
        LoopVerticalScrollRect ScrollView = null;
        switch (Type)
        {
            case FriendsItemType.Nomal:
                ScrollView = FriendsDynamicScroll;
                // The friends source is the list PlayerData holds for the page last fetched with
                // curPageCount.
                count = PlayerData.instance.GetAllFriendList().Count;
                Friendslist = PlayerData.instance.GetAllFriendList();
                break;
            case FriendsItemType.Waiting:
                ScrollView = RecommendedDynamicScroll;
                Friendslist = PlayerData.instance.GetWaitingFriendList();
                count = Friendslist.Count;
                break;
            case FriendsItemType.KaKaoInvite:
                ScrollView = InviteDynamicScroll;
                Kakaolist = PlayerData.instance.GetNoGamePlatformFriendList();
                count = Kakaolist.Count;
                break;
            default:
                break;
        }
        // Cells are reset before the new count is applied, so stale cells from the previous data
        // are not kept.
        ScrollView.ClearCells();
        SetAlarm();
        SetUILoadingIndicator(true);

        count = AddPageItem(count, Type);
        // Stored before Init or RefreshScroll so setItemData can recognize the last cell as the
        // next-page button.
        pageListItemCount = count;

        ScrollView.ChangeTotalCount(count);
        // The scroll gets its factory and data callbacks only when the holder has no children yet;
        // after that, refreshing with the new total count is enough.
        if (count != 0 && Holder.transform.childCount <= 0)
            ScrollView.Init(count, InstantiateItemForDynamicScroll, setItemData);
        else
            ScrollView.RefreshScroll();

        SetUILoadingIndicator(false);
    }

    /// <summary>
    /// Adds one cell for a previous-page button when 1 &lt; page ≤ total and one for a next-page
    /// button when page &lt; total. E.g. 20 friends on page 2 of 3 give 22 cells.
    /// </summary>
    private int AddPageItem(int count, FriendsItemType type)
    {
        // With no items, it returns before touching the flags, so the previous call's flags stay
        // set.
        if (count == 0)
            return 0;

        // Request lists are never paged.
        if (type == FriendsItemType.Waiting)
            return count;

        prevPageItem = false;
        nextPageItem = false;
        if (curPageCount <= totalPageCount && 1 < curPageCount)
        {
            count++;
            prevPageItem = true;
        }
        if (curPageCount < totalPageCount)
        {
            count++;
            nextPageItem = true;
        }

        return count;
    }

    /// <summary>
    /// Only moves the counter; the list is reloaded the next time GetFriendList or SendSocialPoint
    /// reads it.
    /// </summary>
    public void AddCurPage(int addNum)
    {
        curPageCount += addNum;
    }

    public void SetCurPage(int page)
    {
        curPageCount = page;
    }

    public int GetCurPage()
    {
        return curPageCount;
    }


    /// <summary>
    /// Rebuilds recommendation rows from PlayerData. Surplus rows are cleared, and missing rows are
    /// added to sp_obj_AddFriendsHolder.
    /// </summary>
    private void AddFriendsUpdate()
    {
        SetUILoadingIndicator(true);
        int AddCount = PlayerData.instance.GetRecommendFriendList().Count;

        //기존 추천 친구 목록에 남은 목록 지우기
        if (m_AddFriendsList.GetList().Count > AddCount)
        {
            for (int i = AddCount; i < m_AddFriendsList.GetList().Count; i++)
            {
                m_AddFriendsList.GetList()[i].Clear();
            }
        }

        for (int i = 0; i < AddCount; i++)
        {

            // The pool grows one row at a time until it covers every recommendation.
            if (m_AddFriendsList.GetList().Count <= i)
                m_AddFriendsList.Add(sp_obj_AddFriendsHolder, "ListItemFriend");


            if (AddCount > i)
            {
                m_AddFriendsList.GetList()[i].Set(FriendsItemType.AddFrends, PlayerData.instance.GetRecommendFriendList()[i], i);
                m_AddFriendsList.GetList()[i].gameObject.SetActive(true);
            }
        }

        SetUILoadingIndicator(false);
    }

    private void SetUILoadingIndicator(bool _activate)
    {
        StageMgr.instance.SetLoadingIndicator(_activate, StageMgr.LoadingIndicatorLayer.UI);
    }
    /// <summary>
    /// Requests the current page. The three counters are copied even on failure, but the tab is
    /// rebuilt only on success.
    /// </summary>
    private void GetFriendList()
    {
        PlayerDataMgr.instance.GetFriendList((p, success) =>
        {
            CustomNetwork.FriendList flist = (CustomNetwork.FriendList)p;
            defaultFriendCount = flist.totaldfcount;
            FBFriendCount = flist.totalfbcount;
            totalPageCount = flist.totalpagecount;

            if (success)
                FriendTabOn();
        }, curPageCount);
    }


    /// <summary>
    /// Selects the tab by the button's name, or by name when no button is given. Any name other
    /// than the friends or invite objects shows the recommended tab, including "AddFriends",
    /// "Recommended" and the default " ".
    /// </summary>
    public void TabController(GameObject OnBtn, string name = " ")
    {
        string EventName = string.Empty;
        string ObjName;

        if (OnBtn == null)
            ObjName = name;
        else
            ObjName = OnBtn.name;

        sp_obj_RecommendedOn.SetActive(ObjName != "sp_obj_FriendsOn" && ObjName != "sp_obj_InviteOn");
        sp_obj_FriendsOn.SetActive(ObjName == "sp_obj_FriendsOn");
        sp_obj_InviteOn.SetActive(ObjName == "sp_obj_InviteOn");

        sp_obj_FriendsTab.SetActive(ObjName == "sp_obj_FriendsOn");
        sp_obj_InviteTab.SetActive(ObjName == "sp_obj_InviteOn");
        sp_obj_RecommendedTab.SetActive(ObjName != "sp_obj_FriendsOn" && ObjName != "sp_obj_InviteOn");

        switch (ObjName)
        {
            case "sp_obj_FriendsOn":
                {
                    EventName = "Friend";
                    // Reuses the data already loaded when the friends holder was the last one
                    // filled and Facebook is not in use; otherwise it fetches the current page
                    // first.
                    if (nowHolder == sp_obj_FriendsHolder && !GameDefine.bUseFaceBook)
                        FriendTabOn();
                    else
                        GetFriendList();
                }
                break;

            case "sp_obj_InviteOn":
                {
                    EventName = "Invite";
                    // Re-activated here to match the other branches, which re-enable their tab
                    // after loading.
                    sp_obj_InviteOn.SetActive(true);
                    sp_obj_InviteTab.SetActive(true);

                    // Reward markers are updated before the invite rows and slot texts are built.
                    InviteTabRefresh();

                    // The dynamic scroll serves only Kakao invites; Facebook invites always use
                    // the single pooled row.
                    if (GameDefine.DynamicScrollOn && GameDefine.bUseFaceBook == false)
                        UpdateListItem(FriendsItemType.KaKaoInvite, sp_obj_InviteHolder);
                    else
                        NomalScrollInit(null, !GameDefine.bUseFaceBook ? FriendsItemType.KaKaoInvite : FriendsItemType.FaceBookInvte, sp_obj_InviteHolder, PlayerData.instance.GetNoGamePlatformFriendList());

                    InviteTabInfoInfo();
                }
                break;

            case "sp_obj_RecommendedOn":
                {
                    EventName = "Recommende";
                    // Fetches the recommendation and request lists. The recommendation rows are
                    // built from them only the first time, when the pool is still empty; after
                    // that, only the refresh button rebuilds them.
                    PlayerDataMgr.instance.GetRecommnedFriendList((p, success) =>
                    {
                        if (success)
                        {
                            SetAlarm();

                            if (m_AddFriendsList.GetList().Count == 0)
                                AddFriendsUpdate();

                            if (GameDefine.DynamicScrollOn)
                                UpdateListItem(FriendsItemType.Waiting, sp_obj_RecommendedHolder);
                            else
                                NomalScrollInit(PlayerData.instance.GetWaitingFriendList(), FriendsItemType.Waiting, sp_obj_RecommendedHolder);

                            RecommendedTabInfoInit();

                            sp_obj_RecommendedOn.SetActive(true);
                            sp_obj_RecommendedTab.SetActive(true);
                        }
                    });
                }
                break;
            // Refresh-button path: requests a new recommendation set and rebuilds only the
            // recommendation rows.
            case "AddFriends":
                {
                    PlayerDataMgr.instance.GetRecommnedFriendListRefresh((p, success) =>
                    {
                        if (success)
                        {
                            sp_obj_RecommendedOn.SetActive(true);
                            sp_obj_RecommendedTab.SetActive(true);
                            AddFriendsUpdate();
                        }
                    });
                }
                break;
            // Local re-render after accept or reject: uses the request list already in PlayerData
            // without a server request.
            case "Recommended":
                sp_obj_RecommendedOn.SetActive(true);
                sp_obj_RecommendedTab.SetActive(true);
                if (GameDefine.DynamicScrollOn)
                    UpdateListItem(FriendsItemType.Waiting, sp_obj_RecommendedHolder);
                else
                    NomalScrollInit(PlayerData.instance.GetWaitingFriendList(), FriendsItemType.Waiting, sp_obj_RecommendedHolder);
                RecommendedTabInfoInit();
                break;
        }

        // Only the three tab buttons set an event name, so the "AddFriends" and "Recommended"
        // re-renders are not reported to analytics.
        if (EventName != string.Empty)
        {
            GAHelper.StageIsChanged(gameObject.name + "_" + EventName);
        }
    }

    /// <summary>
    /// Shows the friends tab and fills it from the friends currently in PlayerData, then updates
    /// the header counts.
    /// </summary>
    private void FriendTabOn()
    {
        sp_obj_FriendsOn.SetActive(true);
        sp_obj_FriendsTab.SetActive(true);

        if (GameDefine.DynamicScrollOn)
            UpdateListItem(FriendsItemType.Nomal, sp_obj_FriendsHolder);
        else
            NomalScrollInit(PlayerData.instance.GetAllFriendList(), FriendsItemType.Nomal, sp_obj_FriendsHolder);

        FriendTabInfoInif();
        //social
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    /// <summary>
    /// On each call, re-checks every visible friend row whose send button is disabled, skipping the
    /// page-button rows. It passes false to RefreshSendBtn once the last send is strictly before
    /// FriendGiftRefreshTime minus the cooldown, and true otherwise.
    /// </summary>
    public override void loop()
    {
        if (GameDefine.DynamicScrollOn)
        {
            ListItemFriend[] chlist = sp_obj_FriendsHolder.transform.GetAllComponentsInChildren<ListItemFriend>();
            foreach (ListItemFriend ch_content in chlist)
            {
                if (ch_content != null && ch_content.gameObject.activeSelf && ch_content.SendBtnActive != null && ch_content.SendBtnActive.interactable == false &&
                    ch_content.GetFriendItemType() != StageFriend.FriendsItemType.prevPage && ch_content.GetFriendItemType() != StageFriend.FriendsItemType.nextPage)
                {
                    // E.g. refresh time 12:00 with a 3600 s cooldown gives 11:00; a row sent at
                    // 10:59 gets false, and one sent at 11:00 gets true.
                    System.DateTime tmp_time1 = PlayerData.instance.FriendGiftRefreshTime.AddSeconds(-ConfigTableMgr.instance.GetConfigData("CoolTime_SendSocialPointToFriend"));
                    System.DateTime tmp_time2 = ch_content.SendGiftTime();
                    if (tmp_time1 > tmp_time2)
                        ch_content.RefreshSendBtn(false);
                    else
                        ch_content.RefreshSendBtn(true);
                }
            }
        }
        else
            NomalScrollTimeCheck();
    }
    /// <summary>
    /// Pooled-row version of the cooldown check in loop, over every row in m_FriendsList rather
    /// than only the cells under the holder.
    /// </summary>
    private void NomalScrollTimeCheck()
    {
        for (int i = 0; i < m_FriendsList.GetList().Count; i++)
        {
            if (m_FriendsList.GetList()[i].GetFriendItemType() != StageFriend.FriendsItemType.prevPage && m_FriendsList.GetList()[i].GetFriendItemType() != StageFriend.FriendsItemType.nextPage &&
                m_FriendsList.GetList()[i] != null && m_FriendsList.GetList()[i].gameObject.activeSelf && m_FriendsList.GetList()[i].SendBtnActive != null && m_FriendsList.GetList()[i].SendBtnActive.interactable == false)
            {
                System.DateTime tmp_time1 = PlayerData.instance.FriendGiftRefreshTime.AddSeconds(-ConfigTableMgr.instance.GetConfigData("CoolTime_SendSocialPointToFriend"));
                System.DateTime tmp_time2 = m_FriendsList.GetList()[i].SendGiftTime();
                if (tmp_time1 > tmp_time2)
                    m_FriendsList.GetList()[i].RefreshSendBtn(false);
                else
                    m_FriendsList.GetList()[i].RefreshSendBtn(true);
            }
        }
    }

    /// <summary>
    /// In the Kakao build the count is the number of platform friends already invited, but only
    /// when the KakaoLoginType preference is 0. With Facebook it is totalFacebookGameFriendCount;
    /// in any other case it is 0.
    /// </summary>
    private int SetInvieFriendCount()
    {
        int setInviteCount = 0;

        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
        {
            if (UnityEngine.PlayerPrefs.GetInt("KakaoLoginType") == 0)
                setInviteCount = PlayerData.instance.GetSendedPlatformFriendList().Count;
        }
        else if (GameDefine.bUseFaceBook)
        {
            setInviteCount = PlayerData.instance.totalFacebookGameFriendCount;
        }

        sp_txt_TitleInviteCount.text = setInviteCount.ToString();

        return setInviteCount;
    }

    /// <summary>
    /// Starts from the invite count, then for each cleared FaceBookReward quest replaces it with
    /// that quest's postcondition value, so the last cleared quest in list order decides.
    /// </summary>
    private void InviteTabRefresh()
    {
        int setInviteCount = SetInvieFriendCount();

        List<QuestInfo> InviteQuest = QuestTableMgr.instance.GetQuestListByType(QuestTableMgr.Quest_Type.FaceBookReward);
        for (int i = 0; i < InviteQuest.Count; i++)
        {

            bool succece = PlayerData.instance.IsClearQuest(InviteQuest[i].Id);
            if (succece)
                setInviteCount = (int)InviteQuest[i].Postcondition.Value;
        }
        GetRewardUISet(setInviteCount);
    }

    /// <summary>
    /// Turns on slot i's received marker when threshold key i+1 is at or below num. E.g. keys [_,
    /// 1, 3, 5, 10] and num 4 mark slots 0 and 1. Markers are never turned off here.
    /// </summary>
    private void GetRewardUISet(int num)//킹벌의 보상 획득 표시
    {
        for (int i = 0; i < m_InviteReceiveReward.Count; i++)
        {
            if (m_InviteFriendsCount[i + 1] <= num)
                m_InviteReceiveReward[i].SetActive(true);
        }
    }

    #region DynamicListScroll

    //Dynamic Scroll functions
    private void Refresh()
    {
        // The dynamic-mode refresh always rebuilds the friends tab, whichever holder was filled
        // last.
        FriendTabOn();
    }

    private void NomalScrollRefresh()
    {
        // Fills by the last-filled holder; for any other holder the list stays empty, so every
        // pooled row is hidden.
        FriendsItemType type = FriendsItemType.Nomal;
        List<PlayerData.UserFriend> Userfriends = new List<PlayerData.UserFriend>();

        switch (nowHolder.name)
        {
            case "sp_obj_RecommendedHolder":
                type = FriendsItemType.Waiting;
                Userfriends = PlayerData.instance.GetWaitingFriendList();
                break;
            case "sp_obj_FriendsHolder":
                type = FriendsItemType.Nomal;
                Userfriends = PlayerData.instance.GetAllFriendList();
                // The friends holder also updates the header counts from the values cached by
                // GetFriendList.
                FriendTabInfoInif();
                break;
            default:
                break;
        }

        // Unlike NomalScrollInit, this does not reparent reused rows, so it relies on the pool
        // already sitting in nowHolder.
        for (int i = 0; i < Userfriends.Count; i++)
        {

            if (m_FriendsList.GetList().Count <= i)
                m_FriendsList.Add(nowHolder, "ListItemFriend");

            m_FriendsList.GetList()[i].Set(type, Userfriends[i], i);
            m_FriendsList.GetList()[i].gameObject.SetActive(true);
        }

        for (int i = Userfriends.Count; i < m_FriendsList.GetList().Count; i++)
            m_FriendsList.GetList()[i].gameObject.SetActive(false);

    }

    /// <summary>
    /// Cell factory handed to LoopVerticalScrollRect.Init. It loads the row prefab, instantiates it
    /// under nowHolder and forces a unit local scale.
    /// </summary>
    private RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform rect = null;

        GameObject original = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemFriend", "ListItemFriend", false);

        GameObject newItemObj = Instantiate(original, new Vector3(0f, 0f, 0f), Quaternion.identity);
        Radical.SetParent(newItemObj.transform, nowHolder);
        newItemObj.transform.localScale = new Vector3(1f, 1f, 1f);

        rect = newItemObj.transform as RectTransform;

        return rect;
    }

    /// <summary>
    /// Maps a scroll cell index to row data. With a previous-page button every data index is the
    /// cell index minus one; e.g. page 2 of 3 with 20 friends gives cell 0 prev, cells 1–20 friends
    /// 0–19, and cell 21 next.
    /// </summary>
    private void setItemData(GameObject _obj, int _index)
    {
        ListItemFriend lifb = _obj.transform.GetComponent<ListItemFriend>();
        switch (nowHolder.name)
        {
            case "sp_obj_RecommendedHolder":
                // An index past the end of the request list leaves the cell untouched.
                if (PlayerData.instance.GetWaitingFriendList().Count > _index)
                {
                    lifb.Set(FriendsItemType.Waiting, PlayerData.instance.GetWaitingFriendList()[_index], _index);
                }
                break;
            case "sp_obj_FriendsHolder":
                {
                    if (_index == 0 && prevPageItem)
                        lifb.Set(FriendsItemType.prevPage, null, _index);
                    else if (_index == pageListItemCount - 1 && nextPageItem)
                        lifb.Set(FriendsItemType.nextPage, null, _index);
                    else if (prevPageItem)
                    {
                        // A cell whose shifted index is past the end of the list keeps its
                        // previous content.
                        if (PlayerData.instance.GetAllFriendList().Count > _index - 1)
                            lifb.Set(FriendsItemType.Nomal, PlayerData.instance.GetAllFriendList()[_index - 1], _index - 1);
                    }
                    else
                    {
                        if (PlayerData.instance.GetAllFriendList().Count > _index)
                            lifb.Set(FriendsItemType.Nomal, PlayerData.instance.GetAllFriendList()[_index], _index);
                    }
                }
                break;
            case "sp_obj_InviteHolder":
                {
                    // The invite list is paged with the same flags and pageListItemCount as the
                    // friends list, since AddPageItem treats the two alike.
                    if (_index == 0 && prevPageItem)
                        lifb.Set(FriendsItemType.prevPage, null, _index);
                    else if (_index == pageListItemCount - 1 && nextPageItem)
                        lifb.Set(FriendsItemType.nextPage, null, _index);
                    else if (prevPageItem)
                    {
                        if (PlayerData.instance.GetNoGamePlatformFriendList().Count > _index - 1)
                            lifb.Set(FriendsItemType.KaKaoInvite, null, _index - 1, PlayerData.instance.GetNoGamePlatformFriendList()[_index - 1]);
                    }
                    else
                    {
                        if (PlayerData.instance.GetNoGamePlatformFriendList().Count > _index)
                            lifb.Set(FriendsItemType.KaKaoInvite, null, _index, PlayerData.instance.GetNoGamePlatformFriendList()[_index]);
                    }
                }
                break;
        }
    }
    #endregion DynamicListScroll

    /// <summary>
    /// The recommended-tab alarm shows whenever at least one request is waiting.
    /// </summary>
    private void SetAlarm() //-- Default    
    {
        sp_obj_RecommendAlarm.SetActive(PlayerData.instance.GetWaitingFriendList().Count > 0);
    }

    #region LocalChange
    /// <summary>
    /// Replaces the Korean and the English Facebook name with the KakaoTalk name; text containing
    /// neither comes back unchanged.
    /// </summary>
    private string kakaoLocalChange(string localizedStr)
    {
        if (localizedStr.Contains("페이스북"))
        {
            localizedStr = localizedStr.Replace("페이스북", "카카오톡");
        }

        if (localizedStr.Contains("Facebook"))
        {
            localizedStr = localizedStr.Replace("Facebook", "KakaoTalk");
        }

        return localizedStr;
    }
    #endregion
}
