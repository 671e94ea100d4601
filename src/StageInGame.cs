/*
 * Drives the in-game HUD stage for a run. `init` runs once: it binds the static handler delegates,
 * builds pooled HUD and mystery-box items, and caches bar sizes and effect positions.
 * `OnStageActivated` rebuilds per-run state (friend targets, bench characters, best mark, buddy)
 * only while `InGameLoad` is false, and rebuilds the minimap markers on every activation. `loop`
 * then refreshes gauges, texts, minimap position, bench characters and the buddy gauge each frame
 * from the shared in-game and battle managers. Events reach `HandleEvent` through
 * `ListenerManager`, and other code reaches this instance through the static delegates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using DG.Tweening;
using TextFx;
using ZenvoMex;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Tangent.Game;

/// <summary>
/// Registers itself with `ListenerManager` in `init`, so the `IListener.HandleEvent` implementation
/// below receives events from then on.
/// </summary>
public class StageInGame : Stage, IListener
{
    #region InGame Init


    private const int MaxDistaceY = 190;

    /// <summary>
    /// Local Y origin for every minimap marker, so markers sit at `FirstPositionY` plus an offset;
    /// for example, an offset of 190 lands at y 0.
    /// </summary>
    private const int FirstPositionY = -190;

    /// <summary>
    /// 2π, which converts the skill ring's 0–1 fill into radians in
    /// `CalcPosition_sp_img_skillindi`.
    /// </summary>
    private const float piMulti2 = 6.283185f;
    /// <summary>
    /// Found by child path in `init` and handed to `ATEffectAnimator`, which shows effect text
    /// through it.
    /// </summary>
    private TextFxUGUI TextFx_Text;
    private TextFxUGUI TextFx_DayAndNightText;

    private GameObject CharIcon;
    /// <summary>
    /// Cached casts of the global managers made in `init`; `loop`, `setHpbar` and the bullpen
    /// methods dereference them, so `init` must run before any of them.
    /// </summary>
    private TomInGameManager m_ingameManager;
    private ATBattleManager m_battleManager;

    /// <summary>
    /// One-time setup. It must precede `OnStageActivated` and `loop`, which read the widths,
    /// positions, managers and pooled items cached here.
    /// </summary>
    public override void init()
    {
        // Fills the parallel ability-slot lists before the handlers below are assigned, because
        // `SetAbilityIcon` indexes those lists.
        InitAbilityIcon();
        // Static handlers are pointed at this instance, so outside callers always reach whichever
        // `StageInGame` ran `init` most recently.
        SetSkillIcon_Handler = SetAbilityIcon;
        HideSkillIcon_Handler = SetHideCoolTimeIcon;
        SetSkillIconAmount_Handler = SetSkillIconAmount;

        // Replaces the 0.3 default with item 300001's first enhance `Value2` scaled by 1/10000;
        // for example, 3000 becomes 0.3. The product assumes the item has at least one ability and
        // enhance value.
        boosterhp = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(300001)[0].ListItemAbilityEnhanceValue[0].Value2 / 10000f;
        BombGameAnim = sp_obj_BombGage.GetComponent<Animator>();
        sp_txt_targetrank_Title.text = LocalizationMgr.GetMessage(11111);
        m_SetActive_QuestUI_Handler = OnQuestUI;

        // The double-tap effect stays disabled and hidden until `EffectOnOff(true)` turns it on.
        EffectAnim = sp_obj_DoubleTabEffect.GetComponent<Animator>();
        EffectAnim.enabled = false;
        EffectAnim.gameObject.SetActive(false);

        // Stays off until `SetHpAnim` enables it on low HP.
        HpAnim = sp_img_hp_bar.GetComponent<Animator>();
        HpAnim.enabled = false;

        sp_obj_DoubleTabEffect.gameObject.SetActive(false);
        SkillObj = sp_btn_skill.transform.parent.gameObject;

        // Subscribes to the events dispatched in `HandleEvent`.
        MonoSingleton<ListenerManager>.instance.AddListener(this);
        SetCount_MysteryBox_Handler = getMysteryBox;

        CharIcon = sp_img_CharIcon.gameObject;
        // Puts the character marker at the bottom of the distance bar (offset 0).
        setCharIconDistance(0f);

        m_ingameManager = (TomInGameManager)InGameManager.Instance;
        m_battleManager = (ATBattleManager)BattleManager.Instance;

        // Original HP bar width, indicator X and bomb bar and effect positions. `setHpbar` offsets
        // from these every frame, so they must be read before anything moves.
        hpimage_width = sp_img_hp_bar.rectTransform.rect.width;
        hpeffect_Posx = sp_img_hpindi.transform.localPosition.x;
        BombImageWidth = sp_img_bombhpbar.rectTransform.rect.width;
        firstbombeffectxpos = sp_obj_BombEffect.transform.localPosition.x;
        firstbombeffectypos = sp_obj_BombEffect.transform.localPosition.y;

        MaxNumTimer = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ShootingModeSeconds");

        // Offline play never shows the ranking widgets.
        if (!MonoSingleton<PlayerDataMgr>.instance.OnlineMode)
        {
            sp_obj_nobest.SetActive(false);
            sp_obj_youbest.SetActive(false);
        }

        redcolor = Utils.ConvertToByteList(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TextRedColor"));
        whilteolor = Utils.ConvertToByteList(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TextWhilteColor"));

        // Creates a pool of five HUD text items and three mystery-box animations. `ShowHUD` and
        // `getMysteryBox` reuse the first idle one and drop the request when all are busy.
        for (int i = 0; i < 5; ++i)
        {
            listInGameHUD.Add(CreateItem(sp_obj_HUDHolder, "ListItemInGameHUD", "ListItemInGameHUD").GetComponent<ListItemInGameHUD>());

            if (i < 3)
            {
                listInGameMysteryBoxAni.Add(CreateItem(sp_obj_MysteryBoxAniHolder, "ListItemInGameMysteryBoxAni", "ListItemInGameMysteryBoxAni").GetComponent<ListItemInGameMysteryBoxAni>());
            }
        }

        // A separate HUD item reserved for coin-increase messages, so they never take a pooled
        // slot.
        singleInGameHUD = CreateItem(sp_obj_HUDHolder, "ListItemInGameHUD", "ListItemInGameHUD").GetComponent<ListItemInGameHUD>();

        // Overlays start hidden; `ATEffectAnimator` receives them below and shows them when
        // effects fire.
        sp_img_Blood.gameObject.SetActive(false);
        sp_img_frost.gameObject.SetActive(false);
        sp_img_fire.gameObject.SetActive(false);

        // The child paths must exist in the prefab, or `GetComponent` is called on a null
        // transform.
        TextFx_Text = transform.FindChild("TextAnimation/TextFx_Text").GetComponent<TextFxUGUI>();
        TextFx_DayAndNightText = transform.FindChild("TextAnimation/TextFx_DayAndNightText").GetComponent<TextFxUGUI>();

        ATEffectAnimator.Instance.SetBloodImg(sp_img_Blood);
        ATEffectAnimator.Instance.SetFrostImg(sp_img_frost);
        ATEffectAnimator.Instance.SetFireImg(sp_img_fire);
        ATEffectAnimator.Instance.SetEffectText(TextFx_Text);
        // `ShowHUD` becomes the callback through which `ATEffectAnimator` posts floating HUD text.
        ATEffectAnimator.Instance.SetInGameHudText(ShowHUD);
        ATEffectAnimator.Instance.SetDayAndNightEffectText(TextFx_DayAndNightText);

        // The dev view is created only for user codes at or above `TESTER`; otherwise `devView`
        // stays null, and `SetDevView` and `OnStageActivated` check for that.
        if (MonoSingleton<PlayerData>.instance.UserCode >= (int)NetRepo.USER_TYPE.TESTER)
        {
            GameObject prefab = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemInGameDevView", "ListItemInGameDevView", false);
            GameObject viewObj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
            Radical.SetParent(viewObj, gameObject);
            viewObj.transform.localPosition = Vector3.zero;
            viewObj.transform.localScale = Vector3.one;
            devView = viewObj.GetComponent<ListItemInGameDevView>();
        }
    }

    protected override void setVariable()
    {

    }

    #endregion

    #region Sprite Binder

    public Image sp_img_hp_bar { get; set; }
    public Image sp_img_skill_ring { get; set; }
    public Button sp_btn_skill { get; set; }
    public Image sp_img_Gage_BG { get; set; }

    public GameObject sp_obj_BombGage { get; set; }
    public GameObject sp_obj_BombEffect { get; set; }
    public GameObject sp_obj_NomalGage { get; set; }

    public Text sp_txt_score { get; set; }
    public Text sp_txt_coin { get; set; }
    public Text sp_txt_boxcount { get; set; }
    public Image sp_img_hp_boosterbar { get; set; }
    public Image sp_img_hpindi { get; set; }
    public Image sp_img_bombhpbar { get; set; }
    public Image sp_img_skillindi { get; set; }

    public GameObject sp_obj_TimerObj { get; set; }
    public Image sp_img_hp_bar_effect { get; set; }
    public Image sp_img_hp_bar_effect1 { get; set; }
    public GameObject sp_obj_nobest { get; set; }
    public GameObject sp_obj_youbest { get; set; }
    public Text sp_txt_nickname { get; set; }
    public Image sp_img_photo { get; set; }
    public Text sp_txt_targetrank { get; set; }
    public Text sp_txt_targetrank_Title { get; set; }
    public Text sp_txt_remainscore { get; set; }
    public Image sp_img_CharIcon { get; set; }
    public Image sp_img_GameModeIcon { get; set; }
    public Image sp_img_Portal { get; set; }
    public Image sp_img_ChangeMap { get; set; }
    public GameObject sp_obj__Distance { get; set; }
    public GameObject sp_obj_DoubleTabEffect { get; set; }
    public GameObject sp_obj_RingObject { get; set; }
    public GameObject sp_obj_Tutorial { get; set; }
    public Text sp_txt_tutorialTextBox { get; set; }
    public GameObject sp_obj_tutorial_Image_GradationBG { get; set; }
    public GameObject sp_obj_tutorial_Image_BlackBg { get; set; }
    public GameObject sp_obj_tutorial_Image_TimeBg { get; set; }
    public GameObject sp_obj_tutorial_Image_Balloon { get; set; }
    public GameObject sp_obj_tutorial_Image_Jake01 { get; set; }
    public GameObject sp_obj_tutorial_Image_Jake02 { get; set; }
    public GameObject sp_obj_tutorial_Image_Jake03 { get; set; }
    public GameObject sp_obj_tutorial_Image_Huk { get; set; }
    public GameObject sp_obj_tutorial_ani_Image_Jake03Ani { get; set; }
    public GameObject sp_obj_tutorial_ani_SwipeLeft { get; set; }
    public GameObject sp_obj_tutorial_ani_SwipeUp { get; set; }
    public GameObject sp_obj_tutorial_ani_SwipeDown { get; set; }
    public GameObject sp_obj_tutorial_ani_DragHand { get; set; }
    public GameObject sp_obj_tutorial_ani_DragMove { get; set; }



    #region Quest UI
    public GameObject sp_obj_QuestOn { get; set; }
    public Image sp_img_CompleteBg { get; set; }
    public Text sp_txt_QuestDes { get; set; }


    #endregion

    /// <summary>
    /// Quest ids already announced, so each quest's banner shows at most once per stage lifetime.
    /// </summary>
    private List<QuestInfo> m_SuccessQuestlist = new List<QuestInfo>();
    /// <summary>
    /// Quests that completed while a banner was on screen; `OnComplereteUI` replays them one at a
    /// time.
    /// </summary>
    private List<QuestInfo> m_PlayingUIlist = new List<QuestInfo>();

    public GameObject sp_obj_BestMark { get; set; }


    #region AbilityIcons
    public GameObject sp_obj_Switcher { get; set; }
    public GameObject sp_obj_AbilityIcon01 { get; set; }
    public GameObject sp_obj_AbilityIcon02 { get; set; }
    public GameObject sp_obj_AbilityIcon03 { get; set; }

    public GameObject sp_obj_AbilityIcon04 { get; set; }
    public GameObject sp_obj_AbilityIcon05 { get; set; }
    public GameObject sp_obj_AbilityIcon06 { get; set; }


    #endregion


    public GameObject sp_obj_StartPos { get; set; }
    public GameObject sp_obj_EndPos { get; set; }

    public Image sp_img_Blood { get; set; }
    public Image sp_img_frost { get; set; }
    public Image sp_img_fire { get; set; }

    public GameObject sp_obj_HUDHolder { get; set; }
    public Image sp_img_MysteryBox { get; set; }
    public GameObject sp_obj_MysteryBoxAniHolder { get; set; }
    public Text sp_txt_HeartTime { get; set; }


    #endregion

    /// <summary>
    /// Friends still ahead of the player, with the current target at the last index.
    /// `settimgtarget_friend` removes the last entry once it is beaten, and `OnDisable` clears the
    /// list.
    /// </summary>
    private List<PlayerData.UserFriend> friendsList = new List<PlayerData.UserFriend>();

    /// <summary>
    /// Last normalized HP used to move the HP indicator, so it moves only when HP changes.
    /// </summary>
    private float beforehp = 1f;
    private float boosterhp = 0.3f;
    private float delay = 0.3f;
    /// <summary>
    /// Seconds left until the next low-HP blood flash; reset to 1 by `showBloodFlicker`.
    /// </summary>
    private float bloodflickerdelay = 1f;

    /// <summary>
    /// Fill level the main HP bar is capped at while the booster item is in use. It is computed in
    /// `OnStageActivated` and `SetupBullpen`, and `setHpbar` reads it.
    /// </summary>
    private float BoosterHp;
    /// <summary>
    /// Mirrors whether the tag barren debuff is executing; while true, `loop` forces the tag
    /// cooldown to 10. It changes only while `CheckBarrenDebuff` reports the debuff, and resets in
    /// `OnStageActivated`.
    /// </summary>
    private bool isBarrenTagDebuff;

    private Animator EffectAnim;
    private GameObject SkillObj;
    private Animator HpAnim;

    /// <summary>
    /// Six parallel lists indexed by ability slot 0–5, filled in `InitAbilityIcon` in the same
    /// order for every list.
    /// </summary>
    private List<GameObject> m_AbilityObj = new List<GameObject>();
    private List<Image> m_AbilitySkillIcon = new List<Image>();
    private List<Image> m_AbilityTreasureIcon_Frame = new List<Image>();
    private List<Image> m_AbilitySkillIcon_Shadow = new List<Image>();
    private List<Image> m_AbilityTreasureIcon = new List<Image>();
    private List<Image> m_AbilityTreasureIcon_Shadow = new List<Image>();
    /// <summary>
    /// Maps a slot to the shadow image whose fill shows that slot's cooldown; it is filled by
    /// `SetAbilityIcon` and read by `SetSkillIconAmount`.
    /// </summary>
    private Dictionary<int, Image> m_CoolTimeImage = new Dictionary<int, Image>();
    /// <summary>
    /// Maps a slot to the slot root object that `SetSkillIconAmount` scales.
    /// </summary>
    private Dictionary<int, GameObject> m_CoolTimeImage_Parent = new Dictionary<int, GameObject>();

    /// <summary>
    /// Cloned minimap markers, destroyed and recreated on every activation.
    /// </summary>
    private List<GameObject> MinimapObjList = new List<GameObject>();
    private TomInGameObject.TYPE portalType = TomInGameObject.TYPE.None;
    private ATBattleManager.MODE GameMode = ATBattleManager.MODE.MAX;
    private string spriteGoalName = "icon_ingame_Goal";
    private string spriteGoalClearName = "icon_ingame_Clear";

    #region Timer

    float hpimage_width;
    float hpeffect_Posx;

    private float MaxNumTimer;
    private float NowNumTimer;

    private byte[] redcolor;
    private byte[] whilteolor;

    /// <summary>
    /// Set by the `characterDead` event and cleared on relay selection or lobby return; it gates
    /// the skill button.
    /// </summary>
    private bool bCharacterDead;

    #endregion
    #region Delegate
    /// <summary>
    /// Delegate shapes for the static handlers below, which `init` points at this instance's
    /// methods.
    /// </summary>
    public delegate void GetSkillIcon(int Index, float amount);
    public delegate void HideSkillIcon(int MaxCount);
    public delegate void SetCount_MysteryBox(int itemid);
    public delegate void SetQueatSuccessOn(QuestInfo info);
    public delegate void SetSkillIcon(int ItemAbilityId, int Index);

    public static SetQueatSuccessOn m_SetActive_QuestUI_Handler;
    public static SetSkillIcon SetSkillIcon_Handler;
    public static HideSkillIcon HideSkillIcon_Handler;
    public static GetSkillIcon SetSkillIconAmount_Handler;
    #endregion

    //Assignable Event
    public static SetCount_MysteryBox SetCount_MysteryBox_Handler = null;

    /// <summary>
    /// Dispatches by event name and returns true for every name, including unknown ones.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName == "characterDead")
        {
            bCharacterDead = true;
            // Forwards a die-voice event named `CharacterVoice_` plus the `Die` enum name.
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("CharacterVoice_" + CharacterVoiceMgr.CharacterVoiceType.Die.ToString());
        }
        else if (eventName == "SelectRelayCharacter")
            bCharacterDead = false;
        else if (eventName == "OpenUI_StageLobby_AfterInGameEnd")
            bCharacterDead = false;
        else if (eventName == "InGameContinue_SelectContinue")
        {
            // Outside revival, re-shows the arrow icon and rebuilds the bench around the character
            // id carried in `data`, which must be a boxed int.
            if (!((ATBattleManager)BattleManager.Instance).IsRevival())
            {
                SetArraowIcon(MonoSingleton<PlayerData>.instance.m_RelayCharacterId);
                SetupBullpen((int)data);
                InitBuddy();
            }
        }
        else if (eventName == "characterTag")
        {
            // `data` must be the newly tagged-in `TomRunnerController`; its id drives the arrow
            // icon.
            TomRunnerController mainChar = data as TomRunnerController;
            SetArraowIcon(mainChar.GetID());
            InitBuddy();
        }
        else if (eventName == "InGameDevView")
        {
            TomRunnerController mainChar = data as TomRunnerController;
            SetDevView(mainChar);
        }
        else if (eventName == "TagHeal")
        {
            // `data` must be a boxed float heal amount.
            TagHeal((float)data);
        }
        return true;
    }

    /// <summary>
    /// Runs on every activation. The block guarded by `InGameLoad` resets run data only once per
    /// run, because `InGameLoad` is set true at the end; minimap markers are rebuilt each time.
    /// </summary>
    public override void OnStageActivated()
    {
        sp_obj_nobest.SetActive(false);
        sp_obj_youbest.SetActive(false);

        // Shows or hides the tester view according to the player's saved view state.
        if (devView != null && devView.gameObject != null)
        {
            devView.gameObject.SetActive(MonoSingleton<PlayerData>.instance.DevUserViewState);
        }

        ////////////////////// Init In Game data /////////////////////////////////
        if (!MonoSingleton<OngoingGameDataMgr>.instance.InGameLoad)
        {
            // Hides every ability slot; `SetAbilityIcon` reactivates slots as abilities are
            // assigned.
            for (int i = 0; i < m_AbilityObj.Count; ++i)
            {
                m_AbilityObj[i].SetActive(false);
            }

            #region Set Friends List
            // Friend targets are built only for this build type and login type, and only on
            // non-gold maps; `loop` applies the same test before using them.
            if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao
                && PlayerPrefs.GetInt("KakaoLoginType") == 0
                && !MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(MonoSingleton<PlayerData>.instance.CurEpisodeID))
            {
                // With no own rank, every friend is a target; otherwise only friends whose `Rank`
                // number is lower than the player's. For example, with own rank 5, ranks 1–4 are
                // kept.
                List<PlayerData.UserFriend> tempFriendsList =
                    (MonoSingleton<PlayerData>.instance.GetFriendMyRank() == null) ?
                    MonoSingleton<PlayerData>.instance.GetFriendRankList() :
                    MonoSingleton<PlayerData>.instance.GetFriendRankList().FindAll(item => MonoSingleton<PlayerData>.instance.GetFriendMyRank().Rank > item.Rank);

                for (int i = 0; i < tempFriendsList.Count; ++i)
                {
                    friendsList.Add(tempFriendsList[i]);
                }

                if (friendsList.Count > 0)
                {
                    // The last entry is the first target, so its photo loads now.
                    SetKakaoImg(friendsList[friendsList.Count - 1]);
                }
            }
            #endregion


            TomRunnerController mCharacter = m_ingameManager.GetMainCharacter();
            // With booster item 300001 in use, the booster bar shows full normalized HP and the
            // main bar shows HP minus `boosterhp`; for example, 1.0 − 0.3 gives 0.7.
            if (MonoSingleton<OngoingGameDataMgr>.instance.GetUseItemInfo(300001) != null)
            {
                sp_img_hp_boosterbar.fillAmount = mCharacter.GetNormalizedHP();
                BoosterHp = sp_img_hp_bar.fillAmount = (mCharacter.GetNormalizedHP() - boosterhp);
            }
            int tempid = 0;
            // A relay id of 0 means no relay, so the current character's id is used instead.
            tempid = MonoSingleton<PlayerData>.instance.m_RelayCharacterId == 0 ? MonoSingleton<PlayerData>.instance.GetCurCharacterID() : MonoSingleton<PlayerData>.instance.m_RelayCharacterId;

            SetArraowIcon(tempid);

            setMysteryboxCount();

            // `SetTagCharacters` fills `relaycharitemlist`, which `SetupBullpen` reads, so this
            // order must hold.
            SetTagCharacters();
            SetRelayCharacterPlayerPrefs();
            SetupBullpen(mCharacter.GetID());

            mCharacter.SetAbilityStat(true);

            SetDevView(mCharacter);

            isBarrenTagDebuff = false;

            GameMode = ATBattleManager.MODE.MAX;

            // init buddy
            InitBuddy();
            #region MileStone add
            // Places the best mark from the player's best milestone progress against the episode's
            // total map distance.
            PlayerData.EpisodeBestScore testscore = MonoSingleton<PlayerData>.instance.GetMyEpisodeDistance(MonoSingleton<PlayerData>.instance.CurEpisodeID);
            string[] mapnames = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeMapNames(MonoSingleton<PlayerData>.instance.CurEpisodeID, false);

            // best icon 보유하지 않도록 검증로직 추가
            float wholedistance = 0;
            float compareDistance = 1;
            int milestoneCount = 0;
            // `milestoneCount` rises at each map whose name contains `MileStone`. A map's distance
            // joins `compareDistance` while the best `LongestDistance` is at least the count so
            // far. With `LongestDistance` 1 and maps A, M1, B, M2, C, only A, M1 and B count.
            for (int i = 0; i < mapnames.Length; i++)
            {
                if (mapnames[i].Contains("MileStone"))
                    ++milestoneCount;

                if (testscore != null && testscore.LongestDistance >= milestoneCount)
                    compareDistance += PlatformPoolManager.GetPlatformDistance(mapnames[i]);

                wholedistance += PlatformPoolManager.GetPlatformDistance(mapnames[i]);
            }
            if (!string.IsNullOrEmpty(spriteGoalName))
            {
                sp_img_GameModeIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(spriteGoalName);
            }
            // Caps the best `LongestDistance` at the number of milestones in this episode.
            if(testscore != null && testscore.LongestDistance > milestoneCount)
                testscore.LongestDistance = milestoneCount;
            // The mark's offset is the best fraction of 380. With `compareDistance` 600 of 1200,
            // the offset is 190, placing the mark at y 0. It is replaced by the clear icon when
            // the best reached the milestone count.
            SetBestMark(((compareDistance / wholedistance) * 380), testscore != null ? testscore.LongestDistance >= milestoneCount : false);

            #endregion
        }

        //모든 미니맵을 제거한다.
        for (int i = 0; i < MinimapObjList.Count; i++)
        {
            // Old markers are destroyed before `CreatePortalMap` and `CreateChangeMapPoint` add
            // new ones, so markers never pile up across activations.
            Destroy(MinimapObjList[i]);
        }

        MinimapObjList.Clear();

        //포탈맵을 재배치 한다.
        CreatePortalMap();
        //보너스맵 이동 아이콘
        CreateChangeMapPoint();




        //무조건 InGameLoad로직은 마지막에 위치 할 것
        MonoSingleton<OngoingGameDataMgr>.instance.InGameLoad = true;

    }

    /// <summary>
    /// Adds one marker per portal distance at `FirstPositionY` plus bar height × portal/goal. For
    /// example, portal 250 of goal 1000 on a 380-high bar gives y −95.
    /// </summary>
    void CreatePortalMap()
    {
        List<float> ptemp = m_ingameManager.GetPotalPosition();
        for (int i = 0; i < ptemp.Count; i++)
        {
            Image rectImg = sp_obj__Distance.GetComponent<Image>();
            GameObject portalIcon = SetMinimapObjectIcon(sp_img_Portal.gameObject);

            // Assumes a non-zero goal distance from `DynamicPlatform`.
            float distanceRate = ptemp[i] / DynamicPlatform.Instance.GetGoalDistance();

            portalIcon.transform.localPosition = new Vector3(0, FirstPositionY + rectImg.rectTransform.rect.height * distanceRate, 1);
            MinimapObjList.Add(portalIcon);
        }
    }

    /// <summary>
    /// Adds a bonus-map marker only when `MapChangePoint` is non-zero, using the same height
    /// formula as portals, then shifts it 28 units left of the portal column.
    /// </summary>
    void CreateChangeMapPoint()
    {
        PlatformBuilder.MapChangeInfo data = m_ingameManager.GetChangeMapData();
        if (data.MapChangePoint != 0)
        {
            Image rectImg = sp_obj__Distance.GetComponent<Image>();

            sp_img_ChangeMap.sprite = MonoSingleton<DataMgr>.instance.GetSprite(data.IconName);

            GameObject tempObj = SetMinimapObjectIcon(sp_img_ChangeMap.gameObject);

            float distanceRate = data.MapChangePoint / DynamicPlatform.Instance.GetGoalDistance();
            tempObj.transform.localPosition = new Vector3(0, FirstPositionY + rectImg.rectTransform.rect.height * distanceRate, 1);


            Vector3 pos = new Vector3(-28, 0, 0);
            tempObj.transform.localPosition += pos;

            MinimapObjList.Add(tempObj);
        }
    }

    /// <summary>
    /// Clones a hidden template, parents the clone under the distance bar, resets its scale and
    /// position, and activates it; the template itself is left untouched.
    /// </summary>
    GameObject SetMinimapObjectIcon(GameObject icon)
    {
        GameObject oTemp = GameObject.Instantiate(icon.gameObject);
        oTemp.transform.parent = sp_obj__Distance.transform;
        oTemp.transform.localScale = Vector3.one;
        oTemp.transform.localPosition = Vector3.zero;
        oTemp.SetActive(true);

        return oTemp;
    }

    ListItemInGameDevView devView;

    /// <summary>
    /// A no-op when no dev view exists (non-testers) or no runner is given.
    /// </summary>
    public void SetDevView(TomRunnerController runner)
    {
        if(devView != null && runner != null)
        {
            devView.SetDevView(runner);
        }
    }

    /// <summary>
    /// Calls `SetActive` only when the state really changes, so `loop` can request states every
    /// frame cheaply.
    /// </summary>
    private void SetActiveNoDuplication(GameObject obj, bool active)
    {
        if(obj.activeSelf != active)
        {
            obj.SetActive(active);
        }
    }

    /// <summary>
    /// Bomb gauge state. `AnimPlay` latches the low-bomb animation, and the first positions come
    /// from `init`.
    /// </summary>
    Animator BombGameAnim;
    private bool AnimPlay;
    private float firstbombeffectxpos;
    private float firstbombeffectypos;
    private float BombImageWidth;
    private float moveposx;

    /// <summary>
    /// Per-frame update. It toggles normal-mode and bomb-mode widgets, feeds cooldowns to the
    /// bench, refreshes texts and bars, the friend target, the minimap marker and play time, then
    /// updates the buddy and the bench swap hints.
    /// </summary>
    public override void loop()
    {
        base.loop();

        TomRunnerController trunner = m_ingameManager.GetMainCharacter();
        ATBattleManager.MODE mode = m_battleManager.GetMode();

        ATBattleManager battle = ((ATBattleManager)BattleManager.Instance);


        // Any mode other than `NORMAL` shows the bomb gauge and timer instead of the normal gauge
        // and distance bar.
        bool isnormal = mode == ATBattleManager.MODE.NORMAL;

        SetActiveNoDuplication(sp_obj_Switcher, isnormal);
        SetBuddyActiveNoDuplication(isnormal);

        float curcooltime = trunner.GetTagCoolTime();

        #region tagCoolTime Barren Debuff
        // Copies the debuff's executing state only when it changes; the value is kept between
        // frames.
        if (battle.CheckBarrenDebuff(ATBattleManager.BarrenType.TagDebuff))
        {
            Tangent.Game.BarrenDebuff debuff = battle.GetBareenData(ATBattleManager.BarrenType.TagDebuff);

            if (debuff != null)
            {
                if (isBarrenTagDebuff != debuff.IsExecuting())
                {
                    isBarrenTagDebuff = debuff.IsExecuting();
                }
            }

        }

        if (isBarrenTagDebuff)
        {
            curcooltime = 10;
        }
        #endregion

        CharmingCharacterImg(curcooltime);



        sp_txt_coin.text = MonoSingleton<OngoingGameDataMgr>.instance.GetItemNumberByItemType(ItemTableMgr.ItemInfo_ItemType.InGameCoin).ToString();
        sp_txt_score.text = MonoSingleton<OngoingGameDataMgr>.instance.GetScore().ToString();


        // Gold episodes always show the distance bar and never the bomb gauge or timer, whatever
        // the mode.
        if (MonoSingleton<PlayerData>.instance.IsGoldEpisode)
        {
            SetActiveNoDuplication(sp_obj_NomalGage,false);
            SetActiveNoDuplication(sp_obj__Distance,true);

            SetActiveNoDuplication(sp_obj_BombGage,false);
            SetActiveNoDuplication(sp_obj_TimerObj,false);
        }
        else
        {
            SetActiveNoDuplication(sp_obj_NomalGage, isnormal);
            SetActiveNoDuplication(sp_obj__Distance, isnormal);

            SetActiveNoDuplication(sp_obj_BombGage, !isnormal);
            SetActiveNoDuplication(sp_obj_TimerObj, !isnormal);
        }

        SetActiveNoDuplication(sp_obj_AbilityIcon01.transform.parent.gameObject, isnormal);

        #region HP Bar

        setHpbar();

        #endregion
        #region SetTargetScore
        // Same gate used to build `friendsList` in `OnStageActivated`.
        if (friendsList != null && MonoSingleton<PlayerDataMgr>.instance.OnlineMode
            && GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao
            && PlayerPrefs.GetInt("KakaoLoginType") == 0
            && !MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            settimgtarget_friend(MonoSingleton<OngoingGameDataMgr>.instance.GetScore());

        }
        #endregion
        float GoalDistance = m_ingameManager.GetNormalizedGoalDistance();

        IsOnTimer(mode);

        // The normalized goal distance times 380 gives the marker offset; for example, 0.25 places
        // it at −190 + 95 = −95.
        setCharIconDistance(GoalDistance * 380f);

        // Play time accumulates only in frames where this stage's `loop` runs.
        m_ingameManager.AddPlayTime(Time.deltaTime);

        SetDevView(trunner);

        // Buddy visibility and gauge update only when `InitBuddy` found a usable buddy.
        if (isBuddy)
        {
            SetActiveBuddy(isnormal);
            UpdateBuddy(Time.deltaTime);
        }

        List<ListItemInGameSwitch> list = m_Characterlist.GetList();
        for (int i = 0; i < list.Count; i++)
        {
            // A bench entry flashes its swap hint only when switching in is allowed, the main
            // character is on low HP, no frost or fire overlay is showing, and that entry's HP is
            // at least the main character's.
            bool tagUIAniActive = m_ingameManager.GetSwitchinCharacter() && trunner.CheckLowHp()
                && !sp_img_frost.gameObject.activeSelf && !sp_img_fire.gameObject.activeSelf && trunner.GetHP() <= list[i].GetHp();
            list[i].SetTagUIAni(tagUIAniActive);
        }

        SetHpAnim(trunner.CheckLowHp());
    }

    /// <summary>
    /// Toggles the HP animator only on change; turning it off resets the bar to white so no
    /// animated tint remains.
    /// </summary>
    private void SetHpAnim(bool bactive)
    {
        if (HpAnim.enabled != bactive)
        {
            HpAnim.enabled = bactive;
            if (!bactive)
                sp_img_hp_bar.color = Color.white;
        }
    }

    /// <summary>
    /// Looks up the friend's platform info by `PlatformId` and starts an asynchronous load of the
    /// photo shown next to the target.
    /// </summary>
    private void SetKakaoImg(PlayerData.UserFriend friends)
    {
        KakaoFriendInfo mKakaoinfo = MonoSingleton<PlayerData>.instance.GetPlatformFriendInfo(friends.PlatformId);

        StartCoroutine(KakaoImageGet(mKakaoinfo));

    }

    /// <summary>
    /// An empty thumbnail URL uses the local `image_katok` sprite. Otherwise the URL is downloaded
    /// with `WWW`, and a sprite is built from the whole texture at the photo's pivot with 1 pixel
    /// per unit.
    /// </summary>
    private IEnumerator KakaoImageGet(KakaoFriendInfo m_KakaoInfo)
    {
        Sprite usprite = null;

        if (m_KakaoInfo.profile_thumbnail_image == string.Empty)
        {
            usprite = MonoSingleton<DataMgr>.instance.GetSprite("image_katok");
            yield return null;
        }
        else
        {
            WWW www = new WWW(m_KakaoInfo.profile_thumbnail_image);
            yield return www;
            Rect rec = new Rect(0, 0, www.texture.width, www.texture.height);
            usprite = Sprite.Create(www.texture, rec, sp_img_photo.rectTransform.pivot, 1f);
        }

        sp_img_photo.sprite = usprite;
    }


    private void OnOffSkillUI(bool IsOn)
    {
        SkillObj.SetActive(IsOn);
    }


    private void IsOnTimer(ATBattleManager.MODE Gamemode)
    {
    }

    #region Handle

    /// <summary>
    /// The tutorial check returns before the base handler. Buttons are matched by GameObject name,
    /// so renaming an object in the prefab silently unbinds it.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        //튜토리얼이면, 현재 스킵하지 못하게 막는다.
        if (EnsureButtonIsBlockedByTutorial(go))
            return;

        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Pause":
                pause();
                break;
            case "sp_btn_skill":

                if (!bCharacterDead && !m_ingameManager.IsDead())
                {
                    // Skill button 이벤트
                }

                break;
            case "sp_obj_Tutorial":
                break;
            case "Buddy_Bg":
                OnClickBuddy();
                break;
        }
    }

    /// <summary>
    /// Registers the six slot roots in fixed order and collects the same named children from each,
    /// keeping all five lists aligned by slot index.
    /// </summary>
    void InitAbilityIcon()
    {
        m_AbilityObj.Add(sp_obj_AbilityIcon01);
        m_AbilityObj.Add(sp_obj_AbilityIcon02);
        m_AbilityObj.Add(sp_obj_AbilityIcon03);

        m_AbilityObj.Add(sp_obj_AbilityIcon04);
        m_AbilityObj.Add(sp_obj_AbilityIcon05);
        m_AbilityObj.Add(sp_obj_AbilityIcon06);


        for (int i = 0; i < m_AbilityObj.Count; ++i)
        {
            m_AbilitySkillIcon.Add(m_AbilityObj[i].transform.FindChild("Image_SkillIcon").gameObject.GetComponent<Image>());
            m_AbilitySkillIcon_Shadow.Add(m_AbilityObj[i].transform.FindChild("Image_SkillIcon/Image_SkillIcon_dis").gameObject.GetComponent<Image>());
            m_AbilityTreasureIcon.Add(m_AbilityObj[i].transform.FindChild("Image_tresure/Image_TreIcon").gameObject.GetComponent<Image>());
            m_AbilityTreasureIcon_Shadow.Add(m_AbilityObj[i].transform.FindChild("Image_tresure/Image_TreIcon_dis").gameObject.GetComponent<Image>());
            m_AbilityTreasureIcon_Frame.Add(m_AbilityObj[i].transform.FindChild("Image_tresure").gameObject.GetComponent<Image>());
        }
    }

    //이 방식으로 인해서, 다른 스킬들을 추가할 때, 이 부분을 건드려 줘야함.
    void activeskillicon(bool IsOn, int index)
    {
        // A slot shows either the skill pair or the treasure frame and shadow. The treasure icon
        // lies under the frame, so hiding the frame hides it too.
        m_AbilitySkillIcon[index].gameObject.SetActive(IsOn);
        m_AbilitySkillIcon_Shadow[index].gameObject.SetActive(IsOn);
        m_AbilityTreasureIcon_Frame[index].gameObject.SetActive(!IsOn);
        m_AbilityTreasureIcon_Shadow[index].gameObject.SetActive(!IsOn);
    }

    /// <summary>
    /// Resolves the slot's icon: first from the character skill table, else from the first owned
    /// treasure whose abilities contain the id, using the evolve icon when `IsEvolve` is 1. It then
    /// registers the matching shadow image as the slot's cooldown image.
    /// </summary>
    private void SetAbilityIcon(int ItemAbilityId, int Index)
    {
        string temp = string.Empty;
        bool IsSkill = false;

        TomRunnerController trunner = m_ingameManager.GetMainCharacter();

        SkillInfo info1 = MonoSingleton<ItemTableMgr>.instance.GetCharacterSkillbyItemAbilityId(ItemAbilityId);
        List<InGameAbilityValueInfo> tempList = info1.SkillList;

        InGameAbilityValueInfo t = tempList.Find(item => item.ItemAbilityData.ItemAbilityId == ItemAbilityId);
        // Only abilities found in the character's skill list count as skills; everything else
        // takes the treasure path.
        IsSkill = t != null;

        if (IsSkill)
        {
            temp = t.ItemAbilityData.Ability.Icon;
        }
        else
        {
            List<PlayerData.UserTreasureItem> templist = MonoSingleton<PlayerData>.instance.GetUserTreasureList();
            for (int i = 0; i < templist.Count; ++i)
            {
                ItemInfo temptreasureinfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(templist[i].ItemId);
                if (temptreasureinfo == null)
                    continue;

                ItemAbilityInfo temp1 = temptreasureinfo.ListItemAbility.Find(item => item.ItemAbilityId == ItemAbilityId);
                if (temp1 != null)
                {
                    if (templist[i].IsEvolve == 1)
                        temp = temptreasureinfo.EvloveIcon;
                    else
                        temp = temptreasureinfo.Icon;

                    // The treasure frame is tinted by grade only when a `StageLobby` instance
                    // exists.
                    if (StageLobby.instance != null)
                    {
                        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(temptreasureinfo.Grade, m_AbilityTreasureIcon_Frame[Index], null);
                    }

                    break;
                }
            }
        }

        // The shadow image becomes the cooldown fill image; the main icon underneath keeps the
        // full sprite.
        Image mSkillIcon = IsSkill ? m_AbilitySkillIcon_Shadow[Index] : m_AbilityTreasureIcon_Shadow[Index];
        Image maincmpicon = IsSkill ? m_AbilitySkillIcon[Index] : m_AbilityTreasureIcon[Index];

        activeskillicon(IsSkill, Index);

        m_AbilityObj[Index].SetActive(true);
        maincmpicon.sprite = mSkillIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(temp);

        {
            // Adds or replaces the entry so re-assigning a slot never throws on a duplicate key.
            // `parent.parent` of either shadow path is the slot root; for example,
            // `Image_SkillIcon/Image_SkillIcon_dis` leads up to the slot root.
            if (!m_CoolTimeImage.ContainsKey(Index))
                m_CoolTimeImage.Add(Index, mSkillIcon);
            else
                m_CoolTimeImage[Index] = mSkillIcon;

            if (!m_CoolTimeImage_Parent.ContainsKey(Index))
                m_CoolTimeImage_Parent.Add(Index, m_CoolTimeImage[Index].transform.parent.parent.gameObject);
            else
                m_CoolTimeImage_Parent[Index] = m_CoolTimeImage[Index].transform.parent.parent.gameObject;
        }
	
    }

    /// <summary>
    /// Ignores slots with no registered image. Fill 0 means ready: when the amount first drops to 0
    /// from another value, a skill popup is shown and the slot returns to full scale. Any other
    /// amount scales the slot to 0.7; for example, 0.4 gives fill 0.4 at scale 0.7.
    /// </summary>
    private void SetSkillIconAmount(int Index, float amount)
    {
        if (!m_CoolTimeImage.ContainsKey(Index))
            return;

        if (m_CoolTimeImage[Index].fillAmount != amount && amount == 0)
        {
            // The shadow's parent is the skill icon or the treasure frame, and its sprite is
            // passed along with the shadow's sprite.
            var tmpImage = m_CoolTimeImage[Index].transform.parent.GetComponent<Image>();


            ATBattleUIManager.Instance.ShowSkillIcon(m_CoolTimeImage[Index].sprite, tmpImage.sprite);
        }





        m_CoolTimeImage[Index].fillAmount = amount;

        if (amount == 0)
            m_CoolTimeImage_Parent[Index].transform.localScale = Vector3.one;
        else
            m_CoolTimeImage_Parent[Index].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

        // A full amount hides the lock text on every pooled HUD item.
        if (amount >= 1f)
        {
            for (int i = 0; i < listInGameHUD.Count; ++i)
            {
                listInGameHUD[i].HideLockText();
            }
        }
    }

    /// <summary>
    /// Hides slots from `MaxCount` upward; for example, 4 hides slots 4 and 5, and 6 or more hides
    /// none.
    /// </summary>
    private void SetHideCoolTimeIcon(int MaxCount)
    {
        for (int i = MaxCount; i < m_AbilityObj.Count; ++i)
        {
            m_AbilityObj[i].SetActive(false);
        }
    }

    /// <summary>
    /// Unity calls this when the app is backgrounded or resumed. It pauses only on backgrounding,
    /// with no tutorial running and this stage current.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null
            && MonoSingleton<StageMgr>.instance.CurStageOrPopup == "StageInGame")
        {
            pause();
        }
    }


    /// <summary>
    /// Keeps the marker's X and sets Y to −190 plus `pos`; `loop` passes 0–380 scaled progress.
    /// </summary>
    private void setCharIconDistance(float pos)
    {
        CharIcon.transform.localPosition = new Vector2(CharIcon.transform.localPosition.x, FirstPositionY + pos);
    }

    /// <summary>
    /// When cleared, the mark hides and the mode icon shows the clear sprite. Otherwise the mark
    /// moves to `pos`, but stays hidden during a tutorial.
    /// </summary>
    private void SetBestMark(float pos, bool IsClear)
    {
        if (IsClear && !string.IsNullOrEmpty(spriteGoalClearName))
        {
            sp_obj_BestMark.SetActive(false);
            sp_img_GameModeIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(spriteGoalClearName);
        }
        else
        {
            sp_obj_BestMark.transform.localPosition = new Vector2(sp_obj_BestMark.transform.localPosition.x, FirstPositionY + pos);
            sp_obj_BestMark.SetActive(true);

			if(MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
				sp_obj_BestMark.SetActive(false);
        }

    }
    /// <summary>
    /// Updates whichever bar the mode uses: the HP bar in `NORMAL`, the bomb bar otherwise. It also
    /// drives the booster split, the HP indicator, the heart-time text and the bomb effect
    /// position.
    /// </summary>
    private void setHpbar()
    {

        ATBattleManager.MODE mode = m_battleManager.GetMode();

        Image imageobj = mode == ATBattleManager.MODE.NORMAL ? sp_img_hp_bar : sp_img_bombhpbar;

		// Starts the low-bomb animation once, when the bomb fill falls under 0.3.
		if(!AnimPlay && sp_img_bombhpbar.fillAmount < 0.3f)
		{
			AnimPlay = true;
            BombGameAnim.SetBool("AnimPlay", AnimPlay);
        }

		// Back in normal mode, the latch is released and the bomb bar refilled to 1, so the next
		// bomb phase does not start already animating.
		if(imageobj == sp_img_hp_bar && AnimPlay)
		{
            AnimPlay = false;
			sp_img_bombhpbar.fillAmount = 1f;
            BombGameAnim.SetBool("AnimPlay", AnimPlay);
        }

        TomRunnerController TGM = m_ingameManager.GetMainCharacter();

        // Unity's bool conversion is false for a null or destroyed runner, which skips the whole
        // update.
        if (TGM)
        {
            // With the booster on, HP above `BoosterHp` spills into the booster bar. For example,
            // HP 0.9 with `BoosterHp` 0.7 gives booster 0.9 and main 0.7, while HP 0.5 sets both
            // to 0.5.
            if (MonoSingleton<OngoingGameDataMgr>.instance.GetUseItemInfo(300001) != null && sp_img_bombhpbar != imageobj)
            {
                if (TGM.GetNormalizedHP() > BoosterHp)
                {
                    sp_img_hp_boosterbar.fillAmount = TGM.GetNormalizedHP();
                    imageobj.fillAmount = BoosterHp;
                }
                else
                {
                    sp_img_hp_boosterbar.fillAmount = imageobj.fillAmount = TGM.GetNormalizedHP();
                }
            }
            else if (sp_img_bombhpbar != imageobj)
            {
                sp_img_hp_boosterbar.fillAmount = imageobj.fillAmount = TGM.GetNormalizedHP();
            }
            else
            {
                // The bomb bar is filled from `GetNormalizeNotUsePercentHP` instead of the
                // normalized HP.
                imageobj.fillAmount = TGM.GetNormalizeNotUsePercentHP();
            }

            //체력바 이펙이 움직이는 코드
            if (beforehp != TGM.GetNormalizedHP())
            {
                // The indicator shifts left by the missing part of the bar; for example, width 400
                // at HP 0.75 moves it 100 left of its start.
                sp_img_hpindi.transform.localPosition = new Vector3(hpeffect_Posx - (hpimage_width - (TGM.GetNormalizedHP() * hpimage_width)), sp_img_hpindi.transform.localPosition.y);
                beforehp = TGM.GetNormalizedHP();
            }

            #region Heart Time if episode use time portal on, the heart time is add Portal
            {
                // The integer HP text (cast truncates) appears only when the runner's portal
                // system is time-based.
                bool bactive = TGM.GetPortalSystemType() == PortalChangeSystemTableMgr.Type.Time;

                if (sp_txt_HeartTime.gameObject.activeSelf != bactive)
                {
                    sp_txt_HeartTime.gameObject.SetActive(bactive);
                }

                if (bactive)
                {
                    sp_txt_HeartTime.text = ((int)TGM.GetHP()).ToString();
                }
            }
            #endregion

            Vector3 temppos = sp_obj_BombEffect.transform.localPosition;
			
			if (imageobj == sp_img_bombhpbar)
			{
				// The bomb effect hides once the fill is under 0.01.
				sp_obj_BombEffect.SetActive(imageobj.fillAmount < 0.01f ? false : true);

                if (temppos.x < sp_obj_StartPos.transform.localPosition.x)
                {
                    if (temppos.x > sp_obj_EndPos.transform.localPosition.x)
                    {
                        // Between the start and end markers, the effect also moves vertically by
                        // 24/33 of `moveposx`; for example, a `moveposx` of 33 moves it by 24.
                        moveposx = temppos.x - (firstbombeffectxpos - (BombImageWidth - (TGM.GetNormalizedHP() * BombImageWidth)));

                        sp_obj_BombEffect.transform.localPosition = new Vector3(firstbombeffectxpos - (BombImageWidth - (TGM.GetNormalizeNotUsePercentHP() * BombImageWidth))
                            , temppos.y + ((24 * moveposx) / 33), temppos.z);
                    }
                    else
                    {
                        sp_obj_BombEffect.transform.localPosition = new Vector3(firstbombeffectxpos - (BombImageWidth - (TGM.GetNormalizeNotUsePercentHP() * BombImageWidth)), temppos.y, temppos.z);
                    }
                }
                else
                {
                    sp_obj_BombEffect.transform.localPosition = new Vector3(firstbombeffectxpos - (BombImageWidth - (TGM.GetNormalizeNotUsePercentHP() * BombImageWidth)), temppos.y, temppos.z);
                }
            }
            else
            {
                // In normal mode, the bomb effect returns to its cached origin and both effect
                // bars mirror the main bar's fill.
                sp_obj_BombEffect.transform.localPosition = new Vector3(firstbombeffectxpos, firstbombeffectypos, 0);	//이펙트 원위치

                float tempff = imageobj.fillAmount;
                sp_img_hp_bar_effect.fillAmount = sp_img_hp_bar_effect1.fillAmount = tempff;
            }

            // Blood flashes happen only in normal mode.
            if (mode == ATBattleManager.MODE.NORMAL)
            {
                showBloodFlicker(TGM);
            }
        }
    }

    /// <summary>
    /// Changes only the gauge background's width and keeps its current height.
    /// </summary>
    public void SetGageRect(float width)
    {
        sp_img_Gage_BG.rectTransform.sizeDelta = new Vector2(width,  sp_img_Gage_BG.rectTransform.rect.height);
    }

    /// <summary>
    /// While alive and on low HP, flashes blood for 0.5 about every second. Recovering resets the
    /// countdown to 1, so the first flash comes about a second after HP turns low; a dead character
    /// leaves the timer untouched.
    /// </summary>
    private void showBloodFlicker(TomRunnerController character)
    { 
        if (!character.IsDead())
        {
            if (character.CheckLowHp())
            {
                if (bloodflickerdelay <= 0)
                {
                    ATEffectAnimator.Bloodeffect(0.5f);
                    bloodflickerdelay = 1f;
                }
                else
                {
                    bloodflickerdelay -= Time.deltaTime;
                }
            }
            else
            {
                bloodflickerdelay = 1f;
            }
        }
    }

    /// <summary>
    /// Refuses to pause once no character is alive or the battle is finishing; otherwise it
    /// announces `InGame_Pause` and switches to the pause stage.
    /// </summary>
    private void pause()
    {
        //게임 종료시 온아웃을 중지한다.
        if (!((ATBattleManager)BattleManager.Instance).CheckAliveCharacters() || ((ATBattleManager)BattleManager.Instance).IsFinish(30f))
            return;

        MonoSingleton<ListenerManager>.instance.SendDirectEvent("InGame_Pause");

        MonoSingleton<StageMgr>.instance.SetCurStage("StageInGamePause");
    }

    #endregion

    /// <summary>
    /// Shows the gap to the last friend in the list. For example, a target of 5000 with score 3200
    /// shows 1800. Once the score reaches the target, that friend is removed and the next photo
    /// loaded, and the texts update on the next frame. An empty list shows the player's own best
    /// instead.
    /// </summary>
    private void settimgtarget_friend(long score)
    {
        if (friendsList.Count > 0)
        {
            SetBestRankingUI(false);

            if (score < friendsList[friendsList.Count - 1].BestScroe)
            {
                sp_txt_remainscore.text = (friendsList[friendsList.Count - 1].BestScroe - score).ToString();
                sp_txt_nickname.text = friendsList[friendsList.Count - 1].NickName;
                sp_txt_targetrank.text = friendsList[friendsList.Count - 1].Rank.ToString();
            }
            else
            {
                friendsList.RemoveAt(friendsList.Count - 1);

                if (friendsList.Count > 0)
                {
                    SetKakaoImg(friendsList[friendsList.Count - 1]);
                }

            }
        }
        else
        {
            SetBestRankingUI(true);
        }
    }

    /// <summary>
    /// A running tutorial hides both ranking widgets; otherwise exactly one of them shows, and the
    /// "you're best" state shows the player's nickname.
    /// </summary>
    private void SetBestRankingUI(bool IsOn)
    {
        //튜토리얼 중이면 off되게 수정
        if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
        {
            sp_obj_youbest.SetActive(false);
            sp_obj_nobest.SetActive(false);
        }
        else
        {
            sp_obj_youbest.SetActive(IsOn);
            sp_obj_nobest.SetActive(!IsOn);
            sp_txt_remainscore.gameObject.SetActive(!IsOn);

            if (IsOn && MonoSingleton<PlayerData>.instance.GetFriendMyRank() != null)
                sp_txt_nickname.text = MonoSingleton<PlayerData>.instance.GetFriendMyRank().NickName;
        }
    }

    //Skill button figure circle
    private bool isFirstCalling_CalcPosition_sp_img_skillindi = true;
    /// <summary>
    /// Circle radius, taken from the indicator's starting local Y on the first call.
    /// </summary>
    private float skillRadius = 0f;
    /// <summary>
    /// Places the indicator on a circle at angle fill × 2π, with x = r·sin and y = r·cos, so fill 0
    /// is at the top. For example, fill 0.25 with r 50 gives (50, 0). At full fill with the
    /// indicator at the top, it shows the ring effect and stops moving.
    /// </summary>
    private void CalcPosition_sp_img_skillindi()
    {
        if (isFirstCalling_CalcPosition_sp_img_skillindi)
        {
            isFirstCalling_CalcPosition_sp_img_skillindi = false;
            skillRadius = sp_img_skillindi.gameObject.transform.localPosition.y;
        }

        float newRad = sp_img_skill_ring.fillAmount * piMulti2;

        if (sp_img_skill_ring.fillAmount == 1 &&
            sp_img_skillindi.gameObject.transform.localPosition.y >= skillRadius)
        {
            if (!sp_obj_RingObject.activeSelf)
                EffectOnOff(true);
            return;
        }
        else
        {
            if (sp_obj_RingObject.activeSelf)
                EffectOnOff(false);
        }

        float x = skillRadius * Mathf.Sin(newRad);
        float y = skillRadius * Mathf.Cos(newRad);

        sp_img_skillindi.gameObject.transform.localPosition = new Vector3(x, y, 0);

        Quaternion m_Rotation = Quaternion.Euler(new Vector3(0, 0, newRad * Mathf.Rad2Deg));
        sp_img_skillindi.gameObject.transform.localRotation = m_Rotation;
    }

    /// <summary>
    /// Turns the double-tap animator, its object and the ring on or off together, and snaps the
    /// ring onto the skill ring's position.
    /// </summary>
    private void EffectOnOff(bool IsOn)
    {
        EffectAnim.enabled = IsOn;

        sp_obj_DoubleTabEffect.gameObject.SetActive(IsOn);
        sp_obj_RingObject.SetActive(IsOn);

        RennoTro.UTIL.Set3DObjectPosition(sp_obj_RingObject, sp_img_skill_ring.gameObject);
    }


    /// <summary>
    /// Unity calls this when the stage is disabled. It hides the quest banner and ring effect when
    /// they are bound, hides all HUD texts, and empties the friend targets.
    /// </summary>
    private void OnDisable()
    {
        if (sp_obj_RingObject != null)
        {
            sp_obj_QuestOn.SetActive(false);

            EffectOnOff(false);
        }

        for (int i = 0; i < listInGameHUD.Count; ++i)
        {
            if (listInGameHUD[i] != null)
            {
                listInGameHUD[i].ActiveHUDText(false);
            }
        }

        if (singleInGameHUD != null)
        {
            singleInGameHUD.ActiveHUDText(false);
        }

        friendsList.Clear();
    }

    #region Quest

    /// <summary>
    /// Acts only for unannounced quest ids while this stage is current. With no banner showing, it
    /// records the quest, picks the background by quest type (any other type uses the daily key),
    /// plays the sound and starts the 2-second hide. With a banner showing, the quest is queued
    /// once.
    /// </summary>
    private void OnQuestUI(QuestInfo info)
    {
        if (m_SuccessQuestlist.Find(item => item.Id == info.Id) == null && MonoSingleton<StageMgr>.instance.CurStageName == gameObject.name)
        {

            if (!sp_obj_QuestOn.activeSelf)
            {
                m_SuccessQuestlist.Add(info);

                sp_txt_QuestDes.text = info.Name;

                string t = string.Empty;
                switch(info.Type)
                {
                    case QuestTableMgr.Quest_Type.Weekly:
                        t = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("InGameCompleteWeeklyBG");
                        break;
                    case QuestTableMgr.Quest_Type.Normal:
                        t = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("InGameCompleteAchBG");
                        break;

                    default:
                        t = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("InGameCompleteDailyBG");
                        break;
                }

                // A missing sprite leaves the previous background in place.
                if (MonoSingleton<DataMgr>.instance.GetSprite(t) != null)
                {
                    sp_img_CompleteBg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(t);
                }

                SoundMgr.PlaySound2D(ESOUND_TYPE.Effect, "QuestComplete");
                sp_obj_QuestOn.SetActive(true);

                StartCoroutine(OnComplereteUI());
                
            }
            else
            {
                if (m_PlayingUIlist.Find(item => item.Id == info.Id) == null)
                {
                    m_PlayingUIlist.Add(info);
                }
            }
        }

    }

    /// <summary>
    /// After 2 seconds, hides the banner and replays the oldest queued quest. The banner is hidden
    /// first so `OnQuestUI` takes the show path for it.
    /// </summary>
    private IEnumerator OnComplereteUI()
    {
        yield return new WaitForSeconds(2f);

        sp_obj_QuestOn.SetActive(false);
        
        if (m_PlayingUIlist.Count > 0)
        {
            OnQuestUI(m_PlayingUIlist[0]);
            m_PlayingUIlist.RemoveAt(0);
        }
    }




    #endregion

    List<ListItemInGameHUD> listInGameHUD = new List<ListItemInGameHUD>();
    List<ListItemInGameMysteryBoxAni> listInGameMysteryBoxAni = new List<ListItemInGameMysteryBoxAni>();

    /// <summary>
    /// Loads the prefab, instantiates it at the origin, parents it under `parent` and resets its
    /// scale; the caller fetches the component it needs.
    /// </summary>
    private GameObject CreateItem(GameObject parent, string prefabName, string scriptName)
    {
        Transform itemHolder = parent.transform;

        GameObject prefab = BuildUI.Instance.LoadPrefabFromListOrAB(prefabName, scriptName, false);
        GameObject item = Instantiate(prefab, Vector3.zero, Quaternion.identity);
        Radical.SetParent(item.transform, parent);
        item.transform.localScale = Vector3.one;

        return item;
    }

    ListItemInGameHUD singleInGameHUD;

    /// <summary>
    /// Drops text once the main character stops running. Coin-increase text uses the reserved item
    /// and is dropped while that item is showing. Other text goes to the first idle pooled item and
    /// is dropped when all five are busy.
    /// </summary>
    private void ShowHUD(string text, Color textColor, Color outlineColor)
    {
        //인게임 끝나면 표시 끄기
        if(!((ATBattleManager)BattleManager.Instance).GetMain().running)
        {
            return;
        }

        if (text.Contains("Increase Coin"))
        {
            if (!singleInGameHUD.IsShowHUD())
            {
                singleInGameHUD.ShowHUDText(text, textColor, outlineColor,true);
            }

            return;
        }

        bool IsListItemActive = false;
        for (int i = 0; i < listInGameHUD.Count; ++i)
        {
            if (!listInGameHUD[i].IsShowHUD())
                IsListItemActive = true;

            if (IsListItemActive)
            {
                listInGameHUD[i].ShowHUDText(text, textColor, outlineColor, false);
                break;
            }
        }
    }

    /// <summary>
    /// The first idle box animation flies from the main character's position to 20 units right of
    /// the box icon, then refreshes the count. With all three busy, the call does nothing.
    /// </summary>
    private void getMysteryBox(int itemid)
    {
        for (int i = 0; i < listInGameMysteryBoxAni.Count; ++i)
        {
            if (!listInGameMysteryBoxAni[i].IsActive())
            {
                Vector3 TargetPos = sp_img_MysteryBox.transform.localPosition;
                TargetPos.x += 20f;

                listInGameMysteryBoxAni[i].PlayAnimation(itemid, m_battleManager.GetMain().GetPosition(), TargetPos, setMysteryboxCount);

                break;
            }
        }
    }

    private void setMysteryboxCount()
    {
        sp_txt_boxcount.text = MonoSingleton<OngoingGameDataMgr>.instance.GetMysteryBoxCount().ToString();
    }

    /// <summary>
    /// Maps the character's original-character enum to a string-config sprite key; unmatched values
    /// use the same key as the first case.
    /// </summary>
    private void SetArraowIcon(int id)
    {
        ItemInfo mchartemp = MonoSingleton<ItemTableMgr>.instance.GetItemData(id);
        string charstring= string.Empty;
        switch (mchartemp.OriginalCharacterName)
        {
            case ItemTableMgr.OriginalCharacter.Finn:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconFinn");
                break;
            case ItemTableMgr.OriginalCharacter.Jake:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconJake");
                break;
            case ItemTableMgr.OriginalCharacter.burble:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconBurble");
                break;
            case ItemTableMgr.OriginalCharacter.Marceline:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconMarceline");
                break;
            case ItemTableMgr.OriginalCharacter.flameprincess:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconFlame");
                break;
            case ItemTableMgr.OriginalCharacter.lemongrab:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconlemongrab");
                break;
            case ItemTableMgr.OriginalCharacter.Fionna:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconFionna");
                break;
            default:
                charstring = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ArrowIconFinn");
                break;
        }

        sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(charstring);
    }

    /// <summary>
    /// Comparison for descending order by grade, then enhance level, then break limit, then item
    /// id; for example, grade 5 against grade 4 returns −1, so grade 5 sorts first. Returns 0 only
    /// when all four are equal.
    /// </summary>
    public static int CompareCharacterList(PlayerData.UserCharacterItem Item1, PlayerData.UserCharacterItem Item2)
    {
        ItemInfo item1 = MonoSingleton<ItemTableMgr>.instance.GetItemData(Item1.ItemId);
        ItemInfo item2 = MonoSingleton<ItemTableMgr>.instance.GetItemData(Item2.ItemId);

        int[] tInfo1 = new int[4] { item1.Grade, Item1.EnhanceLevel, Item1.NumberBreakLimit, Item1.ItemId };
        int[] tInfo2 = new int[4] { item2.Grade, Item2.EnhanceLevel, Item2.NumberBreakLimit, Item2.ItemId };

        for (int i = 0; i < tInfo1.Length; ++i)
        {
            if (tInfo1[i] > tInfo2[i])
                return -1;
            if (tInfo1[i] < tInfo2[i])
                return 1;
        }
        return 0;
    }
    
    //퀘스트에 있는 캐릭터를 구분하기 위해, 추가하는 로직

    private void SetRelayCharacterPlayerPrefs()
    {
        string tempstring = string.Empty;

        // Builds a list of the current id followed by each non-null relay id, such as
        // "101,205,330".
        int TargetId = MonoSingleton<PlayerData>.instance.GetCurCharacterID();

        tempstring = TargetId.ToString();

        List<PlayerData.UserCharacterItem> templist = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;

        for (int i = 0; i < templist.Count; ++i)
        {
            if (templist[i] != null)
            {
                tempstring += string.Format(",{0}", templist[i].ItemId);
            }
        }
        // Writes the key only while it is empty, so the first value recorded stays until something
        // else clears it.
        string oldvalue = PlayerPrefs.GetString("Relay_PlayedItemId");

        if (string.IsNullOrEmpty(oldvalue))
        {
            PlayerPrefs.SetString("Relay_PlayedItemId", tempstring);
        }
    }

    #region Characterlist
    /// <summary>
    /// Bench UI entries, created lazily under the switcher, at most two of them in use.
    /// </summary>
    public ListItemManager<ListItemInGameSwitch> m_Characterlist = new ListItemManager<ListItemInGameSwitch>();
    /// <summary>
    /// Slot 0 holds the main character and the later slots hold relay characters;
    /// `SetTagCharacters` rebuilds it.
    /// </summary>
    private List<PlayerData.UserCharacterItem> relaycharitemlist = new List<PlayerData.UserCharacterItem>();

    /// <summary>
    /// Fills up to two bench entries with stored characters other than the running one. For
    /// example, list [101, 205, 330] running 205 gives 101 and 330. Entries at 0 HP are hidden,
    /// visible ones are placed at y 70 and −60, and the gauge width and `BoosterHp` are
    /// recalculated.
    /// </summary>
    private void SetupBullpen(int ingameRunningID)
    {
        int maxPlayCharacter = 2;
        int activecharactercount = 0;
        int mainingameRunningID = ingameRunningID;

        TomRunnerController TGM = m_ingameManager.GetMainCharacter();

        activecharactercount = 0;

        // The switcher shows only when some relay slot is filled.
        sp_obj_Switcher.SetActive(CheckTagCharOn());

        for (int i = 0; i < relaycharitemlist.Count; i++)
        {
            var currcharitem = relaycharitemlist[i];



            if (currcharitem != null && currcharitem.ItemId != mainingameRunningID && activecharactercount < maxPlayCharacter)
            {
                if (m_Characterlist.GetList().Count <= activecharactercount)
                {
                    m_Characterlist.Add(sp_obj_Switcher, "ListItemInGameSwitch");
                }

                m_Characterlist.GetList()[activecharactercount].Set(currcharitem, OnClick);

                if (m_Characterlist.GetList()[activecharactercount].GetHPPercent() > 0)
                {
                    m_Characterlist.GetList()[activecharactercount].gameObject.SetActive(true);
                }
                else
                {
                    m_Characterlist.GetList()[activecharactercount].gameObject.SetActive(false);
                }

                ++activecharactercount;
            }
        }

        for (int i = activecharactercount; i < m_Characterlist.GetList().Count; i++)
        {
            m_Characterlist.GetList()[i].gameObject.SetActive(false);
        }

        int temp = 0;
        for (int i = 0; i < m_Characterlist.GetList().Count; ++i)
        {
            if (m_Characterlist.GetList()[i].gameObject.activeSelf)
            {
                if (temp == 0)
                {
                    m_Characterlist.GetList()[i].transform.localPosition = new Vector3(-330, 70, 0);
                }
                else
                {
                    m_Characterlist.GetList()[i].transform.localPosition = new Vector3(-330, -60, 0);
                }
                temp++;
            }
        }
        // Gauge background width is the HP bar width minus 1, scaled by
        // `GetNomalizedPercent(true)`.
        SetGageRect((sp_img_hp_bar.rectTransform.rect.width - 1) * TGM.GetNomalizedPercent(true));

        // At full HP the booster split is normalized HP minus `boosterhp` (for example, 1 − 0.3 =
        // 0.7). Otherwise it compares against HP × `GetNomalizedPercent(false)` / max HP.
        if ((TGM.GetHP() / TGM.GetMaxHP()) == 1)
        {
            BoosterHp = TGM.GetNormalizedHP() - boosterhp;
        }
        else
        {
            float tempMaxHp = TGM.GetMaxHP();
            float tempNormalize = ((TGM.GetHP() * TGM.GetNomalizedPercent(false)) / tempMaxHp);

            if (TGM.GetNormalizedHP() < tempNormalize)
            {
                BoosterHp = tempNormalize - TGM.GetNormalizedHP();
            }
            else
            {
                BoosterHp = TGM.GetNormalizedHP();
            }
        }
    }

    /// <summary>
    /// True as soon as any relay slot is non-null.
    /// </summary>
    private bool CheckTagCharOn()
    {
        List<PlayerData.UserCharacterItem> templist = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;

        for (int i = 0; i < templist.Count; ++i)
        {
            if (templist[i] != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Swaps in the clicked entry's character and rebuilds the bench around the new main id, so the
    /// old main character appears on the bench. It then plays the change voice and hides HUD texts.
    /// </summary>
    private void OnClick(ListItemInGameSwitch item)
    {
        m_ingameManager.ChangeCharacter(item.GetItemIndex());
        SetupBullpen(m_battleManager.GetMain().GetID());


        MonoSingleton<ListenerManager>.instance.SendDirectEvent("CharacterVoice_" + CharacterVoiceMgr.CharacterVoiceType.ChangeChar.ToString());

        for (int i = 0; i < listInGameHUD.Count; ++i)
        {
            if (listInGameHUD[i] != null)
            {
                listInGameHUD[i].ActiveHUDText(false);
            }
        }
    }

    /// <summary>
    /// Swaps in the first visible bench entry, if any.
    /// </summary>
    private void RelayTag()
    {

        for (int i = 0; i < m_Characterlist.GetList().Count; ++i)
        {
            if (m_Characterlist.GetList()[i].gameObject.activeSelf)
            {
                OnClick(m_Characterlist.GetList()[i]);
                break;
            }
        }
    }

    //캐릭터 공격 차징
    private void CharmingCharacterImg(float cooltime)
    {
         TomRunnerController trunner = m_ingameManager.GetMainCharacter();
        float surgeordyingcharge_tagheal = 0;
        if (trunner != null && trunner.GetSkillAction() != null)
        {
            surgeordyingcharge_tagheal = m_ingameManager.GetCharacterChargingMeter();
        }

        // Entries whose HP fell to 0 are hidden here, and hidden entries are not shown again by
        // this loop. Visible entries get the cooldown, waiting heal and charge meter.
        for (int i = 0; i < m_Characterlist.GetList().Count; ++i)
        {
            if (m_Characterlist.GetList()[i].gameObject.activeSelf)
            {
                m_Characterlist.GetList()[i].gameObject.SetActive(m_Characterlist.GetList()[i].GetHPPercent() > 0); //active 값이 바뀔 수 있기 때문에 이거이중 체크
            }

            if (m_Characterlist.GetList()[i].gameObject.activeSelf)
            {
                m_Characterlist.GetList()[i].SetTagCoolTime(cooltime);
                m_Characterlist.GetList()[i].TagWatingHeal();
                m_Characterlist.GetList()[i].ChamingChar(m_ingameManager.GetCharacterChargingMeter());
            }
        }
    }

    /// <summary>
    /// Heals only the visible bench entries.
    /// </summary>
    public void TagHeal(float healPoint)
    {
        for (int i = 0; i < m_Characterlist.GetList().Count; ++i)
        {
            if (m_Characterlist.GetList()[i].gameObject.activeSelf)
            {
                m_Characterlist.GetList()[i].TagHeal(healPoint);
            }

        }
    }
    #endregion

    private void SetTagCharacters()
    {
        // After `Clear`, the main character always goes first, and each non-null relay entry is
        // written at its relay index plus one when that slot exists, or appended otherwise.
        relaycharitemlist.Clear();
        PlayerData.UserCharacterItem mainchar = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == MonoSingleton<PlayerData>.instance.GetCurCharacterID());

        if (relaycharitemlist.Count <= 0)
        {
            relaycharitemlist.Add(mainchar);
        }
        for (int i = 0; i < MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Count; ++i)
        {
            PlayerData.UserCharacterItem it = MonoSingleton<PlayerData>.instance.m_RelayCharacterList[i];

            if (it != null)
            {
                if (relaycharitemlist.Count <= (i + 1))
                {
                    relaycharitemlist.Add(it);
                }
                else
                {
                    relaycharitemlist[i + 1] = it;
                }
            }
        }

    }


	#region Buddy
    public GameObject sp_obj_Buddy { get; set; }
    public Image sp_img_UseableGuage { get; set; }
    public Text sp_txt_BuddyMax { get; set; }
    public Image sp_img_buddyimg_On { get; set; }
	public Image sp_img_buddyimg_Off { get; set; }

    public Image sp_img_buddyCoolTimeimg_On { get; set; }
    public Image sp_img_buddyCoolTimeimg_Off { get; set; }

    /// <summary>
    /// Works only when the client version is above 3. The buddy UI appears only for a buddy of
    /// level 3 or more, which loads its ability timings and on and off icons. The charge time is
    /// the config value / 100 rounded to 2 places; for example, 350 gives 3.5 seconds.
    /// </summary>
    private void InitBuddy()
    {
        if (GameDefine.Version_Client > 3)
        {
            curBuddy = m_ingameManager.GetMainCharacter().GetCurBuddy();
            bool active = curBuddy != null && curBuddy.GetBuddyLevel() >= 3;
            sp_obj_Buddy.SetActive(active);
            isBuddy = sp_obj_Buddy.activeSelf;
            playBuddySkill = false;

            if (active)
            {
                curEffect = curBuddy.GetCurAbilityEffect();
                curTriggerCondition = curBuddy.GetCurAbilityTriggerCondition();
                abilityMaxTime = curBuddy.GetAbilityMaxTime();
                abilityClickMinTime = curBuddy.GetAbilityClickMinTime();
                abilityClickMaxTime = curBuddy.GetAbilityClickMaxTime();
                abilityChargeTime = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("BuddygageChargeTime") * 0.01f;
                abilityChargeTime = Utils.RoundValue(abilityChargeTime, 2);

                var item = MonoSingleton<ItemTableMgr>.instance.GetItemData(curBuddy.GetBuddyID());

                sp_img_buddyCoolTimeimg_On.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon);
                sp_img_buddyCoolTimeimg_Off.sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.Icon + "_dis");
            }
            else
            {
				curEffect = ItemTableMgr.Ability_Effect.None;
				curTriggerCondition = ItemTableMgr.Ability_TriggerCondition.None;
            }

            // Empties the gauge and ends any press, so every init starts waiting for a full
            // charge.
            ResetBuddyData();

            OnCancelPressBuddy();
        }
        else
        {
            sp_obj_Buddy.SetActive(false);
        }

        waitFullCharge = true;
    }

    /// <summary>
    /// Empties the gauge and shows the off image, which also cancels any running skill.
    /// </summary>
    private void ResetBuddyData()
    {
        useGuagevalue = 0;
        waitFullCharge = true;
        sp_img_UseableGuage.fillAmount = 0;

        SetAbleBuddySkill(false);
    }

    /// <summary>
    /// Clamps the gauge to 0–1 and draws it at 65% scale; for example, 0.5 fills the image to
    /// 0.325.
    /// </summary>
    private void SetBuddyGuage(float addvalue)
    {
        useGuagevalue += addvalue;
        if (useGuagevalue > 1f)
        {
            useGuagevalue = 1f;
        }
        else if (useGuagevalue < 0f)
        {
            useGuagevalue = 0;
        }

        sp_img_UseableGuage.fillAmount = useGuagevalue * 0.65f;
    }

    /// <summary>
    /// Swaps the on and off images only on change; switching to off also cancels any running buddy
    /// skill.
    /// </summary>
    private void SetAbleBuddySkill(bool active)
    {
        if (sp_img_buddyimg_On.gameObject.activeSelf != active)
        {
            sp_img_buddyimg_On.gameObject.SetActive(active);
        }

        if (sp_img_buddyimg_Off.gameObject.activeSelf != !active)
        {
            sp_img_buddyimg_Off.gameObject.SetActive(!active);
			if(sp_img_buddyimg_Off.gameObject.activeSelf)
			{
				Cancel();
			}
        }
    }

    /// <summary>
    /// A pause forces the skill off. A full gauge shows the max label, which hides again once the
    /// gauge is below full while usable. The skill is usable when the gauge is above 0 and no full
    /// charge is pending.
    /// </summary>
    private void SetBuddyState(bool pause)
    {
        //force set buddy disable.
        if (pause)
        {
            SetAbleBuddySkill(false);
            return;
        }

        if (useGuagevalue == 1f)
        {
            sp_txt_BuddyMax.gameObject.SetActive(true);
        }
        else if (sp_img_buddyimg_On.gameObject.activeSelf)
        {
            sp_txt_BuddyMax.gameObject.SetActive(false);
        }
        SetAbleBuddySkill(useGuagevalue > 0f && !waitFullCharge);
    }

    /// <summary>
    /// Gauge updates stop while time is paused, the battle is finishing, or the main character has
    /// stopped or died.
    /// </summary>
    private bool checkAbleUpdate()
    {
        if (Tangent.Game.TimeManager.IsPaused())
            return false;

        // game over
        if (((ATBattleManager)BattleManager.Instance).IsFinish(30f))
            return false;

        // character stop
        if (!m_ingameManager.GetMainCharacter().running)
            return false;

        // character dead
        if (m_ingameManager.GetMainCharacter().IsDead())
            return false;

        return true;
    }

    /// <summary>
    /// Charges from 0 to exactly 1 while `waitFullCharge` is set, then unlocks use. While the skill
    /// plays, the gauge drains at 1/`abilityMaxTime` per second; otherwise it recharges. For
    /// example, a 3.5-second charge time fills in 3.5 s, and a max time of 5 drains in 5 s. An
    /// empty gauge locks use again until full.
    /// </summary>
    private void UpdateBuddy(float deltaTime)
    {
        if(sp_obj_Buddy.activeSelf == false)
        {
            return;
        }

        // Barren state disables the skill and skips even the state refresh below.
        if(((ATBattleManager)Tangent.Game.BattleManager.Instance).IsBarren())
        {
            SetAbleBuddySkill(false);
            return;
        }

        bool able = checkAbleUpdate();
        if (able)
        {
            // `SetBuddyGuage` clamps to exactly 1f, so this equality check does trigger.
            if (useGuagevalue == 1f)
            {
                waitFullCharge = false;
            }

            if (waitFullCharge)
            {
                SetBuddyGuage(deltaTime / abilityChargeTime);
            }
            else
            {
                if (checkAbleUseBuddySkill())
                {
                    if (playBuddySkill)
                    {
                        SetBuddyGuage(-(deltaTime / abilityMaxTime));

                        // A click-triggered skill also ends once `clickTime` passes the click
                        // maximum, even with gauge left.
                        if (curTriggerCondition == ItemTableMgr.Ability_TriggerCondition.Behavior_Click)
                        {
                            clickTime += deltaTime;
                            if (abilityClickMaxTime < clickTime)
                            {
                                playBuddySkill = false;
                                clickTime = 0;
                            }
                        }

                        if (useGuagevalue == 0f)
                        {
                            waitFullCharge = true;
                            playBuddySkill = false;
                            clickTime = 0;
                        }

                        if (playBuddySkill)
                        {
                            if (curBuddy != null)
                            {
                                curBuddy.SetEffectBuddy(playBuddySkill);
                            }
                        }
                        else
                        {
                            Cancel();

                            if (curTriggerCondition == ItemTableMgr.Ability_TriggerCondition.Behavior_Press)
                            {
                                OnCancelPressBuddy();
                            }
                            else if (curTriggerCondition == ItemTableMgr.Ability_TriggerCondition.Behavior_Click)
                            {
                                m_ingameManager.GetMainCharacter().SetBuddyBtnClick(playBuddySkill);
                            }
                        }

                    }
                    else
                    {
                        // default charge
                        SetBuddyGuage(deltaTime / abilityChargeTime);
                    }
                }
            }


        }

        // An unable frame forces the skill off; an able frame re-derives the on and off state.
        SetBuddyState(!able);
    }

    /// <summary>
    /// Unlike `SetActiveBuddy`, this does nothing when no buddy was set up, so mode changes cannot
    /// show an empty buddy panel.
    /// </summary>
    private void SetBuddyActiveNoDuplication(bool isnormal)
    {
        if (isBuddy == false)
            return;

        if(sp_obj_Buddy.activeSelf != isnormal)
        {
            sp_obj_Buddy.SetActive(isnormal);
        }
    }

    /// <summary>
    /// Pressing the buddy button starts a press-triggered skill.
    /// </summary>
    public override void OnPointerDown(GameObject go, BaseEventData data)
    {
        base.OnPointerDown(go, data);

        switch (go.name)
        {
            case "Buddy_Bg":
                OnPressBuddy();
                break;
        }
    }
    /// <summary>
    /// Dragging off the buddy button ends a press-triggered skill.
    /// </summary>
    public override void OnPointerExit(GameObject go, BaseEventData data)
    {
        base.OnPointerExit(go, data);

        switch (go.name)
        {
            case "Buddy_Bg":
                OnCancelPressBuddy();
                break;
        }
    }

    /// <summary>
    /// Starts the skill only for a press-triggered buddy whose on image is showing, then tells the
    /// character and plays the buddy's `Action` animation.
    /// </summary>
    private void OnPressBuddy()
    {
        // not able buddy
        if (checkAbleUseBuddySkill() == false)
            return;

        // not able press buddy
        if (curTriggerCondition != ItemTableMgr.Ability_TriggerCondition.Behavior_Press)
            return;
        if (sp_img_buddyimg_On.gameObject.activeSelf == false)
            return;

        playBuddySkill = true;
        m_ingameManager.GetMainCharacter().SetBuddyBtnPress(playBuddySkill);
        curBuddy.PlayAnimationByCharacterAniState("Action");
    }

    /// <summary>
    /// Ends the skill only for press-triggered buddies; click-triggered ones end by time or an
    /// empty gauge.
    /// </summary>
    private void OnCancelPressBuddy()
    {
        // not opend buddy
        if (checkAbleUseBuddySkill() == false)
            return;

        // not press buddy
        if (curTriggerCondition != ItemTableMgr.Ability_TriggerCondition.Behavior_Press)
            return;

        Cancel();

    }

    /// <summary>
    /// Stops the skill, tells the main character the press is released, and returns the buddy to
    /// its `run` animation with the effect off.
    /// </summary>
    private void Cancel()
    {
        playBuddySkill = false;
        m_ingameManager.GetMainCharacter().SetBuddyBtnPress(playBuddySkill);
        if (curBuddy != null)
        {
            curBuddy.PlayAnimationByCharacterAniState("run");
            curBuddy.SetEffectBuddy(playBuddySkill);
        }
    }

    /// <summary>
    /// The first click starts a click-triggered skill if the gauge is above 0. Later clicks count
    /// only while `clickTime` is within the min–max window; for example, with a window of 0.2–1.5,
    /// a click at 0.1 is ignored and one at 0.8 is accepted. Each accepted click resets `clickTime`
    /// and notifies the click condition buff.
    /// </summary>
    private void OnClickBuddy()
    {
        // not able buddy
        if (checkAbleUseBuddySkill() == false)
            return;

        //click buddy need switch press to click.
        if (curTriggerCondition == ItemTableMgr.Ability_TriggerCondition.Behavior_Press)
        {
            Cancel();
        }

        // curtriggercondtion equal click and buddy onoff
        if (curTriggerCondition != ItemTableMgr.Ability_TriggerCondition.Behavior_Click)
            return;
        if (sp_img_buddyimg_On.gameObject.activeSelf == false)
            return;

        if (!playBuddySkill && useGuagevalue > 0)
        {
            playBuddySkill = true;
            m_ingameManager.GetMainCharacter().SetBuddyBtnClick(playBuddySkill);
            curBuddy.PlayAnimationByCharacterAniState("Action");
        }
        else if (abilityClickMinTime > clickTime || abilityClickMaxTime < clickTime)
        {
            return;
        }

        clickTime = 0;
        ((TomInGameManager)InGameManager.Instance).GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_Click, 0);
    }

    /// <summary>
    /// True only when a buddy was set up, its panel is visible and a buddy object exists.
    /// </summary>
    private bool checkAbleUseBuddySkill()
    {
        if (isBuddy == false)
            return false;

        if (sp_obj_Buddy.activeSelf == false)
            return false;

        if (curBuddy == null)
            return false;

        return true;
    }

    /// <summary>
    /// Toggles the buddy panel on change; `loop` calls it only when `isBuddy` is set.
    /// </summary>
    private void SetActiveBuddy(bool active)
    {
        if (sp_obj_Buddy.activeSelf != active)
        {
            sp_obj_Buddy.SetActive(active);
        }
    }

    #region buddy vars

    /// <summary>
    /// Static, so it is shared by all instances and readable through `IsBuddy` without a reference.
    /// </summary>
    private static bool isBuddy = false;

    private ATBuddy curBuddy = null;
    public static bool IsBuddy()
    {
        return isBuddy;
    }

    /// <summary>
    /// Static flag that the skill is running, readable through `PlayingBuddySkill`.
    /// </summary>
    private static bool playBuddySkill = false;
    public static bool PlayingBuddySkill()
    {
        return playBuddySkill;
    }

    /// <summary>
    /// Buddy gauge level, kept in 0–1 by `SetBuddyGuage`.
    /// </summary>
    private float useGuagevalue = 0f;
    /// <summary>
    /// True while the gauge must reach full before the skill can be used.
    /// </summary>
    private bool waitFullCharge = false;
    private ItemTableMgr.Ability_Effect curEffect = ItemTableMgr.Ability_Effect.None;
    private ItemTableMgr.Ability_TriggerCondition curTriggerCondition = ItemTableMgr.Ability_TriggerCondition.None;

    /// <summary>
    /// Seconds to charge from empty to full, set in `InitBuddy`.
    /// </summary>
    private float abilityChargeTime = 0f;
    /// <summary>
    /// Seconds for a running skill to drain a full gauge.
    /// </summary>
    private float abilityMaxTime = 0f;
    /// <summary>
    /// Bounds of the accepted click window, measured against `clickTime`.
    /// </summary>
    private float abilityClickMinTime = 0f;
    private float abilityClickMaxTime = 0f;
    /// <summary>
    /// Seconds since the last accepted click while a click skill runs; reset to 0 whenever the
    /// skill ends or a click is accepted.
    /// </summary>
    private float clickTime = 0f;

    #endregion

	#endregion

}
