/*
 * Runs the adventure-run lobby popup. For the current episode it shows either a gold-map
 * description or the total and friend ranking tabs, lets the player pick booster items, and starts
 * the run. `init` binds the static handlers and must run before `OnPopupOpened`. `OnPopupOpened`
 * chooses the layout, clears the booster picks and redraws them. Buttons are routed by GameObject
 * name through `OnBtnClickEvent`. Booster picks collect in `ListUsedItemWhileLobby`, which
 * `PlayBtnClick` hands to `StartGame`. Ranking responses fill pooled rows or a looping scroll and
 * set `remainTime`. `loop` shows `remainTime` as a countdown, and once it expires `Update`
 * requests the ranking rewards a single time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;
using RennoTro;

public class StageAdventureRunLobby : RennoTro.Stage, IListener
{
    /// <summary>
    /// Signature of `m_StartGame_Handler`. `init` binds it to `PlayBtnClick`, so any code holding
    /// the static handler can start the run with this lobby's booster picks.
    /// </summary>
    public delegate void StartGame();

    /// <summary>
    /// Signature of `m_BoosterItem_Handler`. `init` binds it to `refresh`. Passing `HpUpBooster`,
    /// `ExpBooster` or `StartBooster` redraws the slots and then ticks that booster. `None` or
    /// `RandomItem` only redraws.
    /// </summary>
    public delegate void BoosterItemRefresh(ItemType type);

    /// <summary>
    /// These values are cast to int and compared with the `ItemId` of the player's consumables, and
    /// passed to `ItemTableMgr.GetItemData`, so they must match those ids. `None` selects the
    /// all-slots branch of `OnOffCheckMark`.
    /// </summary>
    public enum ItemType
    {
        None = 0,
        HpUpBooster = 300001,
        ExpBooster = 300002,
        StartBooster = 300003,
        RandomItem = 300004,
    }

    /// <summary>
    /// Set by `BoostItemSelect` just before it calls `boosticoninfoupdate`, so that method knows
    /// whether it is drawing the random slot.
    /// </summary>
    private ItemType m_NowITemType;
    private GameObject selectObj;
    /// <summary>
    /// Looping scroll components fetched in `init` from the two scroll views. They are used only
    /// when `GameDefine.DynamicScrollOn` is set.
    /// </summary>
    private LoopVerticalScrollRect DynamicToTalRankingScroll;
    private LoopVerticalScrollRect DynamicFriendsRankingScroll;
    /// <summary>
    /// Static entry point. Each `init` overwrites it, so it always redraws the most recently
    /// initialised lobby.
    /// </summary>
    public static BoosterItemRefresh m_BoosterItem_Handler;
    /// <summary>
    /// Latches once `Update` has requested the rewards, so the request is not sent every frame
    /// while `IsRankingRefresh` stays true.
    /// </summary>
    private bool IsPrevRewardRefresh;
    /// <summary>
    /// Set by `loop` when the ranking countdown reaches zero; read by `Update`.
    /// </summary>
    private bool IsRankingRefresh;
    /// <summary>
    /// Row count given to the looping scroll, including any page-navigation rows. `setItemData`
    /// uses it to recognise the last row.
    /// </summary>
    private int listItemCount;
    /// <summary>
    /// Set by `AddPageItem`. When the previous-page flag is true, row 0 is a navigation row and
    /// data rows shift down by one. When the next-page flag is true, the last row is a navigation
    /// row.
    /// </summary>
    private bool prevPageItem;
    private bool nextPageItem;
    /// <summary>
    /// Page sent with looping-scroll requests. `TabController` resets it to 0, `SetPageNumber` sets
    /// it from outside, and `AddPageItem` overwrites it with the page the server reports.
    /// </summary>
    private int curPageCount;
    /// <summary>
    /// When this differs from the current episode, the looping scroll's cells are cleared before it
    /// is refilled.
    /// </summary>
    private int OldEpisodeId;
    private GameObject m_DraggingIcon;
    private RectTransform m_DraggingPlane;
    /// <summary>
    /// Holder the latest ranking fill targeted. New looping rows are parented under it, and
    /// `setItemData` and `ScrollRemove` compare it with the two holders to tell the total list from
    /// the friend list.
    /// </summary>
    private GameObject nowHolder;
    /// <summary>
    /// Pooled rows for the non-looping path. Rows are only ever added; rows beyond the current data
    /// count are hidden rather than destroyed.
    /// </summary>
    private ListItemManager<ListItemRanking> TotalRankingList = new ListItemManager<ListItemRanking>();
    private ListItemManager<ListItemRanking> FriendsRankingList = new ListItemManager<ListItemRanking>();

    /// <summary>
    /// Boosters picked during this lobby visit, one entry per item id with count 1. It is cleared
    /// on every open and passed to `StartGame` by `PlayBtnClick`.
    /// </summary>
    private List<OngoingGameData.ItemInfo> ListUsedItemWhileLobby = new List<OngoingGameData.ItemInfo>();

    /// <summary>
    /// Friend ranking rows from `GetFriendRankList`. When the server returned no own rank,
    /// `FriendsRanking` appends a placeholder row for the player.
    /// </summary>
    private List<PlayerData.UserFriend> FriendsRankingSortDataList = new List<PlayerData.UserFriend>();

    /// <summary>
    /// Ranking countdown deadline. Each ranking response sets it to server time plus the daily or
    /// weekly refresh seconds. `loop` shows the countdown only while this lies after the server
    /// time.
    /// </summary>
    private DateTime remainTime = DateTime.Now;

    private List<GameObject> HeartImgList = new List<GameObject>();

    /// <summary>
    /// Server time of the last reward fetch. The reward buttons fetch again once a full day of
    /// server time has passed since then.
    /// </summary>
    private DateTime RefreshTime = DateTime.Now;

    /// <summary>
    /// `init` registers this with `ListenerManager`, but it returns true for every event without
    /// acting on the name or data.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }

    /// <summary>
    /// Set near the end of `init`, so it refers to the most recently initialised lobby.
    /// </summary>
    public static StageAdventureRunLobby Instance;
    public static StartGame m_StartGame_Handler;

    /// <summary>
    /// The `sp_` properties are UI references with public setters. Nothing in this class assigns
    /// them, and `init` dereferences most of them, so they must be set before `init` runs.
    /// </summary>
    public Text sp_txt_Title
    {
        get;
        set;
    }

    public GameObject sp_obj_FRewardBtn
    {
        get;
        set;
    }

    public GameObject sp_obj_RewardBtn
    {
        get;
        set;
    }

    public GameObject sp_obj_GoldMap
    {
        get;
        set;
    }

    public GameObject sp_obj_NomalMap
    {
        get;
        set;
    }

    public Text sp_txt_GoldMapTitle
    {
        get;
        set;
    }

    public Text sp_txt_MapFeatureTitle
    {
        get;
        set;
    }

    public Text sp_txt_MapFeatureInfo
    {
        get;
        set;
    }

    public Text sp_txt_LimitedMattertTitle
    {
        get;
        set;
    }

    public Text sp_txt_LimitedMattertInfo
    {
        get;
        set;
    }

    public Text sp_txt_NotPurchase
    {
        get;
        set;
    }

    public Text sp_txt_NotPurchaseDes
    {
        get;
        set;
    }

    public Text sp_txt_GoldMapName
    {
        get;
        set;
    }

    public GameObject sp_obj_TotalRankingOn
    {
        get;
        set;
    }

    public GameObject sp_obj_TotalRankingOff
    {
        get;
        set;
    }

    public GameObject sp_obj_TotalTab
    {
        get;
        set;
    }

    public Text sp_txt_WeeklyTitle
    {
        get;
        set;
    }

    public Text sp_txt_WeeklyRemainTime
    {
        get;
        set;
    }

    public Text sp_txt_WeeklyRewardTitle
    {
        get;
        set;
    }

    public GameObject sp_obj_ExclamMark
    {
        get;
        set;
    }

    public GameObject sp_obj_TotalRankingHolder
    {
        get;
        set;
    }

    public GameObject sp_obj_ToTalScrollView
    {
        get;
        set;
    }

    public Text sp_txt_TotalRankingOffTitle
    {
        get;
        set;
    }

    public Text sp_txt_TotalRankingOnTitle
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendRankingOn
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendRankingOff
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendRankingTab
    {
        get;
        set;
    }

    public Text sp_txt_FWeeklyRemainTime
    {
        get;
        set;
    }

    public Text sp_txt_FWeeklyRewardTitle
    {
        get;
        set;
    }

    public Text sp_txt_FWeeklyTitle
    {
        get;
        set;
    }

    public GameObject sp_obj_FExclamMark
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendRankingHolder
    {
        get;
        set;
    }

    public GameObject sp_obj_FriendsScrollView
    {
        get;
        set;
    }

    public Text sp_txt_FriendRankingOffTitle
    {
        get;
        set;
    }

    public Text sp_txt_FriendRankingOnTitle
    {
        get;
        set;
    }

    /// <summary>
    /// Slot 1 widgets belong to `HpUpBooster`, slot 2 to `ExpBooster` and slot 3 to `StartBooster`,
    /// following the mapping in `OnOffCheckMark`, `BoostItemSelect` and the button names.
    /// </summary>
    public GameObject sp_obj_Selected1
    {
        get;
        set;
    }

    public GameObject sp_obj_CheckMark1
    {
        get;
        set;
    }

    public Text sp_txt_BoostCount1
    {
        get;
        set;
    }

    public Text sp_txt_BoostCost1
    {
        get;
        set;
    }

    public GameObject sp_obj_Selected2
    {
        get;
        set;
    }

    public GameObject sp_obj_CheckMark2
    {
        get;
        set;
    }

    public Text sp_txt_BoostCount2
    {
        get;
        set;
    }

    public Text sp_txt_BoostCost2
    {
        get;
        set;
    }

    public GameObject sp_obj_Selected3
    {
        get;
        set;
    }

    public GameObject sp_obj_CheckMark3
    {
        get;
        set;
    }

    public Text sp_txt_BoostCount3
    {
        get;
        set;
    }

    public Text sp_txt_BoostCost3
    {
        get;
        set;
    }

    /// <summary>
    /// The random slot has only count and cost texts. `sp_obj_RandomBoostMark` shows which random
    /// effect is held, and its title is filled by `RandomBoosterEffect`.
    /// </summary>
    public Text sp_txt_RandomBoostCount
    {
        get;
        set;
    }

    public Text sp_txt_RandomBoostCost
    {
        get;
        set;
    }

    /// <summary>
    /// Daily/weekly switch buttons. `init` shows them only when `GameDefine.Version_Client` is at
    /// least 5.
    /// </summary>
    public GameObject sp_obj_RankingTypeBtns
    {
        get;
        set;
    }

    public GameObject sp_obj_DailyOn
    {
        get;
        set;
    }

    public GameObject sp_obj_WeeklyOn
    {
        get;
        set;
    }

    public Text sp_txt_DailyText
    {
        get;
        set;
    }

    public Text sp_txt_DailyOffText
    {
        get;
        set;
    }

    public Text sp_txt_WeeklyText
    {
        get;
        set;
    }

    public Text sp_txt_WeeklyOffText
    {
        get;
        set;
    }

    public GameObject sp_obj_RandomBoostMark
    {
        get;
        set;
    }

    public Text sp_txt_RamdomBoostMarkTitle
    {
        get;
        set;
    }

    /// <summary>
    /// Filled with an offline message when `PlayerDataMgr` is not in online mode, otherwise cleared
    /// in `init`.
    /// </summary>
    public Text sp_txt_OfflineText1
    {
        get;
        set;
    }

    public Text sp_txt_OfflineText2
    {
        get;
        set;
    }

	/// <summary>
	/// Shop entry for the premium currency. `init` sets whether it is interactable from the payment
	/// and build-type flags.
	/// </summary>
	public Button sp_btn_CashPlusBtn 
	{ 
		get; 
		set; 
	}

    /// <summary>
    /// One-time setup. It binds the static handlers, resets the ranking type to `Daily`, sets fixed
    /// texts, and caches the looping scroll components. It also adapts the ranking area to online
    /// or offline mode.
    /// </summary>
    public override void init()
    {
        // Both static handlers are replaced on every `init`, so outside callers always reach the
        // latest instance.
        m_StartGame_Handler = new StartGame(PlayBtnClick);
        // Every `init` resets the shared ranking type to `Daily`. `OnPopupOpened` then reads it to
        // choose the daily or weekly button state.
        MonoSingleton<PlayerData>.instance.m_CurRankingType = RankingTableMgr.RankingRewardType.Daily;


		((UnityEngine.UI.Selectable)sp_btn_CashPlusBtn).interactable = GameDefine.isAbleToPay && GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand;
        StageLobby.instance.SetTitleFont(sp_txt_Title);
        MonoSingleton<ListenerManager>.instance.AddListener(this);
        m_BoosterItem_Handler = refresh;
        sp_txt_TotalRankingOffTitle.text = LocalizationMgr.GetMessage(10927);
        sp_txt_TotalRankingOnTitle.text = LocalizationMgr.GetMessage(10927);
        sp_txt_FriendRankingOffTitle.text = LocalizationMgr.GetMessage(10928);
        sp_txt_FriendRankingOnTitle.text = LocalizationMgr.GetMessage(10928);
        // `GetComponent` returns null if a scroll view lacks the component. That only matters on
        // the `DynamicScrollOn` path, which calls into these fields.
        DynamicToTalRankingScroll = sp_obj_ToTalScrollView.GetComponent<LoopVerticalScrollRect>();
        DynamicFriendsRankingScroll = sp_obj_FriendsScrollView.GetComponent<LoopVerticalScrollRect>();
        sp_obj_FRewardBtn.SetActive(MonoSingleton<PlayerDataMgr>.instance.OnlineMode);
        sp_obj_RewardBtn.SetActive(MonoSingleton<PlayerDataMgr>.instance.OnlineMode);
        // Offline mode hides both reward buttons and both ranking scroll views and shows the
        // offline message in their place. Online mode blanks that message.
        if (MonoSingleton<PlayerDataMgr>.instance.OnlineMode)
        {
            sp_txt_OfflineText1.text = string.Empty;
            sp_txt_OfflineText2.text = string.Empty;
        }
        else
        {
            sp_txt_OfflineText1.text = LocalizationMgr.GetMessage(10918);
            sp_txt_OfflineText2.text = LocalizationMgr.GetMessage(10918);
            sp_obj_ToTalScrollView.SetActive(false);
            sp_obj_FriendsScrollView.SetActive(false);
        }
        // Starts the one-day window at `init`. A reward-button press within a day reuses the
        // cached list unless that list is empty.
        RefreshTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime;
        sp_obj_RankingTypeBtns.SetActive(GameDefine.Version_Client >= 5);
        
        Instance = this;
        // `LocalInit` runs last here. The titles it picks from `RankingCycle` are later replaced
        // by `SetRankingTypeBtn` whenever a normal map opens.
        LocalInit();
    }

    /// <summary>
    /// Called each time the popup opens. Both branches clear the booster picks, redraw the slots
    /// with `refresh(None)`, raise the canvas sort order and report "Open" to the callback. Only
    /// the normal-map branch restores the ranking type, reloads a ranking tab and updates the
    /// reward alarm.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        // Raised while the lobby is open. Close and the play button lower it again.
        StageLobby.instance.inGameReady = true;
        if (MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            sp_obj_GoldMap.SetActive(true);
            sp_obj_NomalMap.SetActive(false);
            SetGoldMapInfo();
            ListUsedItemWhileLobby.Clear();
            refresh(ItemType.None);
            // Hidden after `refresh`, which may have shown it. As a result a gold map never
            // displays the random-effect mark.
            sp_obj_RandomBoostMark.SetActive(false);
            BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
            PopupCallback("Open");
        }
        else
        {
            sp_obj_GoldMap.SetActive(false);
            sp_obj_NomalMap.SetActive(true);
            // Restores the daily or weekly button from the type stored in `PlayerData`, which also
            // drives the ranking request that follows.
            SetRankingTypeBtn(MonoSingleton<PlayerData>.instance.m_CurRankingType == RankingTableMgr.RankingRewardType.Daily);
            // Reopens whichever tab was left active, and the tab switch triggers a fresh server
            // request for that tab.
            if (sp_obj_FriendRankingOn.activeSelf)
            {
                TabController("FriendRankingTab");
            }
            else 
            {
                TabController("TotalTab");
            }
            AlarmControll();
            ListUsedItemWhileLobby.Clear();
            refresh(ItemType.None);
            BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
            PopupCallback("Open");
        }
    }

    protected override void setVariable()
    {
    }

    /// <summary>
    /// Routes clicks by GameObject name, so renaming a scene object silently detaches it from its
    /// case. The base handler runs first for every click.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            // `inGameReady` is cleared before the check. The loading stage opens only when
            // `NoticeLackWhenGameStartByOpenPopup` returns true for the current stamina and 1, and
            // multi-touch is enabled just before that switch.
            case "Button_AdventureRun":
            {
                StageLobby.instance.inGameReady = false;
                if (StageLobby.instance.NoticeLackWhenGameStartByOpenPopup(MonoSingleton<PlayerData>.instance.Stamina, 1))
                {
                    Input.multiTouchEnabled = true;
                    MonoSingleton<StageMgr>.instance.SetCurStage("StageInGameLoading");
                }
            }
                break;
            case "Button_Close":
            {
                // Dismisses any open toast, clears `InGameResult`, closes this popup, and reports
                // an empty string to the opener's callback.
                if (StageToast.m_ToastMessageClose_Handler != null)
                {
                    StageToast.m_ToastMessageClose_Handler();
                }
                MonoSingleton<OngoingGameDataMgr>.instance.InGameResult = false;
                StageLobby.instance.inGameReady = false;
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback(string.Empty);
                }
            }
                break;
            case "Button_EpisodeMap":
            {
                if (StageToast.m_ToastMessageClose_Handler != null)
                {
                    StageToast.m_ToastMessageClose_Handler();
                }
                // Opens the episode map with the `returnAdventureRunLobby` key set to "1", and
                // ignores the map's callback result.
                MonoSingleton<StageMgr>.instance.OpenPopup("StageEpisodeMapAdv", UTIL.Hash(new object[]
                {
                    "returnAdventureRunLobby",
                    "1"
                }), delegate(string str)
                {
                }, false);
            }
            break;
            case "TotalTab":
            {
                TabController(go.name);
            }
            break;
            case "FriendRankingTab":
            {
                TabController(go.name);
            }
            break;
        case "sp_obj_RewardBtn":
        case "sp_obj_FRewardBtn":
            {
                // Fetches fresh rewards when the cached previous-ranking list is empty or a full
                // day of server time has passed. For example, with `RefreshTime` at 10:00, a press
                // at 09:59 the next day gives `TotalDays` of about 0.999 and opens the cached
                // popup. A press at 10:00 the next day fetches first.
                TimeSpan time = MonoSingleton<PlayerData>.instance.m_ServerDateTime - RefreshTime;
                if (MonoSingleton<PlayerData>.instance.GetPrevRankingAllList().Count <= 0 || time.TotalDays >= 1)
                {
                    RefreshTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime;
                    GetMyRankingRewardAll(true);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageAllRankingReward", null, delegate (string str)
                    {
                    }, false);
                }
            }
            break;
            // Tapping a booster icon or its check area ticks the booster if the player owns one,
            // otherwise it opens the purchase popup.
            case "Booster01":
            case "Booster1Check":
                BuyBoostItem(ItemType.HpUpBooster, sp_obj_Selected1, sp_obj_CheckMark1);
                break;
            case "Booster02":
            case "Booster2Check":
                BuyBoostItem(ItemType.ExpBooster, sp_obj_Selected2, sp_obj_CheckMark2);
                break;
            case "Booster03":
            case "Booster3Check":
                BuyBoostItem(ItemType.StartBooster, sp_obj_Selected3, sp_obj_CheckMark3);
                break;
            // Unticks the slot and calls `BoosterItemUse` with null widgets. With null widgets
            // `BoosterItemUse` toggles membership, so a listed pick is removed and an unlisted
            // owned item would be added. This therefore relies on a visible mark meaning the item
            // is already listed.
            case "sp_obj_CheckMark1":
            case "sp_obj_Selected1":
                OnOffCheckMark(ItemType.HpUpBooster, false);
                BoosterItemUse(ItemType.HpUpBooster, null, null);
                break;
            case "sp_obj_CheckMark2":
            case "sp_obj_Selected2":
                OnOffCheckMark(ItemType.ExpBooster, false);
                BoosterItemUse(ItemType.ExpBooster, null, null);
                break;
            case "sp_obj_Selected3":
            case "sp_obj_CheckMark3":
                OnOffCheckMark(ItemType.StartBooster, false);
                BoosterItemUse(ItemType.StartBooster, null, null);
                break;
            // The random booster cannot be ticked here; both of its targets always open the
            // purchase popup.
            case "BoosterRandom":
            case "CostBgRandom":
                BuyBoostItem(ItemType.RandomItem, null, null);
                break;
            // Cost tags always open the purchase popup, even when the player already owns the
            // booster.
            case "CostBg01":
                BuyBoosterItem(ItemType.HpUpBooster);
                break;
            case "CostBg02":
                BuyBoosterItem(ItemType.ExpBooster);
                break;
            case "CostBg03":
                BuyBoosterItem(ItemType.StartBooster);
                break;

			case "sp_btn_CashPlusBtn":
				// Every open popup is closed before the shop opens. The `Type` value selects which
				// shop section the shop popup receives.
				MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
				MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[] { "Type", "Diamond" }), delegate(string str) 
				{ }, false);
				break;

			case "Button_CoinPlus":
				MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
				MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[] { "Type", "Gold" }), delegate(string str) 
				{ }, false);
				break;

			case "Button_HeartPlus":
                MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
				MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[] { "Type", "Heart" }), delegate(string str) 
                { }, false);
                break;
            // Switches the ranking type first, then reloads whichever tab is showing.
            // `TabController` therefore requests page 0 with the new type and logs an analytics
            // stage change.
            case "Btn_Daily_Off":
                SetRankingTypeBtn(true);
                TabController(sp_obj_TotalRankingOn.activeSelf ? "TotalTab" : "FriendRankingTab");
                break;
            case "Btn_Weekly_Off":
                SetRankingTypeBtn(false);
                TabController(sp_obj_TotalRankingOn.activeSelf ? "TotalTab" : "FriendRankingTab");
                break;
        }
    }

    /// <summary>
    /// The random booster always opens the purchase popup. For the other boosters, an owned count
    /// above 0 ticks the slot and adds the pick, and otherwise the purchase popup opens. For
    /// example, owning 2 and not yet listed ticks the slot and adds one entry with count 1.
    /// Pressing again leaves it listed, because the widget is now active.
    /// </summary>
    private void BuyBoostItem(ItemType type, GameObject selectImg, GameObject checkImg)
    {
        if (type == ItemType.RandomItem)
        {
            BuyBoosterItem(type);
            return;
        }
        PlayerData.UserItem ConsumableList = MonoSingleton<PlayerData>.instance.GetUserConsumableList().Find((PlayerData.UserItem item) => item.ItemId == (int)type);
        if (ConsumableList == null || ConsumableList.Number <= 0)
        {
            BuyBoosterItem(type);
        }
        else
        {
            OnOffCheckMark(type, true);
            BoosterItemUse(type, selectImg, checkImg);
        }
    }

    /// <summary>
    /// Sends the friend list to the ranking-reward request. On success, `IsOpen` opens the reward
    /// popup, and otherwise a one-button notice appears; its "No" answer closes all popups. A
    /// failed request shows nothing.
    /// </summary>
    private void GetMyRankingRewardAll(bool IsOpen)
    {
        MonoSingleton<PlayerDataMgr>.instance.GetMyRankingRewardAll(MonoSingleton<PlayerData>.instance.GetAllFriendList(), delegate(ZenvoMex.HttpNetwork.Packet p, bool success)
        {
            if (success)
            {
                if (IsOpen)
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageAllRankingReward", null, delegate(string str)
                    {
                    }, false);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
                {
                    "Type",
                    "OneBtn",
                    "Text",
                    LocalizationMgr.GetMessage(50101)
                }), delegate(string str)
                {
                    if (str == "No")
                    {
                        MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
                    }
                }, false);
                }
            }
        });
    }

    /// <summary>
    /// Closes a toast sitting on top, then opens the booster purchase popup with that item's table
    /// entry under `Type`. An item id missing from the table is passed through as returned.
    /// </summary>
    private void BuyBoosterItem(ItemType type)
    {
        if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageToast")
        {
            MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
        }
        MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupBooster", Hash(new object[]
        {
            "Type",
            MonoSingleton<ItemTableMgr>.instance.GetItemData((int)type)
        }), delegate(string str)
        {
        }, false);
    }

    /// <summary>
    /// Per-frame countdown. It is visible only while `remainTime` is after the server time, but the
    /// remaining span is measured against `DateTime.UtcNow`. Under a minute shows seconds, under a
    /// day shows hours and minutes, and otherwise shows days and hours. For example, 1 day 5 h 30
    /// min shows Day 1, Hour 5, and 45 min shows Hour 0, Min 45.
    /// </summary>
    public override void loop()
    {
        if (remainTime > MonoSingleton<PlayerData>.instance.m_ServerDateTime)
        {
            if (!sp_txt_WeeklyRemainTime.gameObject.activeSelf)
            {
                sp_txt_WeeklyRemainTime.gameObject.SetActive(true);
                sp_txt_FWeeklyRemainTime.gameObject.SetActive(true);
            }
            TimeSpan time = remainTime - DateTime.UtcNow;
            if (time.TotalSeconds <= 0)
            {
                if (!sp_txt_WeeklyRemainTime.gameObject.activeSelf)
                {
                    sp_txt_WeeklyRemainTime.gameObject.SetActive(false);
                    sp_txt_FWeeklyRemainTime.gameObject.SetActive(false);
                }
                // Reaching zero flags the ranking refresh that `Update` acts on, and skips the
                // text update for this frame.
                IsRankingRefresh = true;
                return;
            }

            // These are the span's components, not totals. `Hours` stays within 0–23 because
            // `Days` carries the rest.
            var Hour = time.Hours;
            var Min = time.Minutes;
            var Day = time.Days;
            var Sec = time.Seconds;

            if (time.TotalMinutes < 1)
            {
                sp_txt_WeeklyRemainTime.text = LocalizationMgr.GetMessage(10610, Sec);
                sp_txt_FWeeklyRemainTime.text = LocalizationMgr.GetMessage(10610, Sec);
            }
            else if (time.TotalDays < 1)
            {
                sp_txt_WeeklyRemainTime.text = LocalizationMgr.GetMessage(10609, Hour, Min);
                sp_txt_FWeeklyRemainTime.text = LocalizationMgr.GetMessage(10609, Hour, Min);
            }
            else
            {
                sp_txt_WeeklyRemainTime.text = LocalizationMgr.GetMessage(10608, Day, Hour);
                sp_txt_FWeeklyRemainTime.text = LocalizationMgr.GetMessage(10608, Day, Hour);
            }
        }
        else
        {
            // Hides both countdown texts once the deadline is not after server time, including
            // before any ranking response has arrived.
            if (sp_txt_WeeklyRemainTime.gameObject.activeSelf)
            {
                sp_txt_WeeklyRemainTime.gameObject.SetActive(false);
                sp_txt_FWeeklyRemainTime.gameObject.SetActive(false);
            }
        }
    }

    void Update()
    {
        // Sends at most one reward request per instance, since nothing here clears
        // `IsPrevRewardRefresh`. It also waits until the countdown text reference is assigned.
        if (IsRankingRefresh && sp_txt_WeeklyRemainTime != null && !IsPrevRewardRefresh)
        {
            GetMyRankingRewardAll(false);
            IsPrevRewardRefresh = true;
        }
    }

    /// <summary>
    /// Shows both tab exclamation marks when any of the four reward flags equals "N", and hides
    /// them otherwise. The one-element array only holds that combined result.
    /// </summary>
    private void AlarmControll()
    {
        var exclam = new bool[] { (MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward == "N" || MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward == "N" ||
                                MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward == "N" || MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward == "N") ? true : false };

        sp_obj_FExclamMark.SetActive(exclam[0]);
        sp_obj_ExclamMark.SetActive(exclam[0]);
    }

    /// <summary>
    /// Turns on the chosen type's button, sets the matching titles on both tabs, and stores the
    /// type in `PlayerData` for the next ranking request. Daily-specific titles are used only for
    /// `Daily` with `Version_Client` at least 5; every other case gets the weekly titles.
    /// </summary>
    private void SetRankingTypeBtn(bool IsDaily)
    {
        sp_obj_DailyOn.SetActive(IsDaily);
        sp_obj_WeeklyOn.SetActive(!IsDaily);
        sp_txt_FWeeklyTitle.text = sp_txt_WeeklyTitle.text = IsDaily && GameDefine.Version_Client >= 5 ? LocalizationMgr.GetMessage(10937) : LocalizationMgr.GetMessage(10900);
        sp_txt_FWeeklyRewardTitle.text = sp_txt_WeeklyRewardTitle.text = IsDaily && GameDefine.Version_Client >= 5 ? LocalizationMgr.GetMessage(10938) : LocalizationMgr.GetMessage(10901);
        MonoSingleton<PlayerData>.instance.m_CurRankingType = (IsDaily) ? RankingTableMgr.RankingRewardType.Daily : RankingTableMgr.RankingRewardType.Weekly;
    }

    /// <summary>
    /// Fills the gold-map texts from the current episode's info. If no info exists, the previous
    /// texts are left unchanged.
    /// </summary>
    private void SetGoldMapInfo()
    {
        EpisodeInfo episodeData = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID);
        if (episodeData != null)
        {
            sp_txt_MapFeatureInfo.text = SetString(episodeData.Description1);
            sp_txt_LimitedMattertInfo.text = SetString(episodeData.Description2);
            sp_txt_GoldMapName.text = episodeData.Name;
        }
    }

    /// <summary>
    /// Prefixes each line with a coloured marker glyph and ends each with a newline. For example,
    /// "A\nB" becomes marker + "A\n" + marker + "B\n". An empty string still yields one marker
    /// line, and a null string throws at `Split`.
    /// </summary>
    private string SetString(string str)
    {
        string AddColorTag1 = "<color=#401F0AFF><size=18>▶</size></color>";
        string AddColorTag = string.Empty;

        string[] DescriptionText = str.Split('\n');

        for (int i = 0; i < DescriptionText.Length; i++)
        {
            AddColorTag += AddColorTag1 + DescriptionText[i] + "\n";
        }

        return AddColorTag;
    }

    /// <summary>
    /// Bound to `m_StartGame_Handler`. It unticks all three slots, starts an adventure run with the
    /// current picks, and resets the title. The pick list itself is cleared only on the next open.
    /// </summary>
    private void PlayBtnClick()
    {
        OnOffCheckMark(ItemType.None, false);
        MonoSingleton<OngoingGameDataMgr>.instance.StartGame(PlayerData.Gamemode.AdventureRun, ListUsedItemWhileLobby);
        SetInfo();
    }

    /// <summary>
    /// Shows or hides a slot's check mark and selection frame together. `RandomItem` has no such
    /// widgets and does nothing. `None`, or any value outside the enum, applies the state to all
    /// three slots.
    /// </summary>
    private void OnOffCheckMark(ItemType type, bool isON)
    {
        switch (type)
        {
            case ItemType.HpUpBooster:
                sp_obj_CheckMark1.SetActive(isON);
                sp_obj_Selected1.SetActive(isON);
                break;
            case ItemType.ExpBooster:
                sp_obj_CheckMark2.SetActive(isON);
                sp_obj_Selected2.SetActive(isON);
                break;
            case ItemType.StartBooster:
                sp_obj_CheckMark3.SetActive(isON);
                sp_obj_Selected3.SetActive(isON);
                break;
            case ItemType.RandomItem:
                break;
            default:
                sp_obj_CheckMark1.SetActive(isON);
                sp_obj_Selected1.SetActive(isON);
                sp_obj_CheckMark2.SetActive(isON);
                sp_obj_Selected2.SetActive(isON);
                sp_obj_CheckMark3.SetActive(isON);
                sp_obj_Selected3.SetActive(isON);
                break;
        }
    }

    /// <summary>
    /// Titles the random-effect mark with the name of the first ability listed for that random
    /// item, then shows it. An unknown id leaves the mark as it was, and an empty ability list
    /// would throw.
    /// </summary>
    private void RandomBoosterEffect(int itemid)
    {
        InGameRandomItemInfo inGameRandomItem = MonoSingleton<InGameRandomItemTableMgr>.instance.GetInGameRandomItem(itemid);
        if (inGameRandomItem != null)
        {
            sp_txt_RamdomBoostMarkTitle.text = LocalizationMgr.GetMessage(10903, MonoSingleton<ItemTableMgr>.instance.GetAbilityData(inGameRandomItem.ApplyAbility[0].AbilityId).Name);
            sp_obj_RandomBoostMark.SetActive(true);
        }
    }

    /// <summary>
    /// Redraws the title, then the three booster slots and the random slot from the owned counts
    /// and current picks. The random slot hides the mark when no random booster is held, so the
    /// mark is shown again only when `m_RandomBooster` is non-zero. A booster type in `type` is
    /// then ticked and picked.
    /// </summary>
    private void refresh(ItemType type)
    {
        SetInfo();
        BoostItemSelect(ItemType.StartBooster);
        BoostItemSelect(ItemType.HpUpBooster);
        BoostItemSelect(ItemType.ExpBooster);
        BoostItemSelect(ItemType.RandomItem);
        if (MonoSingleton<PlayerData>.instance.m_RandomBooster != 0)
        {
            RandomBoosterEffect(MonoSingleton<PlayerData>.instance.m_RandomBooster);
        }
        switch (type)
        {
            case ItemType.HpUpBooster:
                OnOffCheckMark(ItemType.HpUpBooster, true);
                BoosterItemUse(ItemType.HpUpBooster, sp_obj_Selected1, sp_obj_CheckMark1);
                break;
            case ItemType.ExpBooster:
                OnOffCheckMark(ItemType.ExpBooster, true);
                BoosterItemUse(ItemType.ExpBooster, sp_obj_Selected2, sp_obj_CheckMark2);
                break;
            case ItemType.StartBooster:
                OnOffCheckMark(ItemType.StartBooster, true);
                BoosterItemUse(ItemType.StartBooster, sp_obj_Selected3, sp_obj_CheckMark3);
                break;
        }
    }

    /// <summary>
    /// Handles three cases. If the item is not owned, it hides the given widgets and shows the
    /// "none owned" toast unless a toast is already up. If the item is owned but not yet picked, it
    /// adds one entry. If the item is picked and there is no widget or the widget is inactive, it
    /// removes the entry. An active widget on a listed pick changes nothing. `obj2` is assumed
    /// non-null whenever `obj` is.
    /// </summary>
    private void BoosterItemUse(ItemType type, GameObject obj, GameObject obj2)
    {
        PlayerData.UserItem boosteritem = MonoSingleton<PlayerData>.instance.GetUserConsumableList().Find(delegate (PlayerData.UserItem item)
        {
            return item.ItemId == (int)type;
        });
        if (boosteritem == null || boosteritem.Number <= 0)
        {
            if (obj != null)
            {
                obj.SetActive(false);
                obj2.SetActive(false);
            }
            if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageToast")
            {
                MonoSingleton<StageMgr>.instance.OpenPopup("StageToast", UTIL.Hash(new object[]
                {
                    "TextInfo",
                    LocalizationMgr.GetMessage(10906),
                    "LocalPosition",
                    new Vector3(2f, -356f, 0f)
                }), delegate(string str)
                {
                    if (str == "No")
                    {
                    }
                }, false);
            }
        }
        else if (ListUsedItemWhileLobby.Find((OngoingGameData.ItemInfo item) => item.i == boosteritem.ItemId) == null)
        {
            // Each pick records the item's UID and id with a count of 1, whatever the owned
            // number.
            OngoingGameData.ItemInfo temp = new OngoingGameData.ItemInfo();
            temp.u = boosteritem.UID;
            temp.i = boosteritem.ItemId;
            temp.n = 1;
            ListUsedItemWhileLobby.Add(temp);
        }
        else if (obj == null || obj.activeSelf == false)
        {
            OngoingGameData.ItemInfo item2 = ListUsedItemWhileLobby.Find((OngoingGameData.ItemInfo itm) => itm.i == boosteritem.ItemId);
            ListUsedItemWhileLobby.Remove(item2);
        }
    }

    /// <summary>
    /// Writes the owned count, with "0" when the player has none. The random slot overrides this:
    /// "1" when a random booster is held, otherwise "0" plus a hidden mark. The cost uses the
    /// event-adjusted coin price with digit grouping, so 12500 shows as "12,500" and 0 as "0".
    /// </summary>
    private void boosticoninfoupdate(PlayerData.UserItem expitem, GameObject select, Text boostcount, ItemInfo info, Text boostcost)
    {
        if (expitem != null)
        {
            boostcount.text = expitem.Number.ToString();
        }
        else
        {
            boostcount.text = "0";
        }
        if (MonoSingleton<PlayerData>.instance.m_RandomBooster != 0 && m_NowITemType == ItemType.RandomItem)
        {
            boostcount.text = "1";
        }
        else if (m_NowITemType == ItemType.RandomItem)
        {
            boostcount.text = "0";
            sp_obj_RandomBoostMark.SetActive(false);
        }
        boostcost.text = string.Format("{0:#,##0}", info.CoinPricesApplyEventFactor);

    }

    /// <summary>
    /// Reads the slot's table entry and owned item, then ticks the slot only if the item is owned
    /// and already picked, so the marks track `ListUsedItemWhileLobby`. It then updates the count
    /// and cost texts for that slot.
    /// </summary>
    private void BoostItemSelect(ItemType type)
    {
        ItemInfo data = MonoSingleton<ItemTableMgr>.instance.GetItemData((int)type);
        string newValue = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("BoosterIconNomal");
        PlayerData.UserItem boosteritem = MonoSingleton<PlayerData>.instance.GetUserConsumableList().Find(delegate (PlayerData.UserItem item)
        {
            return item.ItemId == (int)type;
        });
        m_NowITemType = type;
        if (boosteritem != null && ListUsedItemWhileLobby.Find((OngoingGameData.ItemInfo item) => item.i == boosteritem.ItemId) != null)
        {
            OnOffCheckMark(type, true);
        }
        else
        {
            OnOffCheckMark(type, false);
        }
        switch (type)
        {
            case ItemType.HpUpBooster:
                boosticoninfoupdate(boosteritem, sp_obj_Selected1, sp_txt_BoostCount1, data, sp_txt_BoostCost1);
                break;
            case ItemType.ExpBooster:
                boosticoninfoupdate(boosteritem, sp_obj_Selected2, sp_txt_BoostCount2, data, sp_txt_BoostCost2);
                break;
            case ItemType.StartBooster:
                boosticoninfoupdate(boosteritem, sp_obj_Selected3, sp_txt_BoostCount3, data, sp_txt_BoostCost3);
                break;
            case ItemType.RandomItem:
                newValue = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("BoosterIconRandom");
                boosticoninfoupdate(boosteritem, null, sp_txt_RandomBoostCount, data, sp_txt_RandomBoostCost);
                break;
        }
    }

    /// <summary>
    /// User-driven tab switch. It logs the popup and tab name to `GAHelper` unless `IsTypeChange`
    /// is set. It also resets the page to 0 before loading the tab.
    /// </summary>
    private void TabController(string TabName, bool IsTypeChange = false)
    {
        if (!IsTypeChange)
        {
            GAHelper.StageIsChanged(base.gameObject.name + "_" + TabName.ToString());
        }
        curPageCount = 0;
        SetRankingTab(TabName);
    }

    /// <summary>
    /// Reloads a tab without the analytics call or page reset, so a page chosen with
    /// `SetPageNumber` is kept.
    /// </summary>
    public void RefreshRankingTab(string TabName)
    {
        SetRankingTab(TabName);
    }

    /// <summary>
    /// Activates one tab's on-state and content and deactivates the other's. It then loads that tab
    /// through the looping or the pooled path according to `DynamicScrollOn`. Any other name does
    /// nothing.
    /// </summary>
    private void SetRankingTab(string TabName)
    {
        switch (TabName)
        {
            case "TotalTab":
                sp_obj_TotalRankingOn.SetActive(true);
                sp_obj_TotalTab.SetActive(true);
                sp_obj_FriendRankingOn.SetActive(false);
                sp_obj_FriendRankingTab.SetActive(false);
                if (GameDefine.DynamicScrollOn)
                {
                    ToTalRankingScroll();
                }
                else
                {
                    TotalRankingNomalScrollInit();
                }
                break;
            case "FriendRankingTab":
                sp_obj_FriendRankingOn.SetActive(true);
                sp_obj_FriendRankingTab.SetActive(true);
                sp_obj_TotalRankingOn.SetActive(false);
                sp_obj_TotalTab.SetActive(false);
                if (GameDefine.DynamicScrollOn)
                {
                    FriendsRankingScroll();
                }
                else 
                {
                    FriendsRankingNomalScrollInit();
                }
                break;
        }
    }
    /// <summary>
    /// Pooled path for the total ranking, always requesting page 0. The loading indicator is shown
    /// during the request and cleared in the success branch. Rows are reused: with 3 entries and 5
    /// pooled rows, rows 0–2 are filled and shown and rows 3–4 are hidden.
    /// </summary>
    private void TotalRankingNomalScrollInit()
    {
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
        MonoSingleton<PlayerDataMgr>.instance.GetRankingList(MonoSingleton<PlayerData>.instance.CurEpisodeID, MonoSingleton<PlayerData>.instance.m_CurRankingType, delegate(ZenvoMex.HttpNetwork.Packet p, bool success)
        {
            if (success)
            {
                if (MonoSingleton<PlayerData>.instance.m_CurRankingType == RankingTableMgr.RankingRewardType.Daily)
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d);
                }
                else
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w);
                }
                AlarmControll();
                int Count = MonoSingleton<PlayerData>.instance.GetTotalRankList().Count;
                nowHolder = sp_obj_TotalRankingHolder;

                for (int i = 0; i < Count; ++i)
                {
                    if (TotalRankingList.GetList().Count <= i)
                    {
                        TotalRankingList.Add(nowHolder, "ListItemRanking");
                    }
                    TotalRankingList.GetList()[i].SetInfo(ListItemRanking.RankingType.Total, i, MonoSingleton<PlayerData>.instance.GetTotalRankList()[i]);
                    TotalRankingList.GetList()[i].gameObject.SetActive(true);
                }
                for (int i = Count; i < TotalRankingList.GetList().Count; ++i)
                {
                    TotalRankingList.GetList()[i].gameObject.SetActive(false);
                }

                MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
            }
        }, 0);
    }
    /// <summary>
    /// Pooled path for the friend ranking. It rebuilds `FriendsRankingSortDataList`, which may
    /// include the player placeholder, fills and hides pooled rows the same way as the total list,
    /// then starts `movingScroll` to bring the player's row into view.
    /// </summary>
    private void FriendsRankingNomalScrollInit()
    {
        MonoSingleton<PlayerDataMgr>.instance.GetFriendRanking(MonoSingleton<PlayerData>.instance.CurEpisodeID, MonoSingleton<PlayerData>.instance.m_CurRankingType, delegate(ZenvoMex.HttpNetwork.Packet p, bool success)
        {
            if (success)
            {
                if (MonoSingleton<PlayerData>.instance.m_CurRankingType == RankingTableMgr.RankingRewardType.Daily)
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d);
                }
                else
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w);
                }
                AlarmControll();
                FriendsRanking();
                int Count = FriendsRankingSortDataList.Count;
                nowHolder = sp_obj_FriendRankingHolder;

                for (int i = 0; i < Count; ++i)
                {
                    if (FriendsRankingList.GetList().Count <= i)
                    {
                        FriendsRankingList.Add(nowHolder, "ListItemRanking");
                    }
                    FriendsRankingList.GetList()[i].SetInfo(ListItemRanking.RankingType.Friends, i, FriendsRankingSortDataList[i]);
                    FriendsRankingList.GetList()[i].gameObject.SetActive(true);
                }
                for (int i = Count; i < FriendsRankingList.GetList().Count; ++i)
                {
                    FriendsRankingList.GetList()[i].gameObject.SetActive(false);
                }

                StartCoroutine(movingScroll());
            }
        }, true, 0);
    }
    
    /// <summary>
    /// Sets version-gated static texts. Daily/weekly labels need `Version_Client` at least 5 and
    /// gold-map labels need at least 4. A `RankingCycle` config value below 7 switches both tabs to
    /// the daily-style titles.
    /// </summary>
    private void LocalInit()
    {
        sp_txt_RamdomBoostMarkTitle.text = LocalizationMgr.GetMessage(10903);
        
        if (GameDefine.Version_Client >= 5)
        {
            sp_txt_DailyOffText.text = sp_txt_DailyText.text = LocalizationMgr.GetMessage(10945);
            sp_txt_WeeklyOffText.text = sp_txt_WeeklyText.text = LocalizationMgr.GetMessage(10946);
        }
        if (GameDefine.Version_Client >= 4)
        {
            sp_txt_GoldMapTitle.text = LocalizationMgr.GetMessage(10940);
            sp_txt_MapFeatureTitle.text = LocalizationMgr.GetMessage(10941);
            sp_txt_LimitedMattertTitle.text = LocalizationMgr.GetMessage(10942);
            sp_txt_NotPurchase.text = LocalizationMgr.GetMessage(10943);
            sp_txt_NotPurchaseDes.text = LocalizationMgr.GetMessage(10944);
        }
        if (MonoSingleton<ConfigTableMgr>.instance.GetConfigData("RankingCycle") < 7)
        {
            sp_txt_FWeeklyRewardTitle.text = sp_txt_WeeklyRewardTitle.text = LocalizationMgr.GetMessage(10938);
            sp_txt_FWeeklyTitle.text = sp_txt_WeeklyTitle.text = LocalizationMgr.GetMessage(10937);
        }
    }

    /// <summary>
    /// Title shows the current episode id through its localized format.
    /// </summary>
    private void SetInfo()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10700, MonoSingleton<PlayerData>.instance.CurEpisodeID);
    }
    /// <summary>
    /// Public so the page can be changed before calling `RefreshRankingTab`, which keeps it.
    /// `TabController` would reset it to 0.
    /// </summary>
    public void SetPageNumber(int num)
    {
        curPageCount = num;
    }

    public int GetPageNumber()
    {
        return curPageCount;
    }


    #region ScrollView
    /// <summary>
    /// Looping path for the total ranking, requesting `curPageCount`. On success it sets the
    /// countdown and alarm and adds navigation rows to the count. It then either initialises the
    /// scroll, when the holder has no children, or resizes and refreshes it. A failed request
    /// changes nothing.
    /// </summary>
    private void ToTalRankingScroll()
    {
        MonoSingleton<PlayerDataMgr>.instance.GetRankingList(MonoSingleton<PlayerData>.instance.CurEpisodeID, MonoSingleton<PlayerData>.instance.m_CurRankingType, delegate (ZenvoMex.HttpNetwork.Packet p, bool success)
        {
            if (success)
            {
                Debug.Log("MyRankPage : " + MonoSingleton<PlayerData>.instance.m_MyRankPage);
                Debug.Log("MyTotalRank : " + MonoSingleton<PlayerData>.instance.m_MyTotalRank);
                Debug.Log("MyTotalRankScore : " + MonoSingleton<PlayerData>.instance.m_MyTotalRankScore);
                Debug.Log("MyTotalPageCount : " + MonoSingleton<PlayerData>.instance.totalPageCount);

                if (OldEpisodeId != MonoSingleton<PlayerData>.instance.CurEpisodeID)
                {
                    DynamicToTalRankingScroll.ClearCells();
                }
                if (MonoSingleton<PlayerData>.instance.m_CurRankingType == RankingTableMgr.RankingRewardType.Daily)
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d);
                }
                else
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w);
                }
                AlarmControll();

                int Count = MonoSingleton<PlayerData>.instance.GetTotalRankList().Count;
                nowHolder = sp_obj_TotalRankingHolder;

                // After this call `curPageCount` holds the server's page, and the count includes
                // any previous/next rows that `setItemData` must skip over.
                Count = AddPageItem(Count);
                listItemCount = Count;

                DynamicToTalRankingScroll.ChangeTotalCount(Count);
                // An empty holder means the scroll was never populated, so `Init` supplies the row
                // factory and filler. Otherwise the existing cells are refreshed for the new
                // count.
                if (nowHolder.transform.childCount <= 0)
                {
                    DynamicToTalRankingScroll.Init(Count, InstantiateItemForDynamicScroll, setItemData);
                }
                else
                {
                    DynamicToTalRankingScroll.RefreshScroll();
                }

            }
        }, curPageCount);
    }

    /// <summary>
    /// Looping path for the friend ranking. It follows the same steps as the total list, using the
    /// rebuilt friend list (with any player placeholder). It then starts `movingScroll` to scroll
    /// to the player's row.
    /// </summary>
    private void FriendsRankingScroll()
    {
        MonoSingleton<PlayerDataMgr>.instance.GetFriendRanking(MonoSingleton<PlayerData>.instance.CurEpisodeID, MonoSingleton<PlayerData>.instance.m_CurRankingType, delegate (ZenvoMex.HttpNetwork.Packet p, bool success)
        {
            if (success)
            {
                Debug.Log("MyRankPage : " + MonoSingleton<PlayerData>.instance.m_MyRankPage);
                Debug.Log("MyTotalRank : " + MonoSingleton<PlayerData>.instance.m_MyTotalRank);
                Debug.Log("MyTotalRankScore : " + MonoSingleton<PlayerData>.instance.m_MyTotalRankScore);
                Debug.Log("MyTotalPageCount : " + MonoSingleton<PlayerData>.instance.totalPageCount);

                if (OldEpisodeId != MonoSingleton<PlayerData>.instance.CurEpisodeID)
                {
                    DynamicFriendsRankingScroll.ClearCells();
                }
                if (MonoSingleton<PlayerData>.instance.m_CurRankingType == RankingTableMgr.RankingRewardType.Daily)
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_d);
                }
                else
                {
                    remainTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_RankingRefreshTime_w);
                }
                AlarmControll();
                FriendsRanking();
                int Count = FriendsRankingSortDataList.Count;
                nowHolder = sp_obj_FriendRankingHolder;

                Count = AddPageItem(Count);
                listItemCount = Count;

                DynamicFriendsRankingScroll.ChangeTotalCount(Count);
                if (nowHolder.transform.childCount <= 0)
                {
                    DynamicFriendsRankingScroll.Init(Count, InstantiateItemForDynamicScroll, setItemData);
                }
                else
                {
                    DynamicFriendsRankingScroll.RefreshScroll();
                }
                StartCoroutine(movingScroll());

            }
        }, true, curPageCount);
    }
    /// <summary>
    /// Uses the server's page for `curPageCount`, turning 0 into 1. It adds a previous row when the
    /// page is above 1 and not beyond the total, and a next row when the page is below the total.
    /// For example, page 3 of 5 with 20 entries returns 22 with both flags set, while page 1 of 1
    /// returns the count unchanged.
    /// </summary>
    private int AddPageItem(int count)
    {
        if (MonoSingleton<PlayerData>.instance.m_MyRankPage == 0)
        {
            curPageCount = 1;
        }
        else
        {
            curPageCount = MonoSingleton<PlayerData>.instance.m_MyRankPage;
        }

        prevPageItem = false;
        nextPageItem = false;

        if (curPageCount <= MonoSingleton<PlayerData>.instance.totalPageCount && curPageCount > 1)
        {
            count += 1;
            prevPageItem = true;
        }
        if (curPageCount < MonoSingleton<PlayerData>.instance.totalPageCount)
        {
            count += 1;
            nextPageItem = true;
        }
        return count;
    }

    /// <summary>
    /// Deletes a row from whichever looping scroll matches `nowHolder`, defaulting to the total
    /// ranking scroll.
    /// </summary>
    private void ScrollRemove(GameObject obj)
    {
        LoopVerticalScrollRect CurScroll;
        if (nowHolder == sp_obj_FriendRankingHolder)
        {
            CurScroll = DynamicFriendsRankingScroll;
        }
        else
        {
            CurScroll = DynamicToTalRankingScroll;
        }
             
        CurScroll.DeleteListitem(obj);
    }
    
    /// <summary>
    /// Waits a frame at a time until every `ListItemRanking` under the friend holder has its
    /// `sp_img_BG` set. It then moves the scroll using the looping or the basic method. With no
    /// rows, it proceeds after one frame.
    /// </summary>
    private IEnumerator movingScroll()
    {
        bool start = false;
        while (!start)
        {
            start = true;

            var rankList = sp_obj_FriendRankingHolder.transform.GetAllComponentsInChildren<ListItemRanking>();
            foreach (var rank in rankList)
            {
                if (rank.sp_img_BG == null)
                    start = false;
            }

            yield return null;
        }

        if (GameDefine.DynamicScrollOn)
        {
            SetScrollSetting();
        }
        else
        {
            SetBasicScollMove();
        }
    }

    private void SetScrollSetting()
    {
        // Gives up when the friend holder is empty, the server has no own rank, or the own rank's
        // user id is not in the sorted list. The placeholder added by `FriendsRanking` therefore
        // never triggers a scroll.
        if (sp_obj_FriendRankingHolder.transform.childCount <= 0 || MonoSingleton<PlayerData>.instance.GetFriendMyRank() == null || FriendsRankingSortDataList.Find((PlayerData.UserFriend item) => item.UserId == MonoSingleton<PlayerData>.instance.GetFriendMyRank().UserId) == null)
        {
            return;
        }

        float Pos;
        int skipNum;
        float IndexHeight;
        float gridSpacingY;
        float item_Height;
        int ScrollIndex;

        Pos = sp_obj_FriendRankingHolder.GetComponent<GridLayoutGroup>().cellSize.y;
        skipNum = FriendsRankingSortDataList.FindIndex((PlayerData.UserFriend item) => item.UserId == MonoSingleton<PlayerData>.instance.GetFriendMyRank().UserId);
        IndexHeight = sp_obj_FriendRankingHolder.transform.GetChild(0).GetComponent<RectTransform>().rect.height;
        gridSpacingY = sp_obj_FriendRankingHolder.GetComponent<GridLayoutGroup>().spacing.y;

        item_Height = IndexHeight + gridSpacingY;
        ScrollIndex = (int)sp_obj_FriendRankingHolder.GetComponent<RectTransform>().localPosition.y / (int)item_Height;

        // Scrolls the looping view to the player's index in `FriendsRankingSortDataList`, with
        // 3000 passed as the move argument.
        DynamicFriendsRankingScroll.MoveScrollToSpecialIndex(skipNum, 3000);
    }

    /// <summary>
    /// Pooled-path scroll. It returns early without an own rank, and otherwise sets `nowHolder`'s
    /// vertical position from the player's list index and the grid cell height, keeping x
    /// unchanged.
    /// </summary>
    private void SetBasicScollMove()
    {
        float Pos;
        int skipNum;
        float IndexHeight;
        float item_Height;

        if (MonoSingleton<PlayerData>.instance.GetFriendMyRank() == null)
        {
            return;
        }

        Pos = nowHolder.GetComponent<GridLayoutGroup>().cellSize.y;
        skipNum = FriendsRankingSortDataList.FindIndex((PlayerData.UserFriend item) => item.UserId == MonoSingleton<PlayerData>.instance.GetFriendMyRank().UserId);
        IndexHeight = Pos;
        item_Height = IndexHeight + skipNum;

        Vector2 v2 = new Vector2(nowHolder.transform.localPosition.x, 0);
        v2.y = skipNum * item_Height;

        nowHolder.transform.localPosition = v2;
    }

    /// <summary>
    /// Takes the friend ranking list from `PlayerData`. When the server returned no own rank, it
    /// appends a row for the player built from the user id, nickname, current character and level,
    /// with the remaining fields set to 0.
    /// </summary>
    private void FriendsRanking()
    {
        FriendsRankingSortDataList = MonoSingleton<PlayerData>.instance.GetFriendRankList();
        if (MonoSingleton<PlayerData>.instance.GetFriendMyRank() == null)
        {
            CustomNetwork.FriendInfo MyFriendInfo = new CustomNetwork.FriendInfo();
            MyFriendInfo.ui = MonoSingleton<PlayerData>.instance.m_UserId;
            MyFriendInfo.n = MonoSingleton<PlayerData>.instance.m_NickName;
            MyFriendInfo.r = 0;
            MyFriendInfo.p = MonoSingleton<PlayerData>.instance.m_UserId.ToString();
            MyFriendInfo.i = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
            MyFriendInfo.bs = 0;
            MyFriendInfo.l = MonoSingleton<PlayerData>.instance.PlayerLevel;
            PlayerData.UserFriend MyFriendRank = new PlayerData.UserFriend(MyFriendInfo);
            FriendsRankingSortDataList.Add(MyFriendRank);
        }
    }

    /// <summary>
    /// Does nothing once the scroll is initialised. Otherwise it instantiates one ranking row under
    /// `holder`, initialises the scroll with the shared factory and filler, and fills that row as
    /// index 0.
    /// </summary>
    private void firstAddToDynamicScroll(GameObject holder, DynamicVerticalScroll scroll)
    {
        if (scroll.IsInit)
        {
            return;
        }
        GameObject Original = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemRanking", "ListItemRanking");
        GameObject ins = UnityEngine.Object.Instantiate(Original, new Vector3(0f, 0f, 0f), Quaternion.identity);
        Radical.SetParent(ins.transform, holder);
        ins.transform.localScale = new Vector3(1f, 1f, 1f);

        scroll.Init(InstantiateItemForDynamicScroll, setItemData);
        setItemData(ins, 0);
    }

    /// <summary>
    /// Row factory for the looping scrolls. Each row is prepared with `PreSetProperty` and parented
    /// under `nowHolder` at unit scale, so `nowHolder` must point at the right holder before `Init`
    /// or `RefreshScroll` runs.
    /// </summary>
    private RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform Tr = null;
        GameObject Original = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemRanking", "ListItemRanking");
        GameObject ins = UnityEngine.Object.Instantiate(Original, new Vector3(0f, 0f, 0f), Quaternion.identity);

        ListItemRanking itemRank = ins.GetComponent<ListItemRanking>();
        itemRank.PreSetProperty();

        Radical.SetParent(ins.transform, nowHolder);
        ins.transform.localScale = new Vector3(1f, 1f, 1f);
        Tr = ins.transform as RectTransform;
        return Tr;
    }

    /// <summary>
    /// Maps a scroll index to row content. Navigation rows come first, then data rows, offset by
    /// one when a previous row exists. For example, with both flags and `listItemCount` 22, index 0
    /// is the previous row, 21 is the next row and 5 shows entry 4. An index past the data leaves
    /// the row's earlier content.
    /// </summary>
    private void setItemData(GameObject _obj, int _index)
    {

        ListItemRanking _item = _obj.transform.GetComponent<ListItemRanking>();

        if (_index == 0 && prevPageItem)
        {
            _item.SetInfo(ListItemRanking.RankingType.PrevPage, _index, null);
        }
        else if (_index == listItemCount - 1 && nextPageItem)
        {
            _item.SetInfo(ListItemRanking.RankingType.NextPage, _index, null);
        }
        else
        {

            // `nowHolder` decides which source list feeds the row, so it must match the scroll
            // being filled.
            if (nowHolder == sp_obj_TotalRankingHolder)
            {
                if (prevPageItem)
                {
                    if (MonoSingleton<PlayerData>.instance.GetTotalRankList().Count > (_index - 1))
                    {
                        _item.SetInfo(ListItemRanking.RankingType.Total, _index - 1, MonoSingleton<PlayerData>.instance.GetTotalRankList()[_index - 1]);
                    }
                }
                else
                {
                    if (MonoSingleton<PlayerData>.instance.GetTotalRankList().Count > _index)
                    {
                        _item.SetInfo(ListItemRanking.RankingType.Total, _index, MonoSingleton<PlayerData>.instance.GetTotalRankList()[_index]);
                    }
                }
            }
            else if (prevPageItem)
            {
                if (FriendsRankingSortDataList.Count > (_index - 1))
                {
                    _item.SetInfo(ListItemRanking.RankingType.Friends, _index - 1, FriendsRankingSortDataList[_index - 1]);
                }
            }
            else
            {
                if (FriendsRankingSortDataList.Count > _index)
                {
                    _item.SetInfo(ListItemRanking.RankingType.Friends, _index, FriendsRankingSortDataList[_index]);
                }
            }
        }
    }



    #endregion


}
