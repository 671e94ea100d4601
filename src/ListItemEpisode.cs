/*
 * Drives one episode row of the episode list. Set stores the EpisodeInfo, and init keeps only that
 * episode's map art, gathers the reward widgets and calls InfoInit. InfoInit fills texts, the lock
 * state and the reward slots from the quest, item and player tables. It also collects the map's
 * path points once (GetPoint), puts the current character's head on them (SetCharIcon), and lights
 * points up to the player's longest reached distance with two arrow markers (OnMapPoint). Set must
 * run before init because both read the stored info; later Set calls refresh the row at once.
 */
using System.Collections.Generic;
using UnityEngine;
using RennoTro;
using UnityEngine.UI;
using System.Linq;

public class ListItemEpisode : ListItem
{
    [HideInInspector]
    public Text sp_txt_EpisodeNumber { get; set; }
    [HideInInspector]
    public Text sp_txt_EpisodeName { get; set; }
    [HideInInspector]
    public Text sp_txt_AchievementTitle { get; set; }
    [HideInInspector]
    public Text sp_txt_AchievementCount { get; set; }
    [HideInInspector]
    public Text sp_txt_AchievementMaxCount { get; set; }
    [HideInInspector]
    public Text sp_txt_HighscoreTitle { get; set; }
    [HideInInspector]
    public Text sp_txt_HighscoreCount { get; set; }
    [HideInInspector]
    public Text sp_txt_GetReswardItemTitle { get; set; }
    [HideInInspector]
    public Text sp_txt_DetailSeeRewardBtnTitle { get; set; }
    [HideInInspector]
    public Button sp_btn_DetailSeeReward { get; set; }
    [HideInInspector]
    public GameObject sp_obj_RewardItem01 { get; set; }
    [HideInInspector]
    public GameObject sp_obj_RewardItem02 { get; set; }
    [HideInInspector]
    public GameObject sp_obj_RewardItem03 { get; set; }

    [HideInInspector]
    public Image sp_img_ItemFrame01 { get; set; }
    [HideInInspector]
    public Image sp_img_ItemFrame02 { get; set; }
    [HideInInspector]
    public Image sp_img_ItemFrame03 { get; set; }

    [HideInInspector]
    public Image sp_img_ItemIcon01 { get; set; }
    [HideInInspector]
    public Image sp_img_ItemIcon02 { get; set; }
    [HideInInspector]
    public Image sp_img_ItemIcon03 { get; set; }

    [HideInInspector]
    public Image sp_img_charIcon01 { get; set; }
    [HideInInspector]
    public Image sp_img_charIcon02 { get; set; }
    [HideInInspector]
    public Image sp_img_charIcon03 { get; set; }

    [HideInInspector]
    public GameObject sp_obj_Lock { get; set; }
    [HideInInspector]
    public Text sp_txt_OpenInfo { get; set; }
    [HideInInspector]
    public Text sp_txt_CurrentCount { get; set; }

    //Map
    [HideInInspector]
    public Image sp_img_ArrowcharIcon {get;set;}

    [HideInInspector]
    public GameObject sp_obj_ArrowObj {get;set;}
    [HideInInspector]
    public GameObject sp_obj_ArrowBest {get;set;}

