/*
 * Drives the loading screen shown before a run and shows either a gold-map panel or a normal
 * episode panel. On activation it fills a random tip and starts the game either from a
 * friend-ranking callback or one frame later. For a normal episode, Set stores the episode info
 * and InfoInit fills the texts, quest progress, reward slots and map progress markers. In
 * InfoInit, GetPoint collects the point objects that SetCharIcon and OnMapPoint then use. loop
 * counts a minimum display time taken from config and cycles the loading text on a fixed interval.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using UnityEngine.UI;

public class StageInGameLoading : Stage
{
    /// <summary>
    /// Static flag read outside this class; SetInfo and the expiry of loop's timer set it, and
    /// OnStageActivated clears it.
    /// </summary>
    public static bool Get_SetTipTextTime = false;
    public Text sp_txt_ILoadingIndicator { get; set; }

    private EpisodeInfo m_ItemInfo;
    /// <summary>
    /// Minimum display time in seconds: the config value is scaled by 0.01, so a config value of
    /// 150 gives 1.5 seconds.
    /// </summary>
    private float MaxTime;
    private float NowTime;
    /// <summary>
    /// Set once a panel has been filled (SetGoldMapInfo or InfoInit); loop only advances NowTime
    /// while it is true.
    /// </summary>
    private bool TimerStart;
    /// <summary>
    /// Seconds each loading-text frame stays on screen before TextAnim moves to the next one.
    /// </summary>
    private float TextMaxTime = 0.6f;
    private float TextNowTime;

    public Text sp_txt_EpisodeNumber { get; set; }

    public Text sp_txt_EpisodeName { get; set; }

    public Text sp_txt_AchievementTitle { get; set; }

    public Text sp_txt_AchievementCount { get; set; }

    public Text sp_txt_AchievementMaxCount { get; set; }

    public Text sp_txt_HighscoreTitle { get; set; }

    public Text sp_txt_HighscoreCount { get; set; }

    public Text sp_txt_GetReswardItemTitle { get; set; }

    public Text sp_txt_DetailSeeRewardBtnTitle { get; set; }

    public Button sp_btn_DetailSeeReward { get; set; }

    public GameObject sp_obj_RewardItem01 { get; set; }
    public GameObject sp_obj_RewardItem02 { get; set; }
    public GameObject sp_obj_RewardItem03 { get; set; }
    public Image sp_img_ItemFrame01 { get; set; }

    public Image sp_img_ItemFrame02 { get; set; }

    public Image sp_img_ItemFrame03 { get; set; }

    public Image sp_img_ItemIcon01 { get; set; }

    public Image sp_img_ItemIcon02 { get; set; }

    public Image sp_img_ItemIcon03 { get; set; }

    public Image sp_img_charIcon01 { get; set; }

    public Image sp_img_charIcon02 { get; set; }

    public Image sp_img_charIcon03 { get; set; }
    public Image sp_img_ArrowcharIcon { get; set; }
    public GameObject sp_obj_ArrowObj { get; set; }
    public GameObject sp_obj_ArrowBest { get; set; }

    #region 에피소드 배경오브젝트
    public GameObject sp_obj_Episord1_candy { get; set; }
    public GameObject sp_obj_Episord2_candy_ice { get; set; }
    public GameObject sp_obj_Episord3_Icekingdom { get; set; }
    public GameObject sp_obj_Episord4_ice_Mt { get; set; }
    public GameObject sp_obj_Episord5_Mountain { get; set; }
    public GameObject sp_obj_Episord6_Mt_Nighto { get; set; }
    public GameObject sp_obj_Episord7_Nighto { get; set; }
    public GameObject sp_obj_Episord8_Nighto_BMO { get; set; }
    public GameObject sp_obj_Episord9_BMO { get; set; }
    #endregion
    private List<GameObject> m_RewardItemList = new List<GameObject>();
    private List<Image> m_ItemFrameList = new List<Image>();
    private List<Image> m_ItemIconList = new List<Image>();
    private List<Image> m_CharIconList = new List<Image>();
    private List<GameObject> m_EpisordList = new List<GameObject>();
    /// <summary>
    /// Filled by GetPoint from the selected episode background, with one entry per map point that
    /// has an "on" object, in child order; OnMapPoint uses list positions as progress indices.
    /// </summary>
    private List<GameObject> m_OnMapPoint = new List<GameObject>();
    /// <summary>
    /// Character-head images on large map points; GetPoint appends to it and SetCharIcon gives
    /// every entry the current character's icon.
    /// </summary>
    private List<Image> m_MainCharacterIcon = new List<Image>();
    private List<string> m_TextAnim = new List<string>();

    private int LoadingIndex;

    /// <summary>
    /// Localization ids for loading tips start at MinNumber; SetInfo picks its random id upward
    /// from here.
    /// </summary>
    private const int MinNumber = 60000;
    private const int MaxNumber = 69999;

    public Text sp_txt_Tip { get; set; }


    public Text sp_txt_MapFeatureTitle { get; set; }

    public Text sp_txt_MapFeatureInfo { get; set; }

    public Text sp_txt_LimitedMattertTitle { get; set; }

    public Text sp_txt_LimitedMattertInfo { get; set; }

    public Text sp_txt_GoldMapName { get; set; }

    public GameObject sp_obj_GoldMap { get; set; }

    public GameObject sp_obj_NomalMap { get; set; }


    public override void init()
    {
        m_EpisordList.Add(sp_obj_Episord1_candy);
        m_EpisordList.Add(sp_obj_Episord2_candy_ice);
        m_EpisordList.Add(sp_obj_Episord3_Icekingdom);
        m_EpisordList.Add(sp_obj_Episord4_ice_Mt);
        m_EpisordList.Add(sp_obj_Episord5_Mountain);
        m_EpisordList.Add(sp_obj_Episord6_Mt_Nighto);
        m_EpisordList.Add(sp_obj_Episord7_Nighto);
        m_EpisordList.Add(sp_obj_Episord8_Nighto_BMO);
        m_EpisordList.Add(sp_obj_Episord9_BMO);
        // Slots are added in reverse, so index 0 of the reward, frame, icon and character-icon
        // lists is the third scene slot; BestRewardUIset uses the same index i across all four
        // lists.
        m_RewardItemList.Add(sp_obj_RewardItem03);
        m_RewardItemList.Add(sp_obj_RewardItem02);
        m_RewardItemList.Add(sp_obj_RewardItem01);

        m_ItemFrameList.Add(sp_img_ItemFrame03);
        m_ItemFrameList.Add(sp_img_ItemFrame02);
        m_ItemFrameList.Add(sp_img_ItemFrame01);

        m_ItemIconList.Add(sp_img_ItemIcon03);
        m_ItemIconList.Add(sp_img_ItemIcon02);
        m_ItemIconList.Add(sp_img_ItemIcon01);

        m_CharIconList.Add(sp_img_charIcon03);
        m_CharIconList.Add(sp_img_charIcon02);
        m_CharIconList.Add(sp_img_charIcon01);

        m_TextAnim.Add("Loading");
        m_TextAnim.Add("Loading.");
        m_TextAnim.Add("Loading..");
        m_TextAnim.Add("Loading...");
        // Stays hidden because InfoInit writes both the clear count and the total into
        // sp_txt_AchievementCount.
        sp_txt_AchievementMaxCount.gameObject.SetActive(false);
        LocalInit();
    }

    public override void OnStageActivated()
    {
        // Restarts the dots animation at its first frame each time the stage is shown.
        LoadingIndex = 0;
        sp_txt_ILoadingIndicator.text = m_TextAnim[LoadingIndex];
        SetInfo(MaxNumber);
        // Online, on this build type and not on a gold map, the game is started from the ranking
        // callback only when that request succeeds; in every other case the coroutine starts it
        // after one frame.
        if (MonoSingleton<PlayerDataMgr>.instance.OnlineMode && 
            GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao &&
            !MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            MonoSingleton<PlayerDataMgr>.instance.GetFriendRanking(MonoSingleton<PlayerData>.instance.CurEpisodeID,
    RankingTableMgr.RankingRewardType.Daily,
    (pPacket, bSuccess) =>
    {
        if (bSuccess)
        {
            StageAdventureRunLobby.m_StartGame_Handler();
        }
        else
        {
        }
    }, false);
        }
        else
        {
            StartCoroutine(waitForReadyingForStartGame());
        }

        // The gold-map check is repeated here to pick the visible panel; the two panels are set to
        // opposite states, so one of them is active.
        bool isGoldMap = MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(MonoSingleton<PlayerData>.instance.CurEpisodeID);
        sp_obj_GoldMap.SetActive(isGoldMap);
        sp_obj_NomalMap.SetActive(!isGoldMap);

        if (isGoldMap)
        {
            SetGoldMapInfo();
        }
        else
        {
            Set(MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID));
        }
        // Cleared after SetInfo set it, so after activation the flag turns true again when loop's
        // timer expires.
        Get_SetTipTextTime = false;
        MaxTime = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("InGameLoadingStageLeastTime") * 0.01f;
        BuildUI.Instance.SetCanvasSortOder(gameObject.name,false);
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
    }

    private System.Collections.IEnumerator waitForReadyingForStartGame()
    {
        // Yields one frame before starting the game.
        yield return null;
        StageAdventureRunLobby.m_StartGame_Handler();
    }

    public override void loop()
    {
        base.loop();
        // When NowTime reaches MaxTime the timer resets, stops and raises Get_SetTipTextTime;
        // TextAnim runs on every frame whether or not the timer is on.
        if (TimerStart)
        {
            if (NowTime < MaxTime)
            {
                NowTime += Time.deltaTime;
            }
            else
            {
                NowTime = 0;
                TimerStart = false;
                Get_SetTipTextTime = true;
            }
        }
        TextAnim();
    }

    private void SetGoldMapInfo()
    {
        EpisodeInfo info = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID);
        if (info != null)
        {
            sp_txt_MapFeatureInfo.text = SetString(info.Description1);
            sp_txt_LimitedMattertInfo.text = SetString(info.Description2);
            sp_txt_GoldMapName.text = info.Name;
            TimerStart = true;
        }
    }

    /// <summary>
    /// Splits on newlines and prefixes each piece with a fixed rich-text arrow marker, ending each
    /// piece with a newline; "A\nB" becomes marker+A, newline, marker+B, newline.
    /// </summary>
    private string SetString(string str)
    {
        string a = "<color=#401F0AFF><size=18>▶</size></color>";
        string resultStr;
        string[] strList; 
        strList = str.Split('\n');
        resultStr = string.Empty;
        for (int i = 0; i < strList.Length; i++)
        {
            resultStr = resultStr + a + strList[i] + "\n";
        }
        return resultStr;

    }

    /// <summary>
    /// Chooses a random tip id from MinNumber upward based on how many tips are loaded; with no
    /// tips the tip text is set empty.
    /// </summary>
    private void SetInfo(int max)
    {
        int localCount;
        localCount = LocalizationMgr.LoadingTipLocalization.Count;
        string text;
        text = string.Empty;

        if (localCount != 0)
        {
            int random;
            random = UnityEngine.Random.Range(MinNumber, MinNumber + localCount - 1);
            text = LocalizationMgr.GetMessage(random);
        }

        sp_txt_Tip.text = text;
        Get_SetTipTextTime = true;
    }

    private void TextAnim()
    {
        // Adds frame time until it reaches TextMaxTime, then moves to the next text and wraps
        // after the last, so the text cycles through "Loading" followed by zero to three dots.
        if (TextNowTime < TextMaxTime)
        {
            TextNowTime += Time.deltaTime;
        }
        else
        {
            TextNowTime = 0;
            LoadingIndex++;
            if (LoadingIndex >= m_TextAnim.Count)
            {
                LoadingIndex = 0;
            }
            sp_txt_ILoadingIndicator.text = m_TextAnim[LoadingIndex];
        }
    }

    private void LocalInit()
    {
        sp_txt_AchievementTitle.text = LocalizationMgr.GetMessage(10701);
        sp_txt_HighscoreTitle.text = LocalizationMgr.GetMessage(10702);
        sp_txt_GetReswardItemTitle.text = LocalizationMgr.GetMessage(10703);
        sp_txt_DetailSeeRewardBtnTitle.text = LocalizationMgr.GetMessage(10704);
        // The map feature and limited-matter titles are localized only when the client version is
        // 4 or higher.
        if (GameDefine.Version_Client >= 4)
        {
            sp_txt_MapFeatureTitle.text = LocalizationMgr.GetMessage(10941);
            sp_txt_LimitedMattertTitle.text = LocalizationMgr.GetMessage(10942);
        }
    }

    /// <summary>
    /// Stores the episode and activates the object before InfoInit fills the normal panel; InfoInit
    /// skips all filling when sp_txt_EpisodeNumber is not bound.
    /// </summary>
    public void Set(EpisodeInfo info)
    {
        m_ItemInfo = info;
        gameObject.SetActive(true);
        InfoInit();
    }

    /// <summary>
    /// Clears the tip text each time this object is disabled.
    /// </summary>
    private void OnDisable()
    {
        if (sp_txt_Tip != null)
        {
            sp_txt_Tip.text = string.Empty;
        }
    }

    public int GetMapId()
    {
        return m_ItemInfo.Id;
    }
    // 에피소드 달성모드
    public void PercentQuastController()
    {
        int i = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByAchieveEpisode(m_ItemInfo.Id);
    }

    /// <summary>
    /// Activates only the background whose 1-based position equals EpisodeId; an id outside 1 to
    /// the background count leaves every background inactive.
    /// </summary>
    private void SetEpisodeMapOn(int EpisodeId)
    {
        for (int i = 0; i < m_EpisordList.Count; i++)
        {
            if (EpisodeId - 1 == i)
            {
                m_EpisordList[i].gameObject.SetActive(true);
            }
            else
            {
                m_EpisordList[i].gameObject.SetActive(false);
            }
        }
    }

    private void InfoInit()
    {
        if (sp_txt_EpisodeNumber != null)
        {
            string title = LocalizationMgr.GetMessage(10700, m_ItemInfo.Id);
            sp_txt_EpisodeNumber.text = title;
            sp_txt_EpisodeName.text = m_ItemInfo.Name;

            int maxEpMisCount = MonoSingleton<QuestTableMgr>.instance.GetQuestListByEpisode(m_ItemInfo.Id).Count;
            int c = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByEpisode(m_ItemInfo.Id);
            // Shown as clear count, slash, total, e.g. 3 cleared of 10 quests gives "3 /  10".
            sp_txt_AchievementCount.text = c.ToString() + " /  " + maxEpMisCount.ToString();
            SetEpisodeMapOn(m_ItemInfo.Id);
            PercentQuastController();
            BestRewardUIset();

            string episodeBestScore = MonoSingleton<PlayerData>.instance.GetMyEpisodeBestScore(m_ItemInfo.Id);
            // A best score of "-" means none and is shown unchanged; otherwise it is parsed and
            // grouped by thousands, e.g. "1234567" becomes "1,234,567" with the separator of the
            // current culture.
            sp_txt_HighscoreCount.text = (episodeBestScore != "-") ? string.Format("{0:#,##0}", long.Parse(episodeBestScore)).ToString() : "-";

            // GetPoint must run before SetCharIcon and OnMapPoint because it fills the point and
            // icon lists they read.
            GetPoint();
            SetCharIcon();
            OnMapPoint();
            // GetPoint reparents the arrows while keeping their world transform, which can change
            // their local scale, so their scale is reset to one here.
            sp_obj_ArrowBest.transform.localScale = Vector3.one;
            sp_obj_ArrowObj.transform.localScale = Vector3.one;
            sp_txt_EpisodeName.transform.localScale = Vector3.one;
            TimerStart = true;
        }
    }

    private void BestRewardUIset()
    {
        // Slots past the episode's BestRewardItem count are hidden.
        for (int i = 0; i < m_RewardItemList.Count; ++i)
        {
            if (i < m_ItemInfo.BestRewardItem.Length)
            {
                // Item data is looked up for every filled slot; ids from 150001 up to 200000 take
                // the character-icon branch, and all other ids take the framed item branch.
                ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ItemInfo.BestRewardItem[i]);
                // 캐릭터 일때.
                if (m_ItemInfo.BestRewardItem[i] >= 150001 && m_ItemInfo.BestRewardItem[i] < 200001)
                {
                    m_CharIconList[i].gameObject.SetActive(true);
                    m_ItemFrameList[i].gameObject.SetActive(false);
                    m_CharIconList[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
                }
                else
                {
                    m_ItemFrameList[i].gameObject.SetActive(true);
                    m_CharIconList[i].gameObject.SetActive(false);
                    // Cash items use a fixed sprite, Stamina items append "_102x102" to the icon
                    // name, and StaminaPoint and all other types use the icon name unchanged.
                    if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.StaminaPoint)
                    {
                        m_ItemIconList[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
                    }
                    else if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Cash)
                    {
                        m_ItemIconList[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite("icon_dia_102x102");
                    }
                    else if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Stamina)
                    {
                        m_ItemIconList[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon + "_102x102");
                    }
                    else
                    {
                        m_ItemIconList[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
                    }
                    // 아이템 색깔을 지정하고 아이콘을 지정한다.
                    StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemInfo.Grade, m_ItemFrameList[i], null);
                }
                m_RewardItemList[i].SetActive(true);
            }
            else
            {
                m_RewardItemList[i].SetActive(false);
            }
        }
    }

    private void GetPoint()
    {
        int id;
        // An id outside 1 to the background count falls back to the first background, e.g. id 12
        // with 9 backgrounds uses index 0.
        if (m_ItemInfo.Id <= m_EpisordList.Count && m_ItemInfo.Id > 0)
        {
            id = m_ItemInfo.Id - 1;
        }
        else
        {
            id = 0;
        }

        m_OnMapPoint.Clear();

        // Walks the direct children of the MapPoint node. A large point adds its "on" image and
        // its character-head image, and any other child adds its "On" child if it has one.
        // Children with neither are skipped.
        Transform MainT = m_EpisordList[id].transform.FindChild("MapLine/Map_road_line2/MapPoint");
        foreach (Transform a in MainT)
        {
            if (a.gameObject.name.Contains("Large_Points"))
            {
                m_OnMapPoint.Add(a.FindChild("Image_LPoint_on").gameObject);
                m_MainCharacterIcon.Add(a.FindChild("Image_LPoint_on/Icon_CharHead/Image_Char").GetComponent<Image>());
            }
            else if (a.FindChild("On") != null)
            {
                m_OnMapPoint.Add(a.FindChild("On").gameObject);
            }
        }
        // Both arrows are moved under the point container, so OnMapPoint can place them using each
        // point's local position in the same space.
        sp_obj_ArrowBest.transform.SetParent(MainT);
        sp_obj_ArrowObj.transform.SetParent(MainT);
    }
    private void SetCharIcon()
    {
        // The current character's original kind selects a string-config key for the icon sprite;
        // the default case uses the same key as the first case.
        int CharID = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
        ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(CharID);

        string IconName = string.Empty;
        switch (item.OriginalCharacterName)
        {
            case ItemTableMgr.OriginalCharacter.Finn:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFinn");
                break;
            case ItemTableMgr.OriginalCharacter.Jake:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconJake");
                break;
            case ItemTableMgr.OriginalCharacter.burble:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconBubble");
                break;
            case ItemTableMgr.OriginalCharacter.Marceline:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconMarceline");
                break;
            case ItemTableMgr.OriginalCharacter.flameprincess:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFlame");
                break;
            case ItemTableMgr.OriginalCharacter.lemongrab:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconLemongrab");
                break;
            case ItemTableMgr.OriginalCharacter.Fionna:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFionna");
                break;
            default:
                IconName = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFinn");
                break;
        }

        sp_img_ArrowcharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(IconName);
        for (int i = 0; i < m_MainCharacterIcon.Count; i++)
        {
            m_MainCharacterIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(IconName);
        }

    }

    private void OnMapPoint()
    {
        // Index of the last point left active; every point after it is hidden at the end of this
        // method.
        int lastOnMapPoint = 0;
        // 맵에서 로컬 스테이지 제거로 인해 episode 번호로 검색하게 변경
        string[] MapList = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeMapNames(m_ItemInfo.Id, false);

        float allDistance = 0;
        for (int i = 0; i < MapList.Length; i++)
        {
            allDistance += PlatformPoolManager.GetPlatformDistance(MapList[i]);
        }

        PlayerData.EpisodeBestScore playerBest = MonoSingleton<PlayerData>.instance.GetMyEpisodeDistance(m_ItemInfo.Id);
        float result = 0;
        float lastDistance = 0;
        float longestDistance = 0;
        Vector3 curSet = new Vector3();
        Vector3 bestSet = new Vector3();
        if (playerBest != null)
        {
            lastDistance = playerBest.LastDistance;
            // The longest distance is used as a point index and clamped to the last point when the
            // point count is smaller, e.g. 8 points and a stored value of 12 gives 7.
            longestDistance = m_OnMapPoint.Count < playerBest.LongestDistance ? m_OnMapPoint.Count - 1 : playerBest.LongestDistance;
        }

        // While the episode's achieve quest with a target of at most 1 is not yet reached, an
        // index sitting on the final point moves back one, e.g. 7 becomes 6 with 8 points.
        List<QuestInfo> questList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByEpisode(m_ItemInfo.Id);
        for (int i = 0; i < questList.Count; ++i)
        {
            if (questList[i].Postcondition.Type == QuestTableMgr.PostconditionType.Achieve_Episode && questList[i].Postcondition.EpisodeId == m_ItemInfo.Id)
            {
                PlayerData.UserQuest userQuest = MonoSingleton<PlayerData>.instance.GetQuestData(questList[i].Id);
                if (userQuest != null && userQuest.Value < questList[i].Postcondition.Value && questList[i].Postcondition.Value <= 1)
                {
                    longestDistance = (m_OnMapPoint.Count  - 1 == longestDistance) ? longestDistance - 1 : longestDistance;
                    break;
                }
            }
        }
        // Activates points in order up to the first index at or past longestDistance and places
        // both arrows above that point's parent there. The offset is 50, or 20 on the last point,
        // and the best arrow sits 35 units above the current one.
        for (int i = 0; i < m_OnMapPoint.Count; i++)
        {
            result += allDistance / m_OnMapPoint.Count;
            m_OnMapPoint[i].SetActive(true);
            if (i >= longestDistance)
            {
                lastOnMapPoint = i;
                bestSet = m_OnMapPoint[i].transform.parent.transform.localPosition;
                curSet = m_OnMapPoint[i].transform.parent.transform.localPosition;

                int setY = 50;

                // 마지막 포인트 일 경우.
                if (i >= m_OnMapPoint.Count - 1)
                {
                    setY = 20;
                }

                bestSet.y += setY + 35;
                curSet.y += setY;
                sp_obj_ArrowBest.transform.localPosition = bestSet;
                sp_obj_ArrowObj.transform.localPosition = curSet;
                break;
            }
        }

        // Hides every point after the one holding the arrows, e.g. with the arrows on point 3 of
        // 8, points 4 to 7 are turned off.
        for (int i = lastOnMapPoint + 1; i < m_OnMapPoint.Count; i++)
        {
            m_OnMapPoint[i].SetActive(false);
        }
    }
}
