/// <summary>
/// Runs a tabbed shop popup. Tab buttons, popup arguments and the static SetShopUIOn delegate go
/// through TabController, which hides every page, rebuilds that tab's pooled rows from table data
/// (or asks the server for stock on the medal tab), lights the tab and refreshes the top bar. init
/// must run before the static delegates are used, because it points them at this instance and
/// registers for the "ShopAlarm" event. Each frame, loop ticks free-draw cooldowns and, while the
/// medal tab shows online, counts down to the next medal stock request. The draw tab's badge
/// compares free gacha cooldowns with server time.
/// </summary>
public class StageShop : RennoTro.Stage, RennoTro.IListener {
    /// <summary>
    /// Static so code outside this instance can refresh the top bar. It is assigned only in init,
    /// so it stays null until init has run.
    /// </summary>
    public static StageShop.UserInfoRefresh m_UserInfoRefresh;
    /// <summary>
    /// Assigned in init to return sp_obj_GachaBlack.
    /// </summary>
    public static StageShop.GetBackGround m_GetBackGround;
    /// <summary>
    /// Assigned in init to TabController. The medal refresh flow in OnBtnClickEvent also calls it
    /// to jump to the diamond tab.
    /// </summary>
    public static StageShop.SetShopUIOn m_SetShopUIOn;
    private System.Collections.Generic.List<UnityEngine.GameObject> HeartImgList = new System.Collections.Generic.List<UnityEngine.GameObject>();
    /// <summary>
    /// Row pools, one per tab. ScrollRefresh and SettingMedalShop add rows only when a pool is
    /// shorter than its data, and never remove rows.
    /// </summary>
    private ListItemManager<ListItemShop> m_DrawList = new ListItemManager<ListItemShop>();
    private ListItemManager<ListItemShop> m_DiamondList = new ListItemManager<ListItemShop>();
    private ListItemManager<ListItemShop> m_GoldList = new ListItemManager<ListItemShop>();
    private ListItemManager<ListItemShop> m_HearList = new ListItemManager<ListItemShop>();
    private ListItemManager<ListItemShop> m_EXPList = new ListItemManager<ListItemShop>();
    private ListItemManager<ListItemMedalShop> m_MedalList = new ListItemManager<ListItemMedalShop>();
    private ListItemManager<ListItemShop> m_BuddyList = new ListItemManager<ListItemShop>();
    private ListItemManager<ListItemShop> m_BuddyItemList = new ListItemManager<ListItemShop>();
    /// <summary>
    /// Local clock reading taken the first time checkAlarm reaches a free draw that is still
    /// cooling down. MinValue means it has not been taken yet, and nothing in this class assigns it
    /// again afterwards.
    /// </summary>
    private System.DateTime _DrawNowTime = System.DateTime.MinValue;
    /// <summary>
    /// Local time at which the medal stock expires, built from the server's remaining seconds.
    /// Until the first successful medal request it keeps its default DateTime.MinValue, which
    /// MedalRemainTime treats as already expired.
    /// </summary>
    private System.DateTime _MedalremainTime;
    /// <summary>
    /// True while a medal stock request is pending, and MedalRemainTime neither counts down nor
    /// re-requests while it is set. Only a successful reply with a nonzero time clears it, so a
    /// failed request leaves it set.
    /// </summary>
    private bool servertime;
    public StageShop() {
    }
    /// <summary>
    /// Reacts only to "ShopAlarm". The data must unbox to int (a boxed int or TabState) or the cast
    /// throws, and the int maps to TabState by position, e.g. 0 is Draw. The method always returns
    /// false.
    /// </summary>
    bool RennoTro.IListener.HandleEvent(string eventName, object data) {
        if (eventName == "ShopAlarm") {
            checkAlarm((StageShop.TabState)(int)data);
        }
        return false;
    }
    public UnityEngine.UI.Text sp_txt_Title {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_SocialpointDigit {
        get;
        set;
    }
    public UnityEngine.UI.Image sp_img_GiftIcon {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_DrawTap {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_DiamondTap {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_GoldTap {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_HeartTap {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_MedalTap {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyTap {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyItemTap {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_DrawOn {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_DrawOnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_DrawOffTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_DiamondOn {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_DiamondOnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_DiamondOffTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_GoldOn {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_GoldOnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_GoldOffTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_HeartOn {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_HeartOnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_HeartOffTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_MedalOn {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_MedalOnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_MedalOffTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyOn {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_BuddyOnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_BuddyOffTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyItemOn {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_BuddyItemOnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_BuddyItemOffTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_DrawHolder {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_DiamondHolder {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_GoldHolder {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_HeartHolder {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_medalHolder {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyHolder {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyItemHolder {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_MedalShop {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyShop {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_BuddyItemShop {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_GachaBlack {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_MedalShopRemainItem {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_RemainmTimeDigit {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_DiaCost {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_RefreshBtnTitle {
        get;
        set;
    }
    public UnityEngine.UI.Text sp_txt_ChooseTitle {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_ChooseObj {
        get;
        set;
    }
    public UnityEngine.UI.Button sp_btn_CashBtn {
        get;
        set;
    }
    public UnityEngine.UI.Button sp_btn_CashPlusBtn {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_DrawAlarm {
        get;
        set;
    }
    public UnityEngine.GameObject sp_obj_Lock {
        get;
        set;
    }
    public override void init() {
        UnityEngine.UI.Button b = sp_btn_CashPlusBtn;
        // Both cash buttons are enabled only when payment is allowed and the build type is not the
        // one excluded here.
        bool a = GameDefine.isAbleToPay && GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand;
        ((UnityEngine.UI.Selectable)sp_btn_CashBtn).interactable = a;
        ((UnityEngine.UI.Selectable)b).interactable = a;
        // The lock overlay mirrors the plus button, so it shows exactly when payment is disabled
        // above.
        sp_obj_Lock.SetActive(!((UnityEngine.UI.Selectable)sp_btn_CashPlusBtn).interactable);
        StageLobby.instance.SetTitleFont(sp_txt_Title);
        LocalInit();
        // The static delegates now target this instance, and a later init on another instance
        // replaces them.
        m_UserInfoRefresh = new StageShop.UserInfoRefresh(SetUserTopInfo);
        m_GetBackGround = new StageShop.GetBackGround(ONBackGround);
        m_SetShopUIOn = new StageShop.SetShopUIOn(TabController);
        RennoTro.MonoSingleton<RennoTro.ListenerManager>.instance.AddListener((RennoTro.IListener)this);
        // The medal tab exists only in online mode, which loop also checks before ticking the
        // medal countdown. The buddy tabs need a client version above 3.
        sp_obj_MedalShop.SetActive(RennoTro.MonoSingleton<PlayerDataMgr>.instance.OnlineMode);
        sp_obj_BuddyShop.SetActive(GameDefine.Version_Client > 3);
        sp_obj_BuddyItemShop.SetActive(GameDefine.Version_Client > 3);
    }
    /// <summary>
    /// Opens the tab named by hash["Type"]. Enum.Parse also accepts numeric text, e.g. "2" opens
    /// Gold. Without a usable Type entry nothing here runs, not even the canvas sort order call.
    /// </summary>
    public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback) {
        if (hash.ContainsKey("Type") && ZenvoMex.Utils.IsEnumParseName(typeof(StageShop.TabState), hash["Type"].ToString())) {
            StageShop.TabState a = (StageShop.TabState)(int)System.Enum.Parse(typeof(StageShop.TabState), hash["Type"].ToString());
            // None keeps whichever tab was already showing.
            if (a != StageShop.TabState.None) { this.TabController(a); };
            SetUserTopInfo();
            // Refreshes the draw badge. The other states in that loop have no alarm work.
            CheckAlarm();
            // Writing "None" back means that reopening with the same hashtable refreshes the bar
            // without switching tabs again.
            hash["Type"] = (object)StageShop.TabState.None.ToString();
            RennoTro.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        }
    }
    public override void OnBtnClickEvent(UnityEngine.GameObject go) {
        base.OnBtnClickEvent(go);
        // Buttons blocked by the tutorial get the base click handling and nothing below.
        if (EnsureButtonIsBlockedByTutorial(go)) {
            return;
        }
        switch (go.name) {
            case "Button_Close":
                RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.CloseCurPopup(true, false);
                // The caller is told "No" after the popup closes.
                if (this.PopupCallback != null) { this.PopupCallback("No"); }
                return;
            case "Btn_DrawTab":
                TabController(StageShop.TabState.Draw);
                return;
            // The cash button and its plus button both open the diamond tab, just as the coin and
            // heart plus buttons open their own tabs.
            case "sp_btn_CashBtn":
                TabController(StageShop.TabState.Diamond);
                return;
            case "Btn_GoldTab":
                TabController(StageShop.TabState.Gold);
                return;
            case "Btn_HeartTab":
                TabController(StageShop.TabState.Heart);
                return;
            case "Btn_MedalTab":
                TabController(StageShop.TabState.Medal);
                return;
            case "Btn_BuddyTab":
                TabController(StageShop.TabState.Buddy);
                return;
            case "Btn_BuddyItemTab":
                TabController(StageShop.TabState.BuddyItem);
                return;
            case "sp_btn_CashPlusBtn":
                TabController(StageShop.TabState.Diamond);
                return;
            case "Button_CoinPlus":
                TabController(StageShop.TabState.Gold);
                return;
            case "Button_HeartPlus":
                TabController(StageShop.TabState.Heart);
                return;
            case "Button_Refresh":
                // A medal stock refresh takes two confirmations: first for the refresh itself,
                // then, if cash is short, an offer to go to the diamond tab.
                RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.OpenPopup("StageBasicPopup", RennoTro.UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50018)), str => {
                    if (str != "Yes") {
                        return;
                    }
                    // The local cash check only chooses which popup follows. With a configured
                    // cost of 50, for example, 50 cash sends the request and 49 shows the second
                    // popup.
                    if (RennoTro.MonoSingleton<PlayerData>.instance.Cash >= RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCashForRefreshingMedalShop")) {
                        RennoTro.MonoSingleton<PlayerDataMgr>.instance.MedalShopItemRefresh((p, success1) => {
                            // On failure the bar and the rows stay as they were.
                            if (!success1) {
                                return;
                            }
                            SetUserTopInfo();
                            // Rebuilds the medal rows from the refreshed player data.
                            // _MedalremainTime is not changed on this path.
                            SettingMedalShop();
                        });
                        return;
                    }
                    RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.OpenPopup("StageBasicPopup", RennoTro.UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, new object[] { RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopDiamond).Name })), str2 => {
                        if (str2 != "Yes") {
                            return;
                        }
                        // Goes through the static delegate, which init pointed at TabController.
                        m_SetShopUIOn(StageShop.TabState.Diamond);
                    }, false);
                }, false);
                break;
        }
    }
    public override void loop() {
        base.loop();
        // If any draw row is still cooling down, every draw row ticks its cooldown this frame, not
        // just the busy ones. When all rows are free, nothing runs.
        if ((UnityEngine.Object)this.m_DrawList.GetList().Find((System.Predicate<ListItemShop>)(item => !item.GetFreeByNow())) != (UnityEngine.Object)null) {
            for (int index = 0; index < this.m_DrawList.GetList().Count; ++index)
                this.m_DrawList.GetList()[index].CoolTime();
        }
        // The medal countdown runs only while the medal page is visible and online mode is on.
        if (!this.sp_obj_MedalTap.activeSelf || !RennoTro.MonoSingleton<PlayerDataMgr>.instance.OnlineMode) {
            return;
        }
        this.MedalRemainTime();
    }
    private UnityEngine.GameObject ONBackGround() {
        return this.sp_obj_GachaBlack;
    }
    /// <summary>
    /// Fills the top bar from whichever tab page is active, so it must run after TabController has
    /// switched pages. On the medal tab it shows the ranking reward with item 11's icon. Otherwise
    /// it shows the social point message with item 10's icon.
    /// </summary>
    private void SetUserTopInfo(bool IapSuccess = false) {
        // The counter's parent panel shows only on the medal or heart tab.
        this.sp_txt_SocialpointDigit.transform.parent.gameObject.SetActive(this.sp_obj_MedalTap.activeSelf || this.sp_obj_HeartTap.activeSelf);
        if (!this.sp_obj_MedalTap.activeSelf) {
            // Message 10607 is given the current social points and the configured maximum.
            this.sp_txt_SocialpointDigit.text = LocalizationMgr.GetMessage(10607, new object[] { RennoTro.MonoSingleton<PlayerData>.instance.m_SocialPoint, RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint") });
        }
        else {
            this.sp_txt_SocialpointDigit.text = RennoTro.MonoSingleton<PlayerData>.instance.rankingReward.ToString();
        }
        // The medal remaining-items panel and the choose panel are mutually exclusive.
        this.sp_obj_MedalShopRemainItem.SetActive(this.sp_obj_MedalTap.activeSelf);
        this.sp_obj_ChooseObj.SetActive(!this.sp_obj_MedalTap.activeSelf);
        this.sp_img_GiftIcon.sprite = !this.sp_obj_MedalTap.activeSelf ? RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(10).Icon) : RennoTro.MonoSingleton<RennoTro.DataMgr>.instance.GetSprite(RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(11).Icon);
        StageLobby.instance.SetHeartInfo(false);
        // With IapSuccess the diamond tab is reopened. TabController calls back here with the
        // default false, so the recursion stops after one level.
        if (!IapSuccess) {
            return;
        }
        this.TabController(StageShop.TabState.Diamond);
    }
    /// <summary>
    /// The order matters. All pages are hidden first, the target tab's data is rebuilt, then its
    /// page and highlight are turned on. Only after that do checkAlarm and SetUserTopInfo read the
    /// new active state.
    /// </summary>
    private void TabController(StageShop.TabState state) {
        this.sp_obj_DrawTap.SetActive(false);
        this.sp_obj_DiamondTap.SetActive(false);
        this.sp_obj_GoldTap.SetActive(false);
        this.sp_obj_HeartTap.SetActive(false);
        this.sp_obj_MedalTap.SetActive(false);
        this.sp_obj_BuddyTap.SetActive(false);
        this.sp_obj_BuddyItemTap.SetActive(false);
        // Reports the object name joined to the enum name, e.g. "StageShop_Gold" when the object
        // is named StageShop.
        GAHelper.StageIsChanged(this.gameObject.name + "_" + (object)state);
        if (state != StageShop.TabState.Medal) {
            this.ScrollRefresh(state);
        }
        else if (!this.sp_obj_MedalOn.activeSelf) {
            this.RefreshMedalShop();
        }
        // The day of the month (1 to 31) keys the daily notices below.
        int day = System.DateTime.Now.Day;
        switch (state) {
            case StageShop.TabState.Draw:
                this.TabButtonOn(this.sp_obj_DrawOn);
                this.sp_obj_DrawTap.SetActive(true);
                break;
            case StageShop.TabState.Diamond:
                this.TabButtonOn(this.sp_obj_DiamondOn);
                this.sp_obj_DiamondTap.SetActive(true);
                // If today's notice for this tab is still on, AddNotive is called with the same
                // day.
                if (UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_CashEvent, day)) {
                    UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_CashEvent, day);
                    break;
                }
                break;
            case StageShop.TabState.Gold:
                this.TabButtonOn(this.sp_obj_GoldOn);
                this.sp_obj_GoldTap.SetActive(true);
                if (UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, day)) {
                    UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, day);
                    break;
                }
                break;
            case StageShop.TabState.Heart:
                this.TabButtonOn(this.sp_obj_HeartOn);
                this.sp_obj_HeartTap.SetActive(true);
                if (UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_HeartEvent, day)) {
                    UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_HeartEvent, day);
                    break;
                }
                break;
            case StageShop.TabState.Medal:
                this.TabButtonOn(this.sp_obj_MedalOn);
                this.sp_obj_MedalTap.SetActive(true);
                if (UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_MedalEvent, day)) {
                    UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_MedalEvent, day);
                    break;
                }
                break;
            case StageShop.TabState.Buddy:
                this.TabButtonOn(this.sp_obj_BuddyOn);
                this.sp_obj_BuddyTap.SetActive(true);
                break;
            case StageShop.TabState.BuddyItem:
                this.TabButtonOn(this.sp_obj_BuddyItemOn);
                this.sp_obj_BuddyItemTap.SetActive(true);
                break;
        }
        // Of the states checkAlarm handles, only Draw does any work.
        this.checkAlarm(state);
        SetUserTopInfo();
    }
    /// <summary>
    /// Marks a request as pending and asks the server for medal stock. A reply with zero remaining
    /// seconds triggers another request at once, and this repeats until a nonzero time arrives.
    /// Then the deadline is set, the rows are rebuilt, the pending flag is cleared and the medal
    /// alarm is checked.
    /// </summary>
    private void RefreshMedalShop() {
        this.servertime = true;
        RennoTro.MonoSingleton<PlayerDataMgr>.instance.MedalStore((p2, success2) => {
            if (!success2) {
                return;
            }
            if (RennoTro.MonoSingleton<PlayerData>.instance.m_MedalShopTime == 0) {
                this.RefreshMedalShop();
            }
            else {
                // Turns remaining seconds into a local deadline, e.g. 7200 seconds received at
                // 10:00 gives 12:00.
                this._MedalremainTime = System.DateTime.Now.AddSeconds((double)RennoTro.MonoSingleton<PlayerData>.instance.m_MedalShopTime);
                this.SettingMedalShop();
                this.servertime = false;
                this.checkAlarm(StageShop.TabState.Medal);
            }
        });
    }
    /// <summary>
    /// Grows the medal row pool to match the player's list. Each row is reinitialised before it is
    /// filled with its entry and its zero-based index. Rows beyond the current list are left
    /// untouched.
    /// </summary>
    private void SettingMedalShop() {
        System.Collections.Generic.List<PlayerData.UserMedalShop> medalShopList = RennoTro.MonoSingleton<PlayerData>.instance.GetUserMedalShopList();
        for (int index = 0; index < medalShopList.Count; ++index) {
            if (this.m_MedalList.GetList().Count <= index) {
                this.m_MedalList.Add(this.sp_obj_medalHolder, "ListItemMedalShop");
            }
            this.m_MedalList.GetList()[index].init();
            this.m_MedalList.GetList()[index].SettingUI(medalShopList[index], index);
        }
    }
    /// <summary>
    /// Called every frame from loop. When the deadline has passed and no request is pending, it
    /// requests new stock. While a request is pending it does nothing. Otherwise it writes the
    /// remaining time in the largest unit that fits.
    /// </summary>
    private void MedalRemainTime() {
        System.TimeSpan timeSpan = this._MedalremainTime - System.DateTime.Now;
        if (!(this._MedalremainTime > System.DateTime.Now) || this.servertime) {
            if (!(this._MedalremainTime <= System.DateTime.Now) || this.servertime) {
                return;
            }
            this.RefreshMedalShop();
        }
        else {
            if (timeSpan.TotalSeconds <= 0.0) {
                this._MedalremainTime = System.DateTime.MinValue;
                this.RefreshMedalShop();
                return;
            }
            int hours = timeSpan.Hours;
            int minutes = timeSpan.Minutes;
            int days = timeSpan.Days;
            int seconds = timeSpan.Seconds;
            // For example, 1 day 3 hours shows days and hours, 2 hours 5 minutes shows hours and
            // minutes, 4 minutes 30 seconds shows minutes and seconds, and 45 seconds shows
            // seconds only.
            if (timeSpan.TotalDays >= 1.0) {
                this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10608, new object[] { days, hours });
            }
            else if (timeSpan.Hours >= 1) {
                this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10609, new object[] { hours, minutes });
            }
            else if (timeSpan.TotalMinutes >= 1.0) {
                this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10611, new object[] { minutes, seconds });
            }
            else {
                this.sp_txt_RemainmTimeDigit.text = LocalizationMgr.GetMessage(10610, new object[] { seconds });
            }
        }
    }
    /// <summary>
    /// Picks the table data, row pool and holder for the tab, then reuses the pool. Rows past the
    /// new count are cleared rather than destroyed, missing rows are created under the holder, and
    /// each row gets its entry with a one-based position.
    /// </summary>
    private void ScrollRefresh(StageShop.TabState state) {
        int itemCount = 0;
        System.Collections.Generic.List<ShopInfo> shopInfoList = new System.Collections.Generic.List<ShopInfo>();
        System.Collections.Generic.List<GachaInfo> drawGachaList = new System.Collections.Generic.List<GachaInfo>();
        System.Collections.Generic.List<InAppPurchaseInfo> infoList = new System.Collections.Generic.List<InAppPurchaseInfo>();
        System.Collections.Generic.List<GachaInfo> buddyGachaList = new System.Collections.Generic.List<GachaInfo>();
        ListItemManager<ListItemShop> listItemManager = (ListItemManager<ListItemShop>)null;
        UnityEngine.GameObject parent = (UnityEngine.GameObject)null;
        UnityEngine.GameObject gameObject = (UnityEngine.GameObject)null;
        switch (state) {
            case StageShop.TabState.Draw:
                drawGachaList = RennoTro.MonoSingleton<GachaTableMgr>.instance.GetGachaList(true);
                itemCount = drawGachaList.Count;
                listItemManager = this.m_DrawList;
                parent = this.sp_obj_DrawHolder;
                gameObject = this.sp_obj_DrawAlarm;
                break;
            case StageShop.TabState.Diamond:
                infoList = RennoTro.MonoSingleton<InAppPurchaseTableMgr>.instance.GetShopInAppPurchaseList();
                itemCount = infoList.Count;
                listItemManager = this.m_DiamondList;
                parent = this.sp_obj_DiamondHolder;
                break;
            case StageShop.TabState.Gold:
                shopInfoList = RennoTro.MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.Coin);
                listItemManager = this.m_GoldList;
                itemCount = shopInfoList.Count;
                parent = this.sp_obj_GoldHolder;
                break;
            case StageShop.TabState.Heart:
                shopInfoList = RennoTro.MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.Stamina);
                listItemManager = this.m_HearList;
                itemCount = shopInfoList.Count;
                parent = this.sp_obj_HeartHolder;
                break;
            case StageShop.TabState.Buddy:
                shopInfoList = RennoTro.MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.Buddy);
                listItemManager = this.m_BuddyList;
                itemCount = shopInfoList.Count;
                parent = this.sp_obj_BuddyHolder;
                break;
            case StageShop.TabState.BuddyItem:
                shopInfoList = RennoTro.MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.BuddyItem);
                buddyGachaList = RennoTro.MonoSingleton<GachaTableMgr>.instance.GetGachaListByBuddy();
                listItemManager = this.m_BuddyItemList;
                // Buddy item rows list the shop entries first, then the buddy gacha entries. With
                // 3 shop and 2 gacha entries, for example, there are 5 rows, and zero-based rows 3
                // and 4 take gacha entries 0 and 1.
                itemCount = shopInfoList.Count + buddyGachaList.Count;
                parent = this.sp_obj_BuddyItemHolder;
                break;
        }
        // The loading indicator wraps the rebuild, which runs synchronously.
        this.SetUILoadingIndicator(true);
        // Cleared rows stay in the pool, so a later, longer list can reuse them.
        if (listItemManager.GetList().Count > itemCount) {
            for (int index = itemCount; index < listItemManager.GetList().Count; ++index)
                listItemManager.GetList()[index].Clear();
        }
        for (int index = 0; index < itemCount; ++index) {
            if (listItemManager.GetList().Count <= index) {
                listItemManager.Add(parent, "ListItemShop");
            }
            // Diamond rows carry the purchase info and its type. Draw rows carry a gacha entry.
            // The other tabs pass the Cash type and null purchase info.
            if (state == StageShop.TabState.Diamond) {
                if (infoList.Count > index) {
                    listItemManager.GetList()[index].Set(state, (ShopInfo)null, index + 1, (GachaInfo)null, infoList[index].Type, infoList[index]);
                }
            } else if (state == StageShop.TabState.Draw) {
                if (drawGachaList.Count > index) {
                    listItemManager.GetList()[index].Set(state, (ShopInfo)null, index + 1, drawGachaList[index], InAppPurchaseTableMgr.InAppPurchase_Type.Cash, (InAppPurchaseInfo)null);
                }
            }
            else if (shopInfoList.Count > index) {
                listItemManager.GetList()[index].Set(state, shopInfoList[index], index + 1, (GachaInfo)null, InAppPurchaseTableMgr.InAppPurchase_Type.Cash, (InAppPurchaseInfo)null);
            }
            else if (buddyGachaList.Count > index - shopInfoList.Count) {
                listItemManager.GetList()[index].Set(state, (ShopInfo)null, index + 1, buddyGachaList[index - shopInfoList.Count], InAppPurchaseTableMgr.InAppPurchase_Type.Cash, (InAppPurchaseInfo)null);
            }
        }
        this.SetUILoadingIndicator(false);
    }
    private void SetUILoadingIndicator(bool _activate) {
        RennoTro.MonoSingleton<RennoTro.StageMgr>.instance.SetLoadingIndicator(_activate, RennoTro.StageMgr.LoadingIndicatorLayer.UI);
    }
    /// <summary>
    /// Turns off every tab highlight and then turns on the given one, so only that tab stays lit.
    /// </summary>
    private void TabButtonOn(UnityEngine.GameObject btn) {
        this.sp_obj_DrawOn.SetActive(false);
        this.sp_obj_DiamondOn.SetActive(false);
        this.sp_obj_GoldOn.SetActive(false);
        this.sp_obj_HeartOn.SetActive(false);
        this.sp_obj_MedalOn.SetActive(false);
        this.sp_obj_BuddyOn.SetActive(false);
        this.sp_obj_BuddyItemOn.SetActive(false);
        btn.SetActive(true);
    }
    /// <summary>
    /// Each tab's on and off labels get the same localized text. The cost label shows the
    /// configured cash cost that the refresh check in OnBtnClickEvent compares against.
    /// </summary>
    private void LocalInit() {
        this.sp_txt_Title.text = LocalizationMgr.GetMessage(10600);
        this.sp_txt_DrawOnTitle.text = LocalizationMgr.GetMessage(10601);
        this.sp_txt_DrawOffTitle.text = LocalizationMgr.GetMessage(10601);
        this.sp_txt_DiamondOnTitle.text = LocalizationMgr.GetMessage(10602);
        this.sp_txt_DiamondOffTitle.text = LocalizationMgr.GetMessage(10602);
        this.sp_txt_GoldOnTitle.text = LocalizationMgr.GetMessage(10603);
        this.sp_txt_GoldOffTitle.text = LocalizationMgr.GetMessage(10603);
        this.sp_txt_HeartOnTitle.text = LocalizationMgr.GetMessage(10604);
        this.sp_txt_HeartOffTitle.text = LocalizationMgr.GetMessage(10604);
        this.sp_txt_DiaCost.text = RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("NeedCashForRefreshingMedalShop").ToString();
        this.sp_txt_RefreshBtnTitle.text = LocalizationMgr.GetMessage(10612);
        this.sp_txt_ChooseTitle.text = LocalizationMgr.GetMessage(10615);
        this.sp_txt_MedalOffTitle.text = LocalizationMgr.GetMessage(10618);
        this.sp_txt_MedalOnTitle.text = LocalizationMgr.GetMessage(10618);
        this.sp_txt_BuddyOnTitle.text = LocalizationMgr.GetMessage(10616);
        this.sp_txt_BuddyOffTitle.text = LocalizationMgr.GetMessage(10616);
        this.sp_txt_BuddyItemOnTitle.text = LocalizationMgr.GetMessage(10617);
        this.sp_txt_BuddyItemOffTitle.text = LocalizationMgr.GetMessage(10617);
    }
    /// <summary>
    /// Runs checkAlarm for every state ordered before Medal, i.e. Draw, Diamond, Gold, Heart and
    /// EXPPotion.
    /// </summary>
    private void CheckAlarm() {
        for (StageShop.TabState type = StageShop.TabState.Draw; type < StageShop.TabState.Medal; ++type) {
            this.checkAlarm(type);
        }
    }
    /// <summary>
    /// Turns on the draw badge if some gacha with a free cooldown is ready. A gacha is ready when
    /// its recorded time is MinValue or when server time has reached that time plus the cooldown.
    /// </summary>
    private void checkAlarm(StageShop.TabState type) {
        switch (type) {
            case StageShop.TabState.Draw: {
                System.Collections.Generic.List<GachaInfo> gachaList = RennoTro.MonoSingleton<GachaTableMgr>.instance.GetGachaList(true);
                for (int index = 0; index < gachaList.Count; ++index) {
                    if (gachaList[index].FreeCoolTime > 0) {
                        System.DateTime freeGachaCoolTime = RennoTro.MonoSingleton<PlayerData>.instance.GetFreeGachaCoolTime(gachaList[index].GachaId);
                        System.DateTime dateTime = freeGachaCoolTime.AddSeconds((double)gachaList[index].FreeCoolTime);
                        // For example, a recorded time of 12:00:00 with a cooldown of 3600 seconds
                        // becomes ready once server time reaches 13:00:00.
                        if (freeGachaCoolTime == System.DateTime.MinValue || RennoTro.MonoSingleton<PlayerData>.instance.m_ServerDateTime >= dateTime) {
                            this.sp_obj_DrawAlarm.SetActive(true);
                            break;
                        }
                        // Otherwise the badge turns on once local time elapsed since _DrawNowTime
                        // covers the cooldown left on the server clock. With 30 minutes left, for
                        // example, it needs 30 local minutes since that first reading.
                        System.TimeSpan cooldownLeft = dateTime - RennoTro.MonoSingleton<PlayerData>.instance.m_ServerDateTime;
                        if (this._DrawNowTime == System.DateTime.MinValue) {
                            this._DrawNowTime = System.DateTime.Now;
                        }
                        System.TimeSpan localElapsed = System.DateTime.Now - this._DrawNowTime;
                        this.sp_obj_DrawAlarm.SetActive(localElapsed >= cooldownLeft);
                        if (this.sp_obj_DrawAlarm.activeSelf) {
                            break;
                        }
                    }
                    // Gachas without a free cooldown, and ones still cooling, switch the badge
                    // off. A later ready gacha turns it back on and ends the loop. An empty list
                    // leaves the badge as it was.
                    this.sp_obj_DrawAlarm.SetActive(false);
                }
                break;
            }
            case StageShop.TabState.Diamond:
                break;
            case StageShop.TabState.Gold:
                break;
            case StageShop.TabState.Heart:
                break;
            case StageShop.TabState.Medal:
                break;
        }
    }
    /// <summary>
    /// Draw never reports an alarm. The other shop tabs report whether today's daily notice of
    /// their kind is on.
    /// </summary>
    private bool IsAlarm(StageShop.TabState state) {
        switch (state) {
            case StageShop.TabState.Draw:
                return false;
            case StageShop.TabState.Diamond:
                return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_CashEvent, System.DateTime.Now.Day);
            case StageShop.TabState.Gold:
                return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, System.DateTime.Now.Day);
            case StageShop.TabState.Heart:
                return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_HeartEvent, System.DateTime.Now.Day);
            case StageShop.TabState.Medal:
                return UINotificationMgr.instance.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_MedalEvent, System.DateTime.Now.Day);
            default:
                return false;
        }
    }

    public delegate UnityEngine.GameObject GetBackGround();

    public delegate void SetShopUIOn(StageShop.TabState state);

    /// <summary>
    /// The order is relied on: CheckAlarm iterates by value up to Medal, and HandleEvent maps ints
    /// by position. OnPopupOpened writes the None name back into its arguments.
    /// </summary>
    public enum TabState {
        Draw,
        Diamond,
        Gold,
        Heart,
        EXPPotion,
        Medal,
        Buddy,
        BuddyItem,
        None,
    }

    /// <summary>
    /// With the default false, the bar is refreshed without reopening the diamond tab.
    /// </summary>
    public delegate void UserInfoRefresh(bool IapSuccess = false);
}
