/*
 * Holds the player's state as the server sends it, and answers the game screens' questions about
 * it. Server replies come in through the Sync, Add and Set methods. Most of them replace a whole
 * list and keep the old one when the array is null. Buddies and episode scores are merged by key
 * instead. Lookups search these lists by item id or by UID. Some results depend on call order: the
 * equipped treasures are rebuilt from the treasure list, the relay slots from the character list,
 * and event quests only once both event replies are in. Local settings live in PlayerPrefs. A
 * single coroutine runs the gacha box effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RennoTro;
using UnityEngine;

// The player's state as the server last reported it, and the queries the screens make on it.
public class PlayerData : MonoSingleton<PlayerData>
{
    /// <summary>
    /// Groups the quest table types for the screens. MAX is the group for any table type that has
    /// no group, and CheckSuccessQuest leaves those quests out.
    /// </summary>
    public enum QuestType
    {
        Normal,
        Daily,
        Weekly,
        Guide,
        FaceBookLogin,
        MAX,
    }

    public enum Gamemode
    {
        AdventureRun,
        AdventureRunTutorial,
    }

    public enum SendPrevReankRewardType
    {
        td,
        fd,
        tw,
        fw,
    }

    /// <summary>
    /// One owned item. Unique items, such as characters and treasures, carry a UID. Stacked items,
    /// such as materials, carry a Number and have UID 0, and ConvertItemIdToStringList relies on
    /// that difference.
    /// </summary>
    public class UserItem
    {
        public long UID;
        public int ItemId;
        public int Number;
        /// <summary>
        /// A server flag stored as an int; the character and treasure constructors copy it from
        /// info.e.
        /// </summary>
        public int IsEvolve;

        public UserItem()
        {
        }

        public UserItem(int itemId, int number)
        {
            ItemId = itemId;
            Number = number;
        }

        public UserItem(int itemId, long uid)
        {
            ItemId = itemId;
            UID = uid;
        }

        /// <summary>
        /// A material has an item id and a count, so its UID stays 0.
        /// </summary>
        public UserItem(CustomNetwork.MaterialInfo info) : this(info.i, info.n)
        {
        }
    }

    /// <summary>
    /// One ability on a character or treasure, with its enhance level and value exactly as the
    /// server sent them.
    /// </summary>
    public class UserItemSkill
    {
        public int ItemAbilityId;
        public int EnhanceLevel;
        public int Value;

        public UserItemSkill(CustomNetwork.ItemSkill skill)
        {
            ItemAbilityId = skill.a;
            EnhanceLevel = skill.l;
            Value = skill.v;
        }
    }

    /// <summary>
    /// CharacterSkillList starts empty and is only replaced when the server sends skills, so this
    /// constructor never leaves it null.
    /// </summary>
    public class UserCharacterItem : UserItem
    {
        public int EnhanceLevel;
        public int Exp;
        /// <summary>
        /// The break-limit step already reached. GetNotEnoughBreakLimitItemList looks only at the
        /// needs of the step after this one.
        /// </summary>
        public int NumberBreakLimit;
        public List<UserItemSkill> CharacterSkillList = new List<UserItemSkill>();

        public UserCharacterItem(CustomNetwork.ServerItemInfo info) : base(info.i, info.u)
        {
            Number = info.n;
            EnhanceLevel = info.l;
            Exp = info.x;
            IsEvolve = info.e;
            NumberBreakLimit = info.bl;
            if (info.sk != null)
            {
                CharacterSkillList = info.sk.Select(skill => new UserItemSkill(skill)).ToList();
            }
        }
    }

    /// <summary>
    /// EquipedSlotNumber above 0 marks the treasure as equipped. SyncUserEquipTreasure filters on
    /// it and sorts by it.
    /// </summary>
    public class UserTreasureItem : UserItem
    {
        public int EnhanceLevel;
        public int EquipedSlotNumber;
        public List<UserItemSkill> TreasureSkillList = new List<UserItemSkill>();

        public UserTreasureItem(CustomNetwork.ServerItemInfo info) : base(info.i, info.u)
        {
            Number = info.n;
            EnhanceLevel = info.l;
            IsEvolve = info.e;
            EquipedSlotNumber = info.sn;
            if (info.sk != null)
            {
                TreasureSkillList = info.sk.Select(skill => new UserItemSkill(skill)).ToList();
            }
        }
    }

    /// <summary>
    /// The server's int flags become bools here, and any nonzero value counts as true.
    /// CheckAbleBuddyEvolve reads isEvolve.
    /// </summary>
    public class UserBuddyItem
    {
        public long UID;
        public int ItemId;
        public long CharacterUID;
        public int CharacterId;
        public bool IsEquiped;
        public bool IsSoulMate;
        public bool isEvolve;
        public int EvolveLevel;
        public DateTime Evolve_sDate;
        public int Evolve_time;
        public int Level0_AbilityID;
        public int Level1_AbilityID;
        public int Level2_AbilityID;
        public int Level3_AbilityID;

        public UserBuddyItem(CustomNetwork.Buddyinfo info)
        {
            UID = info.u;
            ItemId = info.i;
            CharacterUID = info.cu;
            CharacterId = info.ci;
            IsEquiped = info.eq != 0;
            IsSoulMate = info.s != 0;
            isEvolve = info.e != 0;
            EvolveLevel = info.l;
            Evolve_sDate = info.ud;
            Evolve_time = info.et;
            Level0_AbilityID = info.a0;
            Level1_AbilityID = info.a1;
            Level2_AbilityID = info.a2;
            Level3_AbilityID = info.a3;
        }
    }

    public class UserFriend
    {
        public long UserId;
        public long Friend_UserId;
        public int ItemId;
        public string PlatformId;
        public string NickName;
        public long BestScroe;
        public int Rank;
        public int[] EquipItems;
        public int[] EquipItems_Level;
        public int[] EquipItems_Evolve;
        public string RelayBuddy;
        public string CountryCode;
        public bool AllowToReceiveKakaoMsg;
        public DateTime SendGiftTime;
        public int[] RunningCharacterIndex;

        public UserFriend(CustomNetwork.FriendInfo info)
        {
            UserId = info.ui;
            Friend_UserId = info.fu;
            // A missing platform id becomes an empty string, so GetPlatformFriendInfo compares
            // against "" instead of null.
            PlatformId = info.p ?? string.Empty;
            NickName = info.n;
            BestScroe = info.bs;
            Rank = info.r;
            EquipItems = ZenvoMex.Utils.ConvertToIntList(info.ei);
            EquipItems_Level = ZenvoMex.Utils.ConvertToIntList(info.el);
            // An evolve flag of "1" or "True" becomes 1, and any other text becomes 0.
            EquipItems_Evolve = ZenvoMex.Utils.ConvertToStrList(info.ev).Select(s => s == "1" || s == "True" ? 1 : 0).ToArray();
            RelayBuddy = info.b;
            CountryCode = info.cc;
            AllowToReceiveKakaoMsg = info.k != 0;
            SendGiftTime = info.st;
            ItemId = info.i;
            // Holds one entry only, the friend's item id from info.i.
            RunningCharacterIndex = new[] { info.i };
        }
    }

    /// <summary>
    /// The player's previous daily and weekly ranks for one episode. The total ranks stay as text.
    /// The friend ranks and best scores are parsed as numbers, so int.Parse or long.Parse throws on
    /// non-numeric text, and that fails the whole AddPrevAllRank call.
    /// </summary>
    public class UserPrevRankinfInfo
    {
        public int EpisodeID;
        public string TotalDailyRank;
        public string TotalWeeklyRank;
        public int FriendDailyRank;
        public int FriendWeeklyRank;
        public long DailyBestScore;
        public long WeeklyBestScore;

        /// <summary>
        /// AddPrevAllRank passes the entry's position plus one as the episode id.
        /// </summary>
        public UserPrevRankinfInfo(int episodeId, CustomNetwork.RankingRewardTypeData data)
        {
            EpisodeID = episodeId;
            TotalDailyRank = data.total.day;
            TotalWeeklyRank = data.total.week;
            FriendDailyRank = int.Parse(data.friend.day);
            FriendWeeklyRank = int.Parse(data.friend.week);
            DailyBestScore = long.Parse(data.bestsc.day);
            WeeklyBestScore = long.Parse(data.bestsc.week);
        }
    }

    /// <summary>
    /// Value is the progress toward the quest's postcondition value. A nonzero IsTakeReward means
    /// the reward has been taken, which IsClearQuest treats as clear.
    /// </summary>
    public class UserQuest
    {
        public int QuestId;
        public long Value;
        public int IsTakeReward;

        public UserQuest(int questId)
        {
            QuestId = questId;
        }
    }

    public class UserMail
    {
        public long UID;
        public string NickName;
        public string Text;
        public int TextId;
        public double ReceiveLimit;
        public List<UserItem> giftList;

        public UserMail(CustomNetwork.MailInfo info)
        {
            UID = info.u;
            NickName = info.n;
            Text = info.t;
            TextId = info.i;
            // The seconds left until info.c, counted once at construction. The value does not
            // count down afterwards, and it is negative if the limit had already passed.
            ReceiveLimit = (info.c - DateTime.UtcNow).TotalSeconds;
            // A mail without gifts gets an empty list, so callers can loop over giftList without a
            // null check. Each gift keeps its UID.
            giftList = info.g == null ? new List<UserItem>() : info.g.Select(g => new UserItem(g.i, g.n) { UID = g.u }).ToList();
        }

        // A copy with its own gifts, whose numbers can be summed without changing this mail.
        public UserMail Copy()
        {
            UserMail copy = (UserMail)MemberwiseClone();
            // The gifts are rebuilt from ItemId, Number and UID alone. The other fields are shared
            // with the original through MemberwiseClone.
            copy.giftList = giftList.Select(g => new UserItem(g.ItemId, g.Number) { UID = g.UID }).ToList();
            return copy;
        }
    }

    public class UserImageNotice
    {
        public long UID;
        public string ImageURL;
        public string LinkURL;
    }

    public class UserMedalShop
    {
        public int MedalshopId;
        public int ItemAvailable;
    }

    /// <summary>
    /// The longest and last distances run in an episode, as SyncToEpisodeDistance stores them.
    /// </summary>
    public class EpisodeBestScore
    {
        public int LongestDistance;
        public int LastDistance;
    }

    /// <summary>
    /// Compared with each friend's UserId in GetFriendMyRank to find the player's own rank entry.
    /// </summary>
    public int m_UserId;
    public int UserCode;
    public string m_NickName = string.Empty;
    public int m_NumChangeNickName;
    /// <summary>
    /// Starts at 1. CheckOpenLimit compares it with the level limits of quests.
    /// </summary>
    public int PlayerLevel = 1;
    public int PlayerExp;
    public long Coin;
    public long Cash;
    /// <summary>
    /// checkStaminaRefillTime raises this by one point for each full charging interval that has
    /// passed.
    /// </summary>
    public int Stamina;
    public int m_SocialPoint;
    public int m_TodayReceiveSocialPoint;
    /// <summary>
    /// The seconds left until the next stamina point. It is 0 when stamina is full or the interval
    /// is not set.
    /// </summary>
    public int m_StaminaTimeSeconds;
    /// <summary>
    /// The start of the charging interval in progress. The refill check moves it forward by whole
    /// intervals only.
    /// </summary>
    public DateTime m_StaminaTime = DateTime.Now;
    public int m_MedalShopTime;
    /// <summary>
    /// SyncToSendedInviteFriends measures invite age against this value, not against the device
    /// clock.
    /// </summary>
    public DateTime m_ServerDateTime = DateTime.Now;
    public DateTime m_ServerAdStartTime;
    public string AdUID = string.Empty;
    public float AdOpenPrevSec;
    public int m_RandomBooster;
    public int rankingReward;
    public string m_PushId = string.Empty;
    public string m_IAP_PayLoad = string.Empty;
    public int m_AttendanceId;
    public int m_AttendanceReceiveRewardCount;
    public string m_CountryCode = string.Empty;
    public int m_relaytype;
    public string m_WebViewURL;
    public string ServerSendLog = string.Empty;

    /// <summary>
    /// The main character as a UID. GetCurCharacterID turns it into an item id through the
    /// character list.
    /// </summary>
    public long m_CurCharacterUID;
    /// <summary>
    /// The item ids of the relay slots, with 0 for an empty slot. SetRelayCharacterList maps them
    /// onto owned characters.
    /// </summary>
    public int[] m_CurCharacterItemIDs = new int[0];
    public List<UserCharacterItem> m_RelayCharacterList = new List<UserCharacterItem>();
    /// <summary>
    /// 0 means no separate relay character, and GetRelayCharacterID then falls back to the main
    /// character.
    /// </summary>
    public int m_RelayCharacterId;
    /// <summary>
    /// Starts at 1. IsGoldEpisode and in-run quest checks read it.
    /// </summary>
    public int CurEpisodeID = 1;
    public Gamemode CurGamemode;
    public bool usedRevival;
    public bool forcePreventSetOnCharacter;

    public int m_TreasureInvenNumber;
    public int m_TreasureSlotNumber;
    public int m_ExtendTreasureInvenNumber;

    public RankingTableMgr.RankingRewardType m_CurRankingType;
    public string m_MyTotalRank;
    public long m_MyTotalRankScore;
    public int m_PrevMyTotalRank;
    public int m_MyRankPage;
    public int totalPageCount;
    public string m_AbleDailyTotalRankReward = "N";
    public string m_AbleWeeklyTotalRankReward = "N";
    public string m_AbleDailyFriendRankReward = "N";
    public string m_AbleWeeklyFriendRankReward = "N";
    public int m_RankingRefreshTime_d;
    public int m_RankingRefreshTime_w;
    public int m_QuestDailyRefreshTime;
    public int m_QuestWeeklyRefreshTime;

    public bool m_IsAllowtoreceivekakaomsg;
    public DateTime FriendGiftRefreshTime;
    public int totalFacebookGameFriendCount;
    public bool IsWaitFriendCheck;
    public bool IsMailRequest;

    public GamePath.EnumServerType ServerType;
    public bool availableSendErrorLog;
    public int passed_iOSVersion;
    public bool DevUserViewState;
    public bool IsInvincibleEditorMode;
    public bool IsInvincibleButCanReduceHPByTime;
    public bool ShowScoreHUDText;
    public bool IsEndGachaEffect;

    /// <summary>
    /// The getters hand out these live lists, so a caller's changes show up here. Most syncs put a
    /// new list object in place, so a list fetched before a sync no longer updates.
    /// </summary>
    private List<UserCharacterItem> m_CharacterList = new List<UserCharacterItem>();
    private List<UserTreasureItem> m_TreasureList = new List<UserTreasureItem>();
    private List<UserTreasureItem> m_EquipTreasureList = new List<UserTreasureItem>();
    private List<UserItem> m_MaterialList = new List<UserItem>();
    private List<UserItem> m_ConsumableList = new List<UserItem>();
    private List<UserBuddyItem> m_BuddyList = new List<UserBuddyItem>();
    private List<UserQuest> m_QuestList = new List<UserQuest>();
    /// <summary>
    /// Event definitions keyed by their UID, and the player's progress keyed by EventUID.
    /// SyncQuestEvents joins the two.
    /// </summary>
    private Dictionary<long, CustomNetwork.QuestEventInfo> m_QuestEventInfos = new Dictionary<long, CustomNetwork.QuestEventInfo>();
    private Dictionary<long, CustomNetwork.QuestEventUserInfo> m_QuestEvents = new Dictionary<long, CustomNetwork.QuestEventUserInfo>();
    private List<UserMail> m_MailList = new List<UserMail>();
    private List<UserMail> m_GachaMailList = new List<UserMail>();
    private List<UserFriend> m_GameFriends = new List<UserFriend>();
    private List<UserFriend> m_PlatformFriends = new List<UserFriend>();
    private List<UserFriend> m_RecommendFriends = new List<UserFriend>();
    private List<UserFriend> m_WaitingFriends = new List<UserFriend>();
    private List<UserFriend> m_TotalRanks = new List<UserFriend>();
    private List<UserFriend> m_FriendRanks = new List<UserFriend>();
    private List<UserPrevRankinfInfo> m_PrevRankingAll = new List<UserPrevRankinfInfo>();
    private List<CustomNetwork.InviteFriendInfo> m_SendedInviteFriends = new List<CustomNetwork.InviteFriendInfo>();
    /// <summary>
    /// The platform friends per friend type. SyncToKakaoFriend fills each type separately.
    /// </summary>
    private Dictionary<PlatformHelper.KakaoFriendsType, List<KakaoFriendInfo>> m_KakaoFriends = new Dictionary<PlatformHelper.KakaoFriendsType, List<KakaoFriendInfo>>();
    private List<UserMedalShop> m_MedalShops = new List<UserMedalShop>();
    private List<UserImageNotice> m_ImageNotices = new List<UserImageNotice>();
    /// <summary>
    /// Gacha id to the time the server gave for its free draw. GetFreeGachaCoolTime reads it.
    /// </summary>
    private Dictionary<int, DateTime> m_FreeGacha = new Dictionary<int, DateTime>();
    private Dictionary<int, long> m_EpisodeBestScores = new Dictionary<int, long>();
    private Dictionary<int, EpisodeBestScore> m_EpisodeDistances = new Dictionary<int, EpisodeBestScore>();
    private Dictionary<int, GameObject> m_DisplayedCharacters = new Dictionary<int, GameObject>();
    /// <summary>
    /// The running box effect, or null when none runs. StopGachaEffect uses it to stop the earlier
    /// run before a new one starts.
    /// </summary>
    private Coroutine m_GachaEffect;
    private bool m_IsAnimationing;

    #region Local settings
    /// <summary>
    /// Stored in PlayerPrefs as 1 or 0. When unset, the push settings default to on and
    /// LocalOptimization to off. Any stored value other than 1 reads as false.
    /// </summary>
    public bool EventPush
    {
        get { return PlayerPrefs.GetInt("EventPush", 1) == 1; }
        set { PlayerPrefs.SetInt("EventPush", value ? 1 : 0); }
    }

    public bool LocalPushStamina
    {
        get { return PlayerPrefs.GetInt("LocalPushStamina", 1) == 1; }
        set { PlayerPrefs.SetInt("LocalPushStamina", value ? 1 : 0); }
    }

    public bool LocalPushFreeDraw
    {
        get { return PlayerPrefs.GetInt("LocalPushFreeDraw", 1) == 1; }
        set { PlayerPrefs.SetInt("LocalPushFreeDraw", value ? 1 : 0); }
    }

    public bool LocalOptimization
    {
        get { return PlayerPrefs.GetInt("LocalOptimization", 0) == 1; }
        set { PlayerPrefs.SetInt("LocalOptimization", value ? 1 : 0); }
    }

    public bool IsGoldEpisode
    {
        // Asks the episode table on every read, so it follows any change to CurEpisodeID.
        get { return MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(CurEpisodeID); }
    }
    #endregion

    #region Items
    // Each list from the server is the whole inventory of that kind.
    public void SyncUserItem(CustomNetwork.ServerItemInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        // A null reply leaves the lists and the relay slots as they were.
        if (items == null)
        {
            return;
        }
        // Only Character and Treasure are handled here; any other type leaves both lists alone.
        if (type == ItemTableMgr.ItemInfo_ItemType.Character)
        {
            m_CharacterList = items.Select(info => new UserCharacterItem(info)).ToList();
            // The relay slots hold references to the old character objects, so they are rebuilt
            // against the new list right away.
            SetRelayCharacterList();
        }
        else if (type == ItemTableMgr.ItemInfo_ItemType.Treasure)
        {
            // The equipped list is not touched here. SyncUserEquipTreasure must run after this to
            // pick up the new slot numbers.
            m_TreasureList = items.Select(info => new UserTreasureItem(info)).ToList();
        }
    }

    public void SyncUserItem(CustomNetwork.MaterialInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        if (items != null)
        {
            m_MaterialList = items.Select(info => new UserItem(info)).ToList();
        }
    }

    public void SyncUserItem(CustomNetwork.ConsumableItemInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        if (items != null)
        {
            // Consumables keep their UID alongside the count.
            m_ConsumableList = items.Select(info => new UserItem(info.i, info.n) { UID = info.u }).ToList();
        }
    }

    public void SyncUserEquipTreasure(CustomNetwork.ServerItemInfo[] items)
    {
        if (items != null)
        {
            // The list is rebuilt from the treasure list, and items only gates a null reply.
            // Treasures in slots 3 and 1 come out in the order 1, 3.
            m_EquipTreasureList = m_TreasureList.Where(item => item.EquipedSlotNumber > 0).OrderBy(item => item.EquipedSlotNumber).ToList();
        }
    }

    public void AddMaterial(UserItem item)
    {
        // The item table decides the list. Materials go to the material list, and anything else
        // goes to the consumables, including ids the table does not know.
        List<UserItem> list = GetItemType(item.ItemId) == ItemTableMgr.ItemInfo_ItemType.Material ? m_MaterialList : m_ConsumableList;
        // The new entry replaces every old entry with the same item id. A Number of 0 or less
        // removes the item altogether.
        list.RemoveAll(old => old.ItemId == item.ItemId);
        if (item.Number > 0)
        {
            list.Add(item);
        }
    }

    private ItemTableMgr.ItemInfo_ItemType GetItemType(int itemId)
    {
        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemId);
        // An item id missing from the table reads as None.
        return info == null ? ItemTableMgr.ItemInfo_ItemType.None : info.ItemType;
    }

    public List<UserCharacterItem> GetUserCharacterList()
    {
        return m_CharacterList;
    }

    public UserCharacterItem GetUserCharacterInfo(int itemId)
    {
        // Returns the first owned character with that item id, or null.
        return m_CharacterList.Find(item => item.ItemId == itemId);
    }

    public UserCharacterItem GetCharacter(long uid)
    {
        return m_CharacterList.Find(item => item.UID == uid);
    }

    public UserItemSkill GetUserCharacterSkill(int characterId, int itemAbilityId)
    {
        UserCharacterItem character = GetUserCharacterInfo(characterId);
        // Null when the character is not owned or has no skill with that ability id.
        return character == null ? null : character.CharacterSkillList.Find(skill => skill.ItemAbilityId == itemAbilityId);
    }

    public long GetCharacterUID(int itemId)
    {
        UserCharacterItem character = GetUserCharacterInfo(itemId);
        // 0 when the character is not owned; GetCharacterID below does the same for an unknown
        // UID.
        return character == null ? 0 : character.UID;
    }

    public int GetCharacterID(long uid)
    {
        UserCharacterItem character = GetCharacter(uid);
        return character == null ? 0 : character.ItemId;
    }

    public int GetCurCharacterID()
    {
        return GetCharacterID(m_CurCharacterUID);
    }

    public int GetRelayCharacterID()
    {
        return m_RelayCharacterId == 0 ? GetCurCharacterID() : m_RelayCharacterId;
    }

    // The relay slots in order; an empty slot (id 0) is null.
    public void SetRelayCharacterList()
    {
        // Slots whose id is not owned also become null, so each slot keeps its position in the
        // list.
        m_RelayCharacterList = m_CurCharacterItemIDs.Select(id => id == 0 ? null : GetUserCharacterInfo(id)).ToList();
    }

    // The main character's id, then the filled relay slots: "101,102".
    public string GetChooseCharacters()
    {
        // The main character comes first, even when its UID is unknown and the id is 0. A main
        // character 101 with relay slots [null, 102] gives "101,102".
        List<int> ids = new List<int> { GetCurCharacterID() };
        ids.AddRange(m_RelayCharacterList.Where(item => item != null).Select(item => item.ItemId));
        return string.Join(",", ids.Select(id => id.ToString()).ToArray());
    }

    // A running character id from another player; anything that is not a character shows the first one.
    public int CheckCharacterIcon(int characterId)
    {
        if (GetItemType(characterId) == ItemTableMgr.ItemInfo_ItemType.Character)
        {
            return characterId;
        }
        List<ItemInfo> characters = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character);
        // Falls back to the first character in the item table, or 0 when the table has none.
        return characters.Count > 0 ? characters[0].ItemId : 0;
    }

    public List<UserTreasureItem> GetUserTreasureList()
    {
        return m_TreasureList;
    }

    public List<UserTreasureItem> GetEquipUserTreasureList()
    {
        return m_EquipTreasureList;
    }

    public UserTreasureItem GetUserTreasureInfo(long uid)
    {
        return m_TreasureList.Find(item => item.UID == uid);
    }

    public List<UserItem> GetUserMaterialList()
    {
        return m_MaterialList;
    }

    public UserItem GetUserMaterialInfo(int itemId)
    {
        return m_MaterialList.Find(item => item.ItemId == itemId);
    }

    public List<UserItem> GetUserConsumableList()
    {
        return m_ConsumableList;
    }

    public UserItem GetUserConsumableInfo_Id(int itemId)
    {
        return m_ConsumableList.Find(item => item.ItemId == itemId);
    }

    public UserItem GetUserItem(int itemId)
    {
        // Searches consumables, then materials, then characters, then treasures. The first match
        // wins.
        return GetUserConsumableInfo_Id(itemId) ?? GetUserMaterialInfo(itemId) ?? GetUserCharacterInfo(itemId)
            ?? (UserItem)m_TreasureList.Find(item => item.ItemId == itemId);
    }

    /// <summary>
    /// Coin and cash come from the balances, capped to fit an int: 3,000,000,000 coins reads as
    /// 2,147,483,647. Other items read their Number, or 0 when the player does not own them.
    /// </summary>
    private int GetNumber(int itemId)
    {
        UserItem item = GetUserItem(itemId);
        switch (GetItemType(itemId))
        {
            case ItemTableMgr.ItemInfo_ItemType.Coin: return (int)Math.Min(Coin, int.MaxValue);
            case ItemTableMgr.ItemInfo_ItemType.Cash: return (int)Math.Min(Cash, int.MaxValue);
        }
        return item == null ? 0 : item.Number;
    }

    // The items an evolution needs that the player has too few of, with the missing number.
    public List<UserItem> GetNotEnoughEvolveItemList(UserItem character, bool coin)
    {
        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(character.ItemId);
        // The coin list or the cash list of the same item's evolve needs.
        List<WhatNeedToEvolveInfo> needs = coin ? info.ListWhatNeedToEvolve_Coin : info.ListWhatNeedToEvolve_Cash;
        // Each short need comes back with the missing amount. A need of 10 with 4 held gives a
        // UserItem of that id with Number 6.
        return needs.Where(need => GetNumber(need.SourceItemId) < need.ItemValue)
            .Select(need => new UserItem(need.SourceItemId, need.ItemValue - GetNumber(need.SourceItemId))).ToList();
    }

    public List<UserItem> GetNotEnoughBreakLimitItemList(UserCharacterItem character)
    {
        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(character.ItemId);
        // Only the needs of the next step count. A character at break limit 2 is checked against
        // the step 3 needs.
        return info.ListWhatNeedToBreakLimit.Where(need => need.Step == character.NumberBreakLimit + 1 && GetNumber(need.SourceItemId) < need.ItemValue)
            .Select(need => new UserItem(need.SourceItemId, need.ItemValue - GetNumber(need.SourceItemId))).ToList();
    }

    public Dictionary<int, GameObject> GetdicDisplayedCharacter()
    {
        return m_DisplayedCharacters;
    }
    #endregion

    #region Buddies
    /// <summary>
    /// Merges buddies by UID instead of replacing the list, so buddies absent from this reply stay.
    /// </summary>
    public void SyncUserBuddy(CustomNetwork.Buddyinfo[] buddies)
    {
        if (buddies != null)
        {
            foreach (CustomNetwork.Buddyinfo info in buddies)
            {
                AddBuddy(new UserBuddyItem(info));
            }
        }
    }

    public void AddBuddy(UserBuddyItem buddy)
    {
        // A buddy already known is replaced and moves to the end of the list.
        m_BuddyList.RemoveAll(old => old.UID == buddy.UID);
        m_BuddyList.Add(buddy);
    }

    public List<UserBuddyItem> GetUserBuddyList()
    {
        return m_BuddyList;
    }

    public UserBuddyItem GetBuddyDataByUID(long uid)
    {
        return m_BuddyList.Find(buddy => buddy.UID == uid);
    }

    public UserBuddyItem GetEquipBuddy(int characterId)
    {
        // The first equipped buddy found for that character id, or null.
        return m_BuddyList.Find(buddy => buddy.IsEquiped && buddy.CharacterId == characterId);
    }

    // A master buddy is one at its top level: BuddyEvolve has no step after its own.
    public bool IsBuddyMaster(long uid)
    {
        UserBuddyItem buddy = GetBuddyDataByUID(uid);
        return buddy != null && MonoSingleton<BuddyEvolveTableMgr>.instance.GetEvolveInfobyEvolveStep(buddy.EvolveLevel + 1) == null;
    }

    // A buddy can evolve when it is not evolving now and the player holds the evolve cost item.
    public bool CheckAbleBuddyEvolve(long uid)
    {
        UserBuddyItem buddy = GetBuddyDataByUID(uid);
        return buddy != null && !buddy.isEvolve && GetNumber(1001001) > 0;
    }
    #endregion

    #region Quests
    public void AddQuest(QuestInfo info)
    {
        // Only an unknown quest is added, starting at the table's start value. A known quest keeps
        // its progress.
        if (GetQuestData(info.Id) == null)
        {
            m_QuestList.Add(new UserQuest(info.Id) { Value = info.StartCumulativeValue });
        }
    }

    public void AddQuest(CustomNetwork.Questinfo[] quests)
    {
        if (quests == null)
        {
            return;
        }
        // Server progress overwrites value and reward flag, and unknown quests are added. Each
        // quest is then handed to UserBehaviorMgr.
        foreach (CustomNetwork.Questinfo info in quests)
        {
            UserQuest quest = GetQuestData(info.q);
            if (quest == null)
            {
                quest = new UserQuest(info.q);
                m_QuestList.Add(quest);
            }
            quest.Value = info.v;
            quest.IsTakeReward = info.r;
            MonoSingleton<UserBehaviorMgr>.instance.SetUserBehaviorData(quest);
        }
    }

    // The progress on each event stands as the user quest of the event's quest, once both are known.
    public void AddQuestEvents(CustomNetwork.QuestEventUserInfo[] events)
    {
        if (events != null)
        {
            // A null reply keeps the earlier events. ToDictionary throws if one reply repeats an
            // EventUID.
            m_QuestEvents = events.ToDictionary(e => e.EventUID);
        }
        // Either reply re-runs the join, so the events and the event infos can arrive in any
        // order.
        SyncQuestEvents();
    }

    public void AddQuestEventInfos(CustomNetwork.QuestEventInfo[] infos)
    {
        if (infos != null)
        {
            // Keyed by UID; a repeated UID in one reply makes ToDictionary throw.
            m_QuestEventInfos = infos.ToDictionary(info => info.UID);
        }
        SyncQuestEvents();
    }

    private void SyncQuestEvents()
    {
        foreach (CustomNetwork.QuestEventUserInfo e in m_QuestEvents.Values)
        {
            CustomNetwork.QuestEventInfo info;
            // An event whose info has not arrived is skipped until AddQuestEventInfos runs.
            if (m_QuestEventInfos.TryGetValue(e.EventUID, out info))
            {
                UserQuest quest = GetQuestData(info.QuestId);
                if (quest == null)
                {
                    m_QuestList.Add(quest = new UserQuest(info.QuestId));
                }
                // Event progress overwrites the quest's value and reward flag each time the join
                // runs.
                quest.Value = e.Value;
                quest.IsTakeReward = e.IsTakeReward;
            }
        }
    }

    public Dictionary<long, CustomNetwork.QuestEventInfo> GetEventQuestList()
    {
        return m_QuestEventInfos;
    }

    public QuestInfo GetEventQuestInfo(QuestTableMgr.Quest_Type type)
    {
        // The first quest of that type in the table, or the default when the table has none.
        return MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(type).FirstOrDefault();
    }

    // Today's random daily quests replace yesterday's.
    public void SetTodayDailyQuest(List<int> questIds)
    {
        // An empty list keeps yesterday's quests instead of clearing them.
        if (questIds.Count == 0)
        {
            return;
        }
        // Random dailies not in today's set are dropped. Dailies still in the set keep their
        // progress, and new ones start at zero.
        m_QuestList.RemoveAll(quest => GetQuestTableType(quest.QuestId) == QuestTableMgr.Quest_Type.RandomDaily && !questIds.Contains(quest.QuestId));
        foreach (int id in questIds)
        {
            if (GetQuestData(id) == null)
            {
                m_QuestList.Add(new UserQuest(id));
            }
        }
    }

    private QuestTableMgr.Quest_Type GetQuestTableType(int questId)
    {
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
        return info == null ? QuestTableMgr.Quest_Type.None : info.Type;
    }

    private static QuestType ToQuestType(QuestTableMgr.Quest_Type type)
    {
        switch (type)
        {
            case QuestTableMgr.Quest_Type.Normal: return QuestType.Normal;
            case QuestTableMgr.Quest_Type.RandomDaily:
            // Random and fixed dailies both fall in the Daily group.
            case QuestTableMgr.Quest_Type.FixedDaily: return QuestType.Daily;
            case QuestTableMgr.Quest_Type.Weekly: return QuestType.Weekly;
            case QuestTableMgr.Quest_Type.Guide: return QuestType.Guide;
            case QuestTableMgr.Quest_Type.FaceBookLogin: return QuestType.FaceBookLogin;
            default: return QuestType.MAX;
        }
    }

    public UserQuest GetQuestData(int questId)
    {
        return m_QuestList.Find(quest => quest.QuestId == questId);
    }

    public List<UserQuest> GetUserQuestListByType(QuestType type)
    {
        // Each call looks up every quest in the table. A quest missing from the table reads as
        // None and lands in MAX.
        return m_QuestList.FindAll(quest => ToQuestType(GetQuestTableType(quest.QuestId)) == type);
    }

    public List<UserQuest> GetUserEpisodeQuestList(int episodeId)
    {
        // Every quest here was found in the table as Normal, so GetQuestInfo returns an entry for
        // it.
        return GetUserQuestListByType(QuestType.Normal).FindAll(quest =>
            MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(quest.QuestId).Postcondition.EpisodeId == episodeId);
    }

    // A quest is clear once its reward is taken.
    public bool IsClearQuest(int questId)
    {
        UserQuest quest = GetQuestData(questId);
        return quest != null && quest.IsTakeReward != 0;
    }

    public bool IsCompleteAbleQuest(int questId)
    {
        UserQuest quest = GetQuestData(questId);
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
        // Completable once progress reaches the target and the reward is not yet taken. Value 5
        // against a target of 5 qualifies.
        return quest != null && info != null && quest.IsTakeReward == 0 && quest.Value >= info.Postcondition.Value;
    }

    public bool CheckSuccessQuest()
    {
        // Leaves out quests in the MAX group, including quests missing from the table.
        return m_QuestList.Exists(quest => ToQuestType(GetQuestTableType(quest.QuestId)) != QuestType.MAX
            && IsCompleteAbleQuest(quest.QuestId) && CheckOpenLimit(quest.QuestId));
    }

    public bool IsClearFirstFaceBookLogin()
    {
        return GetUserQuestListByType(QuestType.FaceBookLogin).Exists(quest => quest.IsTakeReward != 0);
    }

    // Open when the player's level and every named quest meet the quest's open limits.
    public bool CheckOpenLimit(int questId)
    {
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
        if (info == null)
        {
            return false;
        }
        foreach (OpenLimitInfo limit in info.ListOpenLimit)
        {
            // A level limit reads only its first value, and an empty value list is ignored. At
            // level 4, a limit of 5 keeps the quest closed.
            if (limit.Type == QuestTableMgr.OpenLimitType.Level && limit.Value.Length > 0 && PlayerLevel < limit.Value[0])
            {
                return false;
            }
            // Every listed quest must be clear; an empty list passes.
            if (limit.Type == QuestTableMgr.OpenLimitType.QuestId && !limit.Value.All(IsClearQuest))
            {
                return false;
            }
        }
        return true;
    }

    // A behavior counts for an open quest whose reward is not taken; in a run, only for the episode played.
    public bool CheckUpdateQuest(UserBehavior behavior, int itemId, long number, bool inGame)
    {
        UserQuest quest = GetQuestData(behavior.m_QuestId);
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(behavior.m_QuestId);
        // A zero or negative amount never counts.
        if (quest == null || info == null || quest.IsTakeReward != 0 || number <= 0 || !CheckOpenLimit(quest.QuestId))
        {
            return false;
        }
        // Outside a run any episode counts. Inside a run, a quest with episode 0 counts in every
        // episode.
        return !inGame || info.Postcondition.EpisodeId == 0 || info.Postcondition.EpisodeId == CurEpisodeID;
    }
    #endregion

    #region Mail
    public void AddMail(CustomNetwork.MailInfo[] mails)
    {
        if (mails != null)
        {
            // Replaces the whole mailbox; a null reply keeps the old one.
            m_MailList = mails.Select(mail => new UserMail(mail)).ToList();
        }
    }

    public void AddGachaMail(CustomNetwork.MailInfo[] mails)
    {
        if (mails != null)
        {
            m_GachaMailList = mails.Select(mail => new UserMail(mail)).ToList();
        }
    }

    public List<UserMail> GetMailList()
    {
        return m_MailList;
    }

    public List<UserMail> GetGachaMailList()
    {
        return m_GachaMailList;
    }
    #endregion

    #region Friends and ranking
    private static List<UserFriend> ToFriends(CustomNetwork.FriendInfo[] infos)
    {
        // Unlike most syncs, a null reply here clears the list.
        return infos == null ? new List<UserFriend>() : infos.Select(info => new UserFriend(info)).ToList();
    }

    public void AddGameFriends(CustomNetwork.FriendInfo[] infos)
    {
        m_GameFriends = ToFriends(infos);
    }

    public void AddPlatformFriends(CustomNetwork.FriendInfo[] infos)
    {
        m_PlatformFriends = ToFriends(infos);
    }

    public void UpdateFaceBooKFriendList(CustomNetwork.FriendInfo[] infos)
    {
        AddPlatformFriends(infos);
    }

    // The friend list reply carries the platform friends.
    public void UpdateFaceBooKFriendList(Action<bool> callback)
    {
        MonoSingleton<PlayerDataMgr>.instance.GetFriendList((p, success) => callback(success), 1);
    }

    public void AddRecommendFriendList(CustomNetwork.FriendInfo[] infos)
    {
        m_RecommendFriends = ToFriends(infos);
    }

    public void AddWaitingFriends(CustomNetwork.FriendInfo[] infos)
    {
        m_WaitingFriends = ToFriends(infos);
    }

    public void AddTotalRanks(CustomNetwork.FriendInfo[] infos)
    {
        m_TotalRanks = ToFriends(infos);
    }

    public void AddFriendRanks(CustomNetwork.FriendInfo[] infos)
    {
        m_FriendRanks = ToFriends(infos);
    }

    public void AddPrevFriendRanks(CustomNetwork.FriendInfo[] infos)
    {
    }

    public void AddPrevAllRank(CustomNetwork.RankingRewardAllData data)
    {
        // An entry's position gives its episode: the first entry is episode 1. A reply without
        // ranks clears the list.
        m_PrevRankingAll = data.rank == null ? new List<UserPrevRankinfInfo>() : data.rank.Select((rank, i) => new UserPrevRankinfInfo(i + 1, rank)).ToList();
    }

    public void AddAllInvitePlatformFriends(CustomNetwork.InviteFriendInfo[] infos)
    {
        if (infos != null)
        {
            m_SendedInviteFriends = infos.ToList();
        }
    }

    // Invitations older than a day may be sent again.
    public void SyncToSendedInviteFriends()
    {
        // An invite sent at 10:00 on one day is dropped once server time passes 10:00 the next
        // day. m_ServerDateTime must be current for this to work.
        m_SendedInviteFriends.RemoveAll(invite => invite.t.AddDays(1) < m_ServerDateTime);
    }

    public List<CustomNetwork.InviteFriendInfo> GetSendedPlatformFriendList()
    {
        return m_SendedInviteFriends;
    }

    public void KakaoQuestReward()
    {
        // Reports one platform-friend invite to the quest behavior tracker.
        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.PlatFromFriendInvite, 1, 0, string.Empty, true);
    }

    public List<UserFriend> GetGameFriendList()
    {
        return m_GameFriends;
    }

    public List<UserFriend> GetPlatformFriendList()
    {
        return m_PlatformFriends;
    }

    public List<UserFriend> GetAllFriendList()
    {
        // Game friends first, then platform friends whose UserId is not already among them.
        // Duplicates inside the platform list itself stay.
        return m_GameFriends.Concat(m_PlatformFriends.Where(friend => !m_GameFriends.Exists(game => game.UserId == friend.UserId))).ToList();
    }

    public List<UserFriend> GetRecommendFriendList()
    {
        return m_RecommendFriends;
    }

    public List<UserFriend> GetWaitingFriendList()
    {
        return m_WaitingFriends;
    }

    public List<UserFriend> GetTotalRankList()
    {
        return m_TotalRanks;
    }

    public List<UserFriend> GetFriendRankList()
    {
        return m_FriendRanks;
    }

    public UserFriend GetFriendMyRank()
    {
        // Null when the player is not in the friend ranking.
        return m_FriendRanks.Find(friend => friend.UserId == m_UserId);
    }

    public List<UserPrevRankinfInfo> GetPrevRankingAllList()
    {
        return m_PrevRankingAll;
    }

    public void SyncToKakaoFriend(KakaoFriendInfo[] infos, PlatformHelper.KakaoFriendsType type)
    {
        // Replaces only the list of that friend type.
        m_KakaoFriends[type] = infos.ToList();
    }

    public void UpdatePlatformFriendList(Action<bool> callback, PlatformHelper.KakaoFriendsType type)
    {
        // The reply reaches the callback through the platform helper; nothing is stored here.
        NativeHelperContainer.platformHelper.GetKakaoFriendList(callback, type);
    }

    private List<KakaoFriendInfo> GetKakaoFriends(PlatformHelper.KakaoFriendsType type)
    {
        List<KakaoFriendInfo> list;
        // An unknown type gets a fresh empty list, which is not stored.
        return m_KakaoFriends.TryGetValue(type, out list) ? list : new List<KakaoFriendInfo>();
    }

    public KakaoFriendInfo GetPlatformFriendInfo(string platformId)
    {
        // The platform id is compared as text against each friend's id.
        return GetKakaoFriends(PlatformHelper.KakaoFriendsType.Whole).Find(info => info.id.ToString() == platformId);
    }

    public List<KakaoFriendInfo> GetNoGamePlatformFriendList()
    {
        return GetKakaoFriends(PlatformHelper.KakaoFriendsType.Invitable).FindAll(info => !info.app_registered);
    }

    public bool IsAllowToSendKakaoMsg(KakaoFriendInfo info)
    {
        // Needs both the friend's permission and the player's own setting.
        return info != null && info.allowed_msg && m_IsAllowtoreceivekakaomsg;
    }

    public string ConvertFriendIdToString(List<UserFriend> friends)
    {
        // A null list gives an empty string.
        return friends == null ? string.Empty : string.Join(",", friends.Select(friend => friend.UserId.ToString()).ToArray());
    }

    public string ConvertStringToPlatformId(List<UserFriend> friends)
    {
        return string.Join(",", friends.Select(friend => friend.PlatformId).ToArray());
    }

    public string ConvertEquipTreasureIdToString(List<UserTreasureItem> treasures)
    {
        return string.Join(",", treasures.Select(item => item.ItemId.ToString()).ToArray());
    }

    // {item ids, item uids}, each comma separated; an item without a uid (a material) stands once for each piece of its Number.
    public string[] ConvertItemIdToStringList(List<UserItem> items)
    {
        // A material 5 with Number 3 and a treasure 7 with UID 900 give ids "5,5,5,7" and uids
        // "0,0,0,900". A material with Number 0 does not appear at all.
        List<UserItem> pieces = items.SelectMany(item => Enumerable.Repeat(item, item.UID == 0 ? item.Number : 1)).ToList();
        return new[]
        {
            string.Join(",", pieces.Select(item => item.ItemId.ToString()).ToArray()),
            string.Join(",", pieces.Select(item => item.UID.ToString()).ToArray()),
        };
    }
    #endregion

    #region Shop, notices, episodes
    public void AddMedalShops(CustomNetwork.MedalShopItemData data)
    {
        int[] ids = ZenvoMex.Utils.ConvertToIntList(data.shopitemid);
        string[] available = ZenvoMex.Utils.ConvertToStrList(data.itemAvailable);
        // A missing flag counts as available, and only "0" means not available. Ids [11,12,13]
        // with flags ["1","0"] give 1, 0, 1.
        m_MedalShops = ids.Select((id, i) => new UserMedalShop { MedalshopId = id, ItemAvailable = i >= available.Length || available[i] != "0" ? 1 : 0 }).ToList();
    }

    public List<UserMedalShop> GetUserMedalShopList()
    {
        return m_MedalShops;
    }

    public void SyncToImageNotice(CustomNetwork.ImageNotice[] notices)
    {
        if (notices != null)
        {
            m_ImageNotices = notices.Select(n => new UserImageNotice { UID = n.u, ImageURL = n.i, LinkURL = n.l }).ToList();
        }
    }

    public List<UserImageNotice> GetImageNoticeList()
    {
        return m_ImageNotices;
    }

    public void SyncToFreeGacha(CustomNetwork.GachaData[] gachas)
    {
        if (gachas != null)
        {
            // One entry per gacha id; a repeated id in one reply makes ToDictionary throw.
            m_FreeGacha = gachas.ToDictionary(gacha => gacha.g, gacha => gacha.t);
        }
    }

    public void SetFreeGacha(int gachaId, DateTime time)
    {
        // Adds the gacha or overwrites its time.
        m_FreeGacha[gachaId] = time;
    }

    // When the gacha is free again; MinValue when it has never been drawn.
    public DateTime GetFreeGachaCoolTime(int gachaId)
    {
        DateTime time;
        return m_FreeGacha.TryGetValue(gachaId, out time) ? time : DateTime.MinValue;
    }

    public Dictionary<int, DateTime> GetFreeGachaCoolTimeList()
    {
        return m_FreeGacha;
    }

    public void SyncToFirstPurchase(CustomNetwork.MarketOrder[] orders)
    {
        if (orders != null)
        {
            foreach (CustomNetwork.MarketOrder order in orders)
            {
                // Each order goes to the purchase table by its id together with its f value.
                MonoSingleton<InAppPurchaseTableMgr>.instance.UpdateInAppPurchaseListItem(order.i, order.f);
            }
        }
    }

    public void SyncToEpisodeBestScore(CustomNetwork.EpisodeBestScoreInfo[] scores)
    {
        if (scores != null)
        {
            foreach (CustomNetwork.EpisodeBestScoreInfo score in scores)
            {
                SyncToEpisodeBestScore(score);
            }
        }
    }

    public void SyncToEpisodeBestScore(CustomNetwork.EpisodeBestScoreInfo score)
    {
        // A later entry for the same episode overwrites an earlier one.
        m_EpisodeBestScores[score.i] = score.b;
    }

    public void SyncToEpisodeDistance(CustomNetwork.EpisodeBestScoreInfo[] scores)
    {
        if (scores != null)
        {
            foreach (CustomNetwork.EpisodeBestScoreInfo score in scores)
            {
                // The m value is stored as the longest distance and the l value as the last one.
                SetMyEpisodeDistance(score.i, score.m, score.l);
            }
        }
    }

    public string GetMyEpisodeBestScore(int episodeId)
    {
        long score;
        // "-" for an episode without a score; the next method gives 0 instead.
        return m_EpisodeBestScores.TryGetValue(episodeId, out score) ? score.ToString() : "-";
    }

    public long GetMyEpisode_BestScore(int episodeId)
    {
        long score;
        m_EpisodeBestScores.TryGetValue(episodeId, out score);
        return score;
    }

    public EpisodeBestScore GetMyEpisodeDistance(int episodeId)
    {
        EpisodeBestScore distance;
        // Null for an episode without distances.
        m_EpisodeDistances.TryGetValue(episodeId, out distance);
        return distance;
    }

    public void SetMyEpisodeDistance(int episodeId, int longest, int last)
    {
        m_EpisodeDistances[episodeId] = new EpisodeBestScore { LongestDistance = longest, LastDistance = last };
    }

    // The last open episode: the next opens when this one's quests are all cleared or its open conditions met.
    public int OpenEpisodeCheck(int episodeId)
    {
        EpisodeTableMgr episodes = MonoSingleton<EpisodeTableMgr>.instance;
        // Ids below 1 start from episode 1.
        int open = Math.Max(episodeId, 1);
        // Moves forward while a next episode exists and the current one is done. With episodes 1
        // to 3, where 1 is done and 2 is not, the result is 2.
        while (episodes.GetEpisodeInfo(open + 1) != null && IsEpisodeDone(episodes.GetEpisodeInfo(open)))
        {
            open++;
        }
        return open;
    }

    private bool IsEpisodeDone(EpisodeInfo info)
    {
        QuestTableMgr quests = MonoSingleton<QuestTableMgr>.instance;
        // Open conditions count only when there are some. Every listed quest must reach its
        // target, and a quest missing from the table counts as met.
        bool conditions = info.OpenCondition.Length > 0 && info.OpenCondition.All(id =>
        {
            QuestInfo quest = quests.GetQuestInfo(id);
            UserQuest user = GetQuestData(id);
            return quest == null || (user != null && user.Value >= quest.Postcondition.Value);
        });
        // Otherwise the episode is done once enough of its quests are cleared.
        return conditions || quests.GetQuestClearCountByEpisode(info.Id) >= info.AchievementMaxCount;
    }

    public bool CheckFreeWheelCountryCode()
    {
        return m_CountryCode == "JP";
    }

    // Offline, stamina refills by the clock: one point per charging interval up to the maximum.
    public void checkStaminaRefillTime()
    {
        // The config holds minutes, so it is turned into seconds here.
        int interval = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("StaminaChargingTime") * 60;
        int max = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("RechargeableMaxStamina");
        // With no interval, or with stamina full, nothing is owed and the countdown shows 0.
        if (interval <= 0 || Stamina >= max)
        {
            m_StaminaTimeSeconds = 0;
            return;
        }
        // Only whole intervals count. With a 600-second interval, 1500 seconds elapsed, stamina 3
        // and a maximum of 5, this gives 2 points, and stamina becomes 5.
        int points = (int)((DateTime.Now - m_StaminaTime).TotalSeconds / interval);
        Stamina = Math.Min(max, Stamina + points);
        // The start moves forward by 1200 seconds and the unused 300 carry over, so the countdown
        // shows 600 - 300 = 300.
        m_StaminaTime = m_StaminaTime.AddSeconds(points * interval);
        m_StaminaTimeSeconds = interval - (int)(DateTime.Now - m_StaminaTime).TotalSeconds;
    }
    #endregion

    #region Gacha effect
    public bool IsAnimationing()
    {
        return m_IsAnimationing;
    }

    public void ActiveAnimation(bool active)
    {
        m_IsAnimationing = active;
    }

    public void GachaEffectStart(GameObject boxEffect, GameObject whiteEffect, ItemInfo item, int count, GameObject background, List<GameObject> boxes, bool showResult)
    {
        // Stops any earlier run first so that only one effect plays. It also clears the animation
        // flag.
        StopGachaEffect();
        m_GachaEffect = StartCoroutine(GachaEffect(boxEffect, whiteEffect, item, count, background, boxes, showResult));
    }

    public void StopGachaEffect()
    {
        if (m_GachaEffect != null)
        {
            // Stopping mid-way leaves the effect objects as they were at that moment; only the
            // handle and the flag are reset.
            StopCoroutine(m_GachaEffect);
            m_GachaEffect = null;
        }
        m_IsAnimationing = false;
    }

    // The box opens for 3 seconds, the screen flashes white for 1, then the reward shows.
    private IEnumerator GachaEffect(GameObject boxEffect, GameObject whiteEffect, ItemInfo item, int count, GameObject background, List<GameObject> boxes, bool showResult)
    {
        // IsAnimationing reports true from here until the effect ends or is stopped.
        m_IsAnimationing = true;
        if (background != null) background.SetActive(true);
        boxEffect.SetActive(true);
        yield return new WaitForSeconds(3f);
        whiteEffect.SetActive(true);
        yield return new WaitForSeconds(1f);
        boxEffect.SetActive(false);
        whiteEffect.SetActive(false);
        // Every box object is hidden, not only the one that opened.
        boxes.ForEach(box => box.SetActive(false));
        if (background != null) background.SetActive(false);
        m_IsAnimationing = false;
        // The handle is cleared before the popup opens, so a new effect started from the popup
        // does not stop a finished coroutine.
        m_GachaEffect = null;
        if (showResult)
        {
            // Only when showResult is set does the result popup open, showing the item and the
            // count drawn.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(
                "Type", item, "Count", count, "ResultType", "Gacha", "BuyCallback", null), str => { });
        }
    }
    #endregion
}
