/*
 * Loads quest definitions and quest rewards as two documents and links them. LoadData marks both
 * tables pending and sends two requests; each callback parses its rows and sets only its own flag.
 * The Quest callback builds QuestInfo objects, whose PostconditionInfo constructors record
 * non-zero postcondition ids and their types in m_questPostConditionType. Unless isUnitTesting is
 * set, it also hands quests that are not RandomDaily to UserBehaviorMgr. SetInCludeData needs both
 * documents loaded: it attaches reward lists by quest id and gives non-RandomDaily quests to
 * PlayerData. BeforehandTranslate swaps in localized names and descriptions.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using RennoTro;
using ZenvoMex;

/// <summary>
/// Raw quest row; QuestInfo turns the OpenLimit, Postcondition, IsIcon and IconName text into
/// structured values.
/// </summary>
public class QuestCSV
{
    public int Id;
    public string Name;    
    public string Type;    
    public string OpenLimit;
    public int StartCumulativeValue;
    public string Postcondition;
    public string IsIcon;
    public string IconName;
    public int IconSize;
    public string LobbyIcon;
    public string LinkedPopup_LobbyIcon;
    public string Description;
}

public class QuestInfo
{
    public int Id;
    public string Name;
    public QuestTableMgr.Quest_Type Type;
    /// <summary>
    /// Starts empty and stays empty when OpenLimit is null.
    /// </summary>
    public List<OpenLimitInfo> ListOpenLimit = new List<OpenLimitInfo>();
    public int StartCumulativeValue;
    public PostconditionInfo Postcondition;
    public int[] IsIcon;
    public string[] IconName;
    public int IconSize;
    public string LobbyIcon;
    public string LinkedPopup_LobbyIcon;
    public string Description;
    /// <summary>
    /// Empty until SetInCludeData swaps in this quest's list from the reward table.
    /// </summary>
    public List<QuestRewardInfo> ListQuestReward = new List<QuestRewardInfo>();

    public QuestInfo(QuestCSV csvinfo)
    {
        Id = csvinfo.Id;
        Name = csvinfo.Name;

        // Enum.Parse throws on unknown names, so the name is checked first; anything it rejects
        // becomes None.
        if(Utils.IsEnumParseName(typeof(QuestTableMgr.Quest_Type), csvinfo.Type))
        {
            Type = (QuestTableMgr.Quest_Type)System.Enum.Parse(typeof(QuestTableMgr.Quest_Type), csvinfo.Type);
        }
        else
        {
            Type = QuestTableMgr.Quest_Type.None;
        }
        
        if (csvinfo.OpenLimit != null)
        {
            // Parsed under the key "OpenLimit"; entries with fewer than two parts are skipped
            // because OpenLimitInfo reads indexes 0 and 1.
            List<string[]> OpenlimitList = Utils.ConvertJsonToStringList("OpenLimit", csvinfo.OpenLimit);
            
            foreach(var openlimit in OpenlimitList)
            {
                if(openlimit.Length >= 2)
                {
                    ListOpenLimit.Add(new OpenLimitInfo(openlimit));
                }
            }
        }

        StartCumulativeValue = csvinfo.StartCumulativeValue;

        // Postcondition is never left null. Null text, or text that parses to no entries, gets the
        // default PostconditionInfo; otherwise only the first entry is used and the rest are
        // ignored.
        if (csvinfo.Postcondition != null)
        {
            List<string[]> PostconditionList = Utils.ConvertJsonToStringList("Postcondition", csvinfo.Postcondition);

            if (PostconditionList.Count > 0)
            {
                // This constructor has a side effect: it registers the postcondition id with
                // QuestTableMgr while the table is still loading.
                Postcondition = new PostconditionInfo(PostconditionList[0]);
            }
            else
            {
                Postcondition = new PostconditionInfo();
            }
        }
        else
        {
            Postcondition = new PostconditionInfo();
        }

        IsIcon = Utils.ConvertToIntList(csvinfo.IsIcon);
        IconName = Utils.ConvertToStrList(csvinfo.IconName);
        LobbyIcon = csvinfo.LobbyIcon;
        LinkedPopup_LobbyIcon = csvinfo.LinkedPopup_LobbyIcon;
        IconSize = csvinfo.IconSize;
        Description = csvinfo.Description;
    }
}

public class OpenLimitInfo
{
    public QuestTableMgr.OpenLimitType Type;
    public int[] Value;

    /// <summary>
    /// value[0] names the limit type and value[1] is converted to the int array; callers make sure
    /// there are at least two parts.
    /// </summary>
    public OpenLimitInfo(string[] value)
    {
        if(Utils.IsEnumParseName(typeof(QuestTableMgr.OpenLimitType), value[0]))
        {
            Type = (QuestTableMgr.OpenLimitType)System.Enum.Parse(typeof(QuestTableMgr.OpenLimitType), value[0]);
        }
        else
        {
            Type = QuestTableMgr.OpenLimitType.None;
        }

        Value = Utils.ConvertToIntList(value[1]);
    }
}

public class PostconditionInfo
{
    public QuestTableMgr.PostconditionType Type;
    public int Id;
    public long Value;
    public int IsCumulative;    
    public int EpisodeId;

    /// <summary>
    /// Id, Value and IsCumulative keep their zero defaults. EpisodeId 0 means such quests are the
    /// ones GetQuestListByEpisode(0) returns.
    /// </summary>
    public PostconditionInfo()  //기본값
    {
        Type = QuestTableMgr.PostconditionType.None;
        EpisodeId = 0;
    }

    /// <summary>
    /// Expects at least five parts, in the order type, id, value, cumulative flag, episode id.
    /// Convert returns 0 for null and throws FormatException for non-numeric text.
    /// </summary>
    public PostconditionInfo(string[] value)
    {
        if(Utils.IsEnumParseName(typeof(QuestTableMgr.PostconditionType), value[0]))
        {
            Type = (QuestTableMgr.PostconditionType)System.Enum.Parse(typeof(QuestTableMgr.PostconditionType), value[0]);
        }
        else
        {
            Type = QuestTableMgr.PostconditionType.None;
        }

        Id = Convert.ToInt32(value[1]);
        // Stored as long, so target values past the int range still fit.
        Value = Convert.ToInt64(value[2]);
        IsCumulative = Convert.ToInt32(value[3]);
        EpisodeId = Convert.ToInt32(value[4]);

        // Only non-zero ids are recorded in the id-to-type map, through the same singleton that is
        // loading the quests.
        if (Id != 0)
        {
            MonoSingleton<QuestTableMgr>.instance.AddPostConditionTypeList(Id, Type);
        }
    }
}

/// <summary>
/// Parsed straight from the reward document with no separate raw class; SetQuestRewardData groups
/// the rows by QuestId.
/// </summary>
public class QuestRewardInfo
{
    public int QuestId;
    public int ItemId;
    public int Number;    
    public int IsGacha;
}

public class QuestTableMgr : MonoSingleton<QuestTableMgr>, ILoadData
{
    public enum Quest_Type
    {
        RandomDaily = 0,
        FixedDaily = 1,
        Normal = 2,
        Weekly = 3,
        NotQuest = 4,
        Event = 5,
        Tutorial = 6,
        Guide = 7,
        FaceBookLogin = 8,
        FaceBookReward = 9,
        EventBM = 10,
        /// <summary>
        /// Fallback for Type text that matches no name above.
        /// </summary>
        None = 11,
    }

    public enum PostconditionType
    {
        /// <summary>
        /// Zero is both the default-constructor value and the fallback for unknown names.
        /// </summary>
        None = 0,                            //없음
        AllItemId = 1,                       //ITEM_ID                                             
        DestroyCount_Objects = 2,            //어떤 오브젝트를 파괴하는지                               
        KillCount_Monsters = 3,              //어떤 몬스터를 죽이는지                                   
        EnhanceCount_Treasures = 4,          //몇 레벨을 강화하는지                                     
        EvolveCount_Treasures = 5,           //몇 회를 진화하는지                                       
        CashEnhanceCount_Treasures = 6,      //몇 회를 캐시 강화하는지                                 
        CollectCount_Treasures = 7,          //몇 가지의 보물을 모으는지                               
        CollectCount_Characters = 8,         //몇 명의 캐릭터를 모으는지                               
        LevelUpCount_Characters = 9,         //몇 레벨까지 올리는지                                    
        BreakLimitCount_Characters = 10,     //어떤 캐릭터를 몇 회 한계돌파를 하는지                  
        EvolveCount_Characters = 11,         //어떤 캐릭터를 몇 회 진화를 하는지                      
        ReachTime_PlayInGame = 12,           //몇 초까지 도달하는지                                    
        ReachDistance_PlayInGame = 13,       //몇 M까지 도달하는지                                     
        ReachScore_PlayInGame = 14,          //몇 점까지 도달하는지                                    
        ReachCount_PlayInGame = 15,          //어떤 옵션을 몇 회 이상 사용해서...  	                  
        UseCount_Stamina = 16,               //몇 회의 체력 소모를 하는지                              
        BehaviorCount_Jumping = 17,          //몇 회를 점프하는지                                      
        BehaviorCount_Rolling = 18,          //몇 회를 미끄러지는지                                    
        ReachRank = 19,                       //어떤 등수에 도달하는지                          
        ReachLevel_Team = 20,                //어떤 파티장이랑은 어떤 등수로 등수로 와라.              
        BuyCount_SpecificItem = 21,          //어떤 아이템을 몇 회 구매하는지                          
        BehaviorCount_UseSkill = 22,         //어떤 스킬을 몇 회 사용하는지                            
        EnhanceCount_CharacterSkills = 23,   //몇 레벨을 강화하는지                                    
        ReachCount_Attendance = 24,          //몇 회의 참여를 하는지                                   
        CollectCount_SpecificItem = 25,      //어떤 오브젝트를 몇 개를 모으는지                        
        BringCount_SpecificItem = 26,        //어떤 물건을 몇 개를 가지고 있는지                       
        BehaviorCount_Crash = 27,            //몇 회를 충돌하는지                                      
        EncounterPortal_Escape = 28,         //on/off 도망치기를 했는지                              
        EncounterPortal_Battle = 29,         //on/off 맞서 싸우기를 했는지					           
        EncounterPortal_Rush = 30,           //on/off 돌진하기를 했는지                                
        EncounterPortal_Water = 31,          //on/off 물을 맞았는지                                    						          
        CollectCount_SpringCoin = 32,        //어떤 버전에 몇 개를 모으는지                            
        UseCount_Obtacle = 33,               //몇 회 장애물을 사용했는지
        BehaviorCount_DailyQuestComplete = 34,   //일일 몇 회 성공했는지
        BehaviorCount_WeeklyQuestComplete = 35,  //주간 몇 회 성공했는지
        Achieve_Episode = 36,               //에피소드 완료
        Tutorial_LevelUp = 37,              //튜토리얼 레벨업
        StageOpen = 38,                     //스테이지 오픈
        BuyCharacter = 39,                  //캐릭터 구매
        SelectCharacter = 40,               //캐릭터 선택한 횟수
        GetGachaTreasure = 41,              //가챠로 트레져 획득
        EquipTreasure = 42,                 //트레져 장착
        RecommendFreidns = 43,              //친구초대 추천인 횟수
        SocialBuyHeart = 44,                //친구 하트구매 횟수
        BuyTreasureSlot = 45,               //트레져 슬롯 구매
        InGameGetGachaBox = 46,             //인게임에서 가챠상자(스탬프 이벤트) 획득한 횟수
        UpBestScore = 47,                   //최고점수 갱신한 횟수
        EpisodeClear = 48,
        PlayInGameDayCount = 49,            //게임 참여한 날짜의 횟수
        BehaviorCount_TagPlay = 50,             //추격전을 성공한 횟수 (추격전 : 돈조각 약탈)
        ShowObtainableItems = 51,           //획득 가능한 아이템 목록 보기
        PlatFromFriendInvite = 52,          //외부 어플 친구 초대
        ChangeNickName = 53,                   //닉네임 변경
        LimitInAppParchase = 54,            //한정 판매 구매
        ReachCount_Gift = 55,               // 선물함 수량 도달
        OnlyGainItem = 56,                  //획득 템만 골랐을 때
        AllGainItem = 57,                   //전부 다 획득했을 때
        OnlyGacha = 58,                     //가챠만 골랐을 떼
    }

    public enum OpenLimitType
    {
        Level = 0,
        QuestId,
        /// <summary>
        /// Fallback for limit names that don't parse.
        /// </summary>
        None
    }

    /// <summary>
    /// QuestId to that quest's reward rows, built by SetQuestRewardData.
    /// </summary>
    private Dictionary<int, List<QuestRewardInfo>> m_questrewardTable;
    private Dictionary<int, QuestInfo> m_questTable;
    /// <summary>
    /// Created at declaration because PostconditionInfo adds to it during parsing, before anything
    /// else assigns it. Each id maps to a list of distinct types.
    /// </summary>
    private Dictionary<int, List<PostconditionType>> m_questPostConditionType = new Dictionary<int, List<PostconditionType>>();

    /// <summary>
    /// When true, loading skips registering quests with UserBehaviorMgr.
    /// </summary>
    public bool isUnitTesting;

	public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Quest, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Quest.ToString()] = false;
        // Both flags go false before either request, so the loader sees both tables pending.
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.QuestReward.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive((int)DataGID.GameDataGID.Quest, (WWWData docs) =>
        {
            QuestCSV[] csvarray;

            if (GameDefine.IsTableEncodedAsJson)
            {
                csvarray = Utils.GetInstance_Docs<QuestCSV[]>(docs.dataString);
            }
            else
            {
                csvarray = Utils.GetInstance_Docs<QuestCSV[]>(docs.Lines);
            }

            // An empty document keeps the previous quest table, or null.
            if (csvarray.Length > 0)
            {
                m_questTable = new Dictionary<int, QuestInfo>();

                foreach (var item in csvarray)
                {
                    // A later row with the same Id replaces the earlier QuestInfo. Postcondition
                    // types the earlier row registered stay in m_questPostConditionType.
                    m_questTable[item.Id] = new QuestInfo(item);

                    if (!isUnitTesting)
                    {
                        if (m_questTable[item.Id].Type != Quest_Type.RandomDaily)
                        {
                            UserBehaviorMgr.instance.SetUserBehaviorData(m_questTable[item.Id]);
                        }
                    }
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Quest.ToString()))
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Quest.ToString()] = true;
            }

        });

        // The code sets no order between this callback and the Quest one, so neither links rewards
        // to quests; SetInCludeData does.
        WWWData.RequestReadFromGoogleDrive((int)DataGID.GameDataGID.QuestReward, (WWWData docs) =>
        {
            QuestRewardInfo[] csvarray;

            if (GameDefine.IsTableEncodedAsJson)
            {
                csvarray = Utils.GetInstance_Docs<QuestRewardInfo[]>(docs.dataString);
            }
            else
            {
                csvarray = Utils.GetInstance_Docs<QuestRewardInfo[]>(docs.Lines);
            }
            
            // SetQuestRewardData reads infos[0], so this length check keeps it from getting an
            // empty array.
            if (csvarray.Length > 0)
            {
                m_questrewardTable = SetQuestRewardData(csvarray);
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.QuestReward.ToString()))
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.QuestReward.ToString()] = true;
            }

        });
    }

    /// <summary>
    /// Replaces the Name and Description from the table only when the localization lookup returns a
    /// non-empty string.
    /// </summary>
    public void BeforehandTranslate()
    {
        foreach (var item in m_questTable.Values)
        {
            string tmpStr = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestName, item.Id, 0);

            if (tmpStr != string.Empty)
            {
                item.Name = tmpStr;
            }

            tmpStr = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, item.Id, 0);

            if (tmpStr != string.Empty)
            {
                item.Description = tmpStr;
            }
        }
    }

    // 관계되는 테이블 적용
    public void SetInCludeData()
    {
        //Quest
        foreach (int id in m_questrewardTable.Keys)
        {
            // Reward groups whose quest id has no quest are skipped without a log.
            if (m_questTable.ContainsKey(id))
            {
                // Assigns the reward table's own list, so the quest and m_questrewardTable share
                // one object.
                m_questTable[id].ListQuestReward = m_questrewardTable[id];
            }
        }

        foreach(var item in m_questTable.Values)
        {
            // RandomDaily quests are left out here, as they are in the load callback.
            if(item.Type != Quest_Type.RandomDaily)
            {
                PlayerData.instance.AddQuest(item);
            }
        }
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {
    }

    /// <summary>
    /// Groups runs of consecutive rows that share a QuestId and needs a non-empty array. QuestIds
    /// 5,5,7,5 give {5:[r0,r1]}, then {7:[r2]}, then a new {5:[r3]} that replaces the first group.
    /// So rows must be grouped by QuestId for each quest to keep all its rewards.
    /// </summary>
    Dictionary<int, List<QuestRewardInfo>> SetQuestRewardData(QuestRewardInfo[] infos)
    {
        List<QuestRewardInfo> tmpList = new List<QuestRewardInfo>();
        Dictionary<int, List<QuestRewardInfo>> questReward = new Dictionary<int, List<QuestRewardInfo>>();

        int tmpQuestId = infos[0].QuestId;

        for (int i =0; i < infos.Length; i++)
        {
            QuestRewardInfo item = infos[i];
            
            tmpList.Add(item);

            // The run closes at the last row or before a different QuestId; the first test
            // short-circuits so infos[i + 1] is never read past the end.
            if ((infos.Length - 1) == i || infos[i + 1].QuestId != tmpQuestId)
            {
                questReward[tmpQuestId] = tmpList;

                // A new list and key are started only when another row follows.
                if (infos.Length > i+1)
                {
                    tmpList = new List<QuestRewardInfo>();
                    tmpQuestId = infos[i + 1].QuestId;
                }
            }
        }

        return questReward;
    }

    /// <summary>
    /// Adds a type to an id's list only if it is not there yet. (100, KillCount_Monsters) twice
    /// gives one entry, and adding (100, AllItemId) makes two. A new id's list is stored together
    /// with its first type.
    /// </summary>
    public void AddPostConditionTypeList(int itemid, PostconditionType type)
    {        
        List<PostconditionType> tmpList = null;

        // 이미 아이템이 존재하는지 검사
        if (!m_questPostConditionType.ContainsKey(itemid))
        {
            tmpList = new List<PostconditionType>();
        }
        else
        {
            tmpList = m_questPostConditionType[itemid];
        }

        // 타입이 중복되지 않게
        int index = tmpList.FindIndex((PostconditionType item) => item == type);

        if (index == -1)
        {
            tmpList.Add(type);
            m_questPostConditionType[itemid] = tmpList;
        }
    }

    /// <summary>
    /// Unknown ids give null instead of throwing.
    /// </summary>
    public QuestInfo GetQuestInfo(int questid)
    {
        if (!m_questTable.ContainsKey(questid))
        {
            return null;        
        }        
        
        return m_questTable[questid];
    }

    public Dictionary<int, QuestInfo> GetQuestList()
    {
        // Returns the live dictionary, not a copy.
        return m_questTable;
    }

    /// <summary>
    /// Linear scan that builds a new list on each call, in the dictionary's enumeration order.
    /// </summary>
    public List<QuestInfo> GetQuestListByType(Quest_Type type)
    {
        List<QuestInfo> list = new List<QuestInfo>();

        foreach (var questInfo in m_questTable.Values)
        {
            if(type == questInfo.Type)
            {
                list.Add(questInfo);
            }
        }

        return list;
    }
    
    /// <summary>
    /// Only Normal quests are considered, matched on Postcondition.EpisodeId.
    /// </summary>
    public List<QuestInfo> GetQuestListByEpisode(int episodeid)
    {
        List<QuestInfo> tmp_questlist = GetQuestListByType(Quest_Type.Normal);
        List<QuestInfo> questlist = new List<QuestInfo>();

        foreach(var quest in tmp_questlist)
        {
            if(quest.Postcondition.EpisodeId == episodeid)
            {
                questlist.Add(quest);
            }
        }

        return questlist;
    }

    /// <summary>
    /// Counts this episode's Normal quests that PlayerData reports as cleared.
    /// </summary>
    public int GetQuestClearCountByEpisode(int episodeid)
    {
        List<QuestInfo> questlist = GetQuestListByEpisode(episodeid);

        int questCount = 0;
        for(int i =0; i < questlist.Count; i++)
        {
            if (PlayerData.instance.IsClearQuest(questlist[i].Id))
            {
                questCount++;
            }
        }

        return questCount;
    }

    public int GetQuestClearCountByAchieveEpisode(int episodeid)
    {
        List<QuestInfo> questlist = GetQuestListByEpisode(episodeid);

        int questCount = 0;

        for (int i = 0; i < questlist.Count; i++)
        {
            // Same count as GetQuestClearCountByEpisode, but only over quests whose postcondition
            // is Achieve_Episode.
            if (questlist[i].Postcondition.Type != PostconditionType.Achieve_Episode) continue;

            if (PlayerData.instance.IsClearQuest(questlist[i].Id))
            {
                questCount++;
            }
        }

        return questCount;
    }

    /// <summary>
    /// Null when no quest registered a postcondition for this id.
    /// </summary>
    public List<PostconditionType> GetPostConditionTypeList(int itemid)
    {
        if (m_questPostConditionType.ContainsKey(itemid))
        {
            return m_questPostConditionType[itemid];
        }

        return null;
    }

    // Manager에서 넘겨주는 Test용 Function들
    
    public Dictionary<int, QuestInfo> GetQuestTable()
    {
        return m_questTable;
    }

    public Dictionary< int, List< PostconditionType > > GetQuestPostConditionType()
    {
        return m_questPostConditionType;
    }

    /// <summary>
    /// Puts new empty dictionaries in place. Dictionaries handed out earlier keep the old contents,
    /// and m_questrewardTable is not touched.
    /// </summary>
    public void ClearData()
    {
        m_questTable = new Dictionary<int, QuestInfo>();
        m_questPostConditionType = new Dictionary<int, List<PostconditionType>>();
    }

}