    [HideInInspector]
    public GameObject sp_obj_Episord1_candy {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord2_candy_ice {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord3_Icekingdom {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord4_ice_Mt {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord5_Mountain {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord6_Mt_Nighto {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord7_Nighto {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord8_Nighto_BMO {get;set;}
    [HideInInspector]
    public GameObject sp_obj_Episord9_BMO {get;set;}

    /// <summary>
    /// Episode shown by this row. Set assigns it, and init, InfoInit and the click handlers read
    /// it, so it must be non-null before init runs.
    /// </summary>
    EpisodeInfo m_ItemInfo;
    /// <summary>
    /// The four slot lists share indices and are filled in reverse (03, 02, 01) in init, so index 0
    /// always refers to slot 03.
    /// </summary>
    List<GameObject> m_RewardItemList = new List<GameObject>();
    List<Image> m_ItemFrameList = new List<Image>();
    List<Image> m_ItemIconList = new List<Image>();
    List<Image> m_CharIconList = new List<Image>();
    /// <summary>
    /// Nine map backgrounds, indexed by episode Id - 1. After init with info present, only the
    /// current episode's entry remains; every other entry is destroyed and set to null.
    /// </summary>
    List<GameObject> m_EpisordList = new List<GameObject>();
    /// <summary>
    /// Lit-state objects of the map's path points, in hierarchy order. m_MainCharacterIcon holds
    /// the head image of each large point. GetPoint fills both only once.
    /// </summary>
    List<GameObject> m_OnMapPoint = new List<GameObject>();
    List<Image> m_MainCharacterIcon = new List<Image>();

    /// <summary>
    /// False until the first Set. The first Set only stores the info because init calls InfoInit
    /// itself; later Set calls refresh immediately.
    /// </summary>
    bool alreadySettedOnce = false;

    public override void init()
    {
        sp_txt_AchievementMaxCount.gameObject.SetActive(false);

        m_EpisordList.Add(sp_obj_Episord1_candy);
        m_EpisordList.Add(sp_obj_Episord2_candy_ice);
        m_EpisordList.Add(sp_obj_Episord3_Icekingdom);
        m_EpisordList.Add(sp_obj_Episord4_ice_Mt);
        m_EpisordList.Add(sp_obj_Episord5_Mountain);
        m_EpisordList.Add(sp_obj_Episord6_Mt_Nighto);
        m_EpisordList.Add(sp_obj_Episord7_Nighto);
        m_EpisordList.Add(sp_obj_Episord8_Nighto_BMO);
        m_EpisordList.Add(sp_obj_Episord9_BMO);

        // Without info, no map is removed. With info, every map except index Id - 1 is destroyed;
        // for example, Id 3 keeps only sp_obj_Episord3_Icekingdom.
        if (m_ItemInfo != null)
        {
            for (int i = 0; i < m_EpisordList.Count; i++)
            {
                if (i != m_ItemInfo.Id - 1)
                {
                    GameObject obj = m_EpisordList[i];
                    m_EpisordList[i] = null;
                    Object.DestroyImmediate(obj);
                }
            }
        }
        // Because of the reverse order, the first best reward goes to slot 03. With two rewards,
        // slots 03 and 02 show and slot 01 is hidden.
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

        // LocalInit sets only episode-independent titles, while InfoInit needs m_ItemInfo.
        InfoInit();
        LocalInit();
    }

    public override void OnListItemActivated()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Image_ListItemEpisode":
                // A row whose lock object SetLock turned on ignores the click.
                if (sp_obj_Lock.activeSelf)
                    return;
                // Stores the chosen episode in player data and closes the current popup. It then
                // opens the adventure lobby, unless the static return flag is set or the lobby is
                // already the current popup.
                MonoSingleton<PlayerData>.instance.CurEpisodeID = m_ItemInfo.Id;
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
                if (StageEpisodeMapAdv.returnStageAdventureRun == false && MonoSingleton<StageMgr>.instance.CurPopupName != "StageAdventureRunLobby")
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobby", null, (str) => { }, false);
                }
                break;
            case "sp_btn_DetailSeeReward":
                // Resolves each drop item id to its ItemInfo in list order. The list goes to the
                // static reward popup delegate only when it has entries and the delegate is
                // assigned.
                var ee = new List<ItemInfo>();
                for (int i = 0; i < m_ItemInfo.DropItemList.Count; i++)
                {
                    ee.Add(MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ItemInfo.DropItemList[i]));
                }
                if (ee != null && ee.Count > 0 && StageEpisodeMapAdv.m_OpenRewardPopup != null)
                {
                    StageEpisodeMapAdv.m_OpenRewardPopup(ee);
                }
                break;
        }
    }
    // 번역 대상 문자열 초기화
    private void LocalInit()
    {
        // Message ids 10701 to 10704 are fixed titles that do not depend on the episode, so they
        // are set once from init.
        sp_txt_AchievementTitle.text = LocalizationMgr.GetMessage(10701);
        sp_txt_HighscoreTitle.text = LocalizationMgr.GetMessage(10702);
        sp_txt_GetReswardItemTitle.text = LocalizationMgr.GetMessage(10703);
        sp_txt_DetailSeeRewardBtnTitle.text = LocalizationMgr.GetMessage(10704);
    }

    public void Set(EpisodeInfo info)
    {
        m_ItemInfo = info;
        if (alreadySettedOnce)
        {
            InfoInit();
        }
        alreadySettedOnce = true;
    }
    public void Clear()
    {
        // Only hides the row. The stored info and collected map points are kept, so a later Set
        // reuses them.
        gameObject.SetActive(false);
    }
    public int GetMapId()
    {
        return m_ItemInfo.Id;
    }
    public void PercentQuastController()
    {
        var EpisoBestCount = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByAchieveEpisode(m_ItemInfo.Id);
    }

    private void SetEpisodeMapOn(int EpisodeId)
    {
        // Activates the map at index EpisodeId - 1. An Id outside 1 to 9 matches no index and
        // changes nothing.
        for (int i = 0; i < m_EpisordList.Count; i++)
        {
            if (EpisodeId - 1 == i)
            {
                m_EpisordList[i].gameObject.SetActive(true);
                break;
            }
        }
    }


    private void InfoInit()
    {
        // The whole refresh is skipped when the number text is not bound.
        if (sp_txt_EpisodeNumber != null)
        {
            var EpisodeNumber = LocalizationMgr.GetMessage(10700, new object[] { m_ItemInfo.Id });
            sp_txt_EpisodeNumber.text = EpisodeNumber;
            sp_txt_EpisodeName.text = m_ItemInfo.Name;
            int totalEpisoAchivmentCount = MonoSingleton<QuestTableMgr>.instance.GetQuestListByEpisode(m_ItemInfo.Id).Count;
            int epiAchivCount = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByEpisode(m_ItemInfo.Id);
            // Shows cleared quests over total quests of this episode; for example, 4 cleared of 12
            // gives "4 /  12".
            sp_txt_AchievementCount.text = epiAchivCount + " /  " + totalEpisoAchivmentCount;
            SetEpisodeMapOn(m_ItemInfo.Id);
            PercentQuastController();
            SetLock();
            BestRewardUIset();
            var myScore = MonoSingleton<PlayerData>.instance.GetMyEpisodeBestScore(m_ItemInfo.Id);
            // The score string is "-" for no record, shown as is, or a whole number parsed as long
            // and grouped with the current culture; for example, "1234567" becomes "1,234,567"
            // with comma grouping.
            sp_txt_HighscoreCount.text = myScore != "-" ? string.Format("{0:#,##0}", long.Parse(myScore)) : "-";
            // Points are gathered only on the first refresh because GetPoint appends to the lists
            // and reparents the arrows. Repeating it would duplicate entries.
            if (m_OnMapPoint.Count <= 0)
            {
                GetPoint();
            }
            SetCharIcon();
            OnMapPoint();
        }
    }

    private void SetLock()
    {
        // The first episode, and any Id below it, is never locked.
        if (m_ItemInfo.Id <= 1)
        {
            sp_obj_Lock.SetActive(false);
            return;
        }

        EpisodeInfo before = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(m_ItemInfo.Id - 1);
        int MaxAchievmentCount = before.AchievementMaxCount;
        int clearCount = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByEpisode(before.Id);
        // The previous episode's open conditions count as met only if there is at least one and
        // every condition quest found in the table has player progress at or above its required
        // value. A missing player record fails the check; a quest id absent from the table is
        // skipped.
        bool isNextPlatformOpen = (before.OpenCondition.Length > 0) ? true : false;
        for (int i = 0; i < before.OpenCondition.Length; i++)
        {
            QuestInfo questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(before.OpenCondition[i]);
            if (questInfo != null)
            {
                PlayerData.UserQuest user = MonoSingleton<PlayerData>.instance.GetQuestData(questInfo.Id);
                if (user == null || user.Value < questInfo.Postcondition.Value)
                {
                    isNextPlatformOpen = false;
                    break;
                }
            }
        }

        // Locked only when the previous episode's quests are not all cleared and its open
        // conditions are not met. For example, previous max 10, 7 cleared and no conditions gives
        // a locked row showing the previous Id and 10 in the open info, and 7 as the current
        // count.
        if (MaxAchievmentCount > clearCount && !isNextPlatformOpen)
        {
            sp_obj_Lock.SetActive(true);
            sp_txt_OpenInfo.text = LocalizationMgr.GetMessage(10706, new object[] { before.Id, MaxAchievmentCount });
            sp_txt_OpenInfo.text += "\n" + LocalizationMgr.GetMessage(10708, new object[] { before.Id });
            sp_txt_CurrentCount.text = LocalizationMgr.GetMessage(10707, new object[] { clearCount });
        }
        else
        {
            sp_obj_Lock.SetActive(false);
        }
    }

    private void BestRewardUIset()
    {
        // Walks the three slots in list order. Slot i shows BestRewardItem[i] when that entry
        // exists; otherwise the slot is hidden.
        for (int i = 0; i < m_RewardItemList.Count; i++)
        {
            if (i < m_ItemInfo.BestRewardItem.Length)
            {
                ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ItemInfo.BestRewardItem[i]);
                // The range test covers ids 150001 through 200000 inclusive. Such rewards hide the
                // item frame and show only the character image.
                if (m_ItemInfo.BestRewardItem[i] >= 150001 && m_ItemInfo.BestRewardItem[i] < 200001)
                {   // 일니 종류 캐릭터 아이콘 일경우.
                    m_CharIconList[i].gameObject.SetActive(true);
                    m_ItemFrameList[i].gameObject.SetActive(false);
                    m_CharIconList[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemInfo.Icon);
                }
                else
                {
                    m_ItemFrameList[i].gameObject.SetActive(true);
                    m_CharIconList[i].gameObject.SetActive(false);

                    // Cash items use one fixed sprite whatever their Icon is. Stamina adds a size
                    // suffix to Icon, and all other types use Icon directly.
                    if (itemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Resource)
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
                    // Only framed items get their frame colored by grade.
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
        // An Id outside 1 to the map count falls back to the first map index.
        int ID = (m_ItemInfo.Id <= m_EpisordList.Count && m_ItemInfo.Id > 0) ? m_ItemInfo.Id - 1 : 0;
        // The point container is found by a fixed path under the map. Both arrows are moved into
        // it afterwards so their local positions share the points' space.
        Transform PointParent = m_EpisordList[ID].transform.Find("MapLine/Map_road_line2/MapPoint");
        foreach (Transform child in PointParent)
        {
            // Large points add their lit image and the character head inside it; other points add
            // their child named On. The order follows sibling order, which OnMapPoint treats as
            // progress order.
            if (child.gameObject.name.Contains("Large_Points"))
            {
                m_OnMapPoint.Add(child.Find("Image_LPoint_on").gameObject);
                m_MainCharacterIcon.Add(child.Find("Image_LPoint_on/Icon_CharHead/Image_Char").GetComponent<Image>());
            }
            else
                m_OnMapPoint.Add(child.Find("On").gameObject);
        }
        sp_obj_ArrowBest.transform.SetParent(PointParent);
        sp_obj_ArrowObj.transform.SetParent(PointParent);
    }


    private void SetCharIcon()
    {
        int CurChaID = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
        ItemInfo curChar = MonoSingleton<ItemTableMgr>.instance.GetItemData(CurChaID);

        var MainCharacterIcon = string.Empty;
        // Each listed original character maps to its own string config key naming the head sprite.
        // Any other value falls back to the Finn key.
        switch (curChar.OriginalCharacterName)
        {
            case ItemTableMgr.OriginalCharacter.Finn:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFinn");
                break;
            case ItemTableMgr.OriginalCharacter.Jake:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconJake");
                break;
            case ItemTableMgr.OriginalCharacter.burble:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconBubble");
                break;
            case ItemTableMgr.OriginalCharacter.Marceline:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconMarceline");
                break;
            case ItemTableMgr.OriginalCharacter.flameprincess:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFlame");
                break;
            case ItemTableMgr.OriginalCharacter.lemongrab:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconLemongrab");
                break;
            case ItemTableMgr.OriginalCharacter.Fionna:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFionna");
                break;
            default:
                MainCharacterIcon = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFinn");
                break;
        }

        sp_img_ArrowcharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MainCharacterIcon);

        // The same sprite goes on the arrow and on the head of every large point.
        for (int i = 0; i < m_MainCharacterIcon.Count; i++)
        {
            m_MainCharacterIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(MainCharacterIcon);
        }
    }


    private void OnMapPoint()
    {
        int MaxDistance = 0;
        string[] names = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeMapNames(m_ItemInfo.Id,false);
        float MapDistance = 0;
        for (int i = 0; i < names.Length - 1; i++)
        {
            MapDistance += PlatformPoolManager.GetPlatformDistance(names[i]);
        }

        PlayerData.EpisodeBestScore bestScore = MonoSingleton<PlayerData>.instance.GetMyEpisodeDistance(m_ItemInfo.Id);
        float Distance = 0;
        float LastDistacen = 0;
        float LongestDin = 0;
        bool isLastAchievement = false;
        Vector3 tempLongestPos = new Vector3();
        Vector3 tempLastPos = new Vector3();
        // With no record, the target index stays 0, so only the first point lights. A longest
        // distance at or past the point count is clamped to the last index; for example, 8 points
        // and a distance of 10 give 7.
        if (bestScore != null)
        {
            LastDistacen = bestScore.LastDistance;
            LongestDin = m_OnMapPoint.Count <= bestScore.LongestDistance ? m_OnMapPoint.Count - 1 : bestScore.LongestDistance;
        }
        var QuestList = MonoSingleton<QuestTableMgr>.instance.GetQuestListByEpisode(m_ItemInfo.Id);
        // Suppose the episode's arrival quest has a player record that is not yet complete and
        // requires a value of at most 1. Then a target on the last point is pulled back by one, so
        // the final point stays unlit until that quest is done.
        for (int i = 0; i < QuestList.Count; i++)
        {
            if (QuestList[i].Postcondition.Type == QuestTableMgr.PostconditionType.Achieve_Episode && QuestList[i].Postcondition.EpisodeId == m_ItemInfo.Id)
            {//도착퀘스트 타입 발견!!!
                PlayerData.UserQuest U = MonoSingleton<PlayerData>.instance.GetQuestData(QuestList[i].Id);
                if (U != null && U.Value < QuestList[i].Postcondition.Value && QuestList[i].Postcondition.Value <= 1L)
                {//도착퀘스트를 완료하지 않음.. 끝에서 두번째로..
                    LongestDin = m_OnMapPoint.Count - 1 == LongestDin ? LongestDin - 1 : LongestDin;
                    break;
                }
            }
        }


        // Lights points from the start up to the first index at or beyond the target. That point
        // is lit too and becomes MaxDistance; the arrows are placed above its parent and the loop
        // stops. Points after it are hidden below.
        for (int i = 0; i < m_OnMapPoint.Count; i++)
        {
            Distance += MapDistance / m_OnMapPoint.Count;
            m_OnMapPoint[i].SetActive(true);


            if (i >= LongestDin)
            { //최장거리 멀리간 포인트로 가야댐...
                MaxDistance = i;

                tempLastPos = m_OnMapPoint[i].transform.parent.transform.localPosition;
                tempLongestPos = m_OnMapPoint[i].transform.parent.transform.localPosition;

                // Arrow heights above the point are 50 normally and 20 on the last point, with
                // ArrowBest a further 35 higher. For example, target 3 of 8 puts ArrowObj at +50
                // and ArrowBest at +85.
                int offset = 50;
                if (i >= m_OnMapPoint.Count - 1)
                {
                    offset = 20;
                }

                tempLastPos.y += offset + 35;
                tempLongestPos.y += offset;

                sp_obj_ArrowBest.transform.localPosition = tempLastPos;
                sp_obj_ArrowObj.transform.localPosition = tempLongestPos;
                break;
            }
        }
        //해당 길이보다 짧은 맵은 꺼주기.
        for (int i = MaxDistance + 1; i < m_OnMapPoint.Count; i++)
        {
            m_OnMapPoint[i].SetActive(false);
        }
    }
}
