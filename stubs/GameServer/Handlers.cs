// Stand-in for the game's server: one handler per command; login, the run, ranking and the account commands.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using ZenvoMex;
using CN = CustomNetwork;

public class Ctx
{
	public readonly GameServer S;
	public readonly Dictionary<string, string> P;
	public Account A;

	public Ctx(GameServer server, Dictionary<string, string> p)
	{
		S = server;
		P = p;
	}

	public Tables T
	{
		get { return S.Tables; }
	}

	public string Str(string key)
	{
		string v;
		return P.TryGetValue(key, out v) ? v : "";
	}

	public int Int(string key)
	{
		int v;
		int.TryParse(Str(key), out v);
		return v;
	}

	public long Long(string key)
	{
		long v;
		long.TryParse(Str(key), out v);
		return v;
	}

	public List<long> Ids(string key)
	{
		List<long> ids = new List<long>();
		foreach (string s in Str(key).Split(','))
		{
			long v;
			if (long.TryParse(s, out v))
				ids.Add(v);
		}
		return ids;
	}

	public List<JsonData> List(string key)
	{
		List<JsonData> rows = new List<JsonData>();
		JsonData list = Str(key).Length == 0 ? null : JsonMapper.ToObject(Str(key));
		for (int k = 0; list != null && list.IsArray && k < list.Count; k++)
			rows.Add(list[k]);
		return rows;
	}

	// A JSON list of {i, n} objects, as the client sends its item lists.
	public List<long[]> Items(string key)
	{
		return List(key).Select(r => new long[] { Tables.I(r, "i"), Tables.I(r, "n") }).ToList();
	}
}

public static partial class Handlers
{
	const int NotEnough = -101, NotFound = -102, Invalid = -103, NotAllowed = -104, BadCoupon = -205, PurchaseFailed = -303;
	const int PageSize = 20;

	public static readonly Dictionary<string, Func<Ctx, HttpNetwork.Packet>> All = new Dictionary<string, Func<Ctx, HttpNetwork.Packet>>
	{
		{ "connect/init", ConnectInit }, { "user/CheckLogin", CheckLogin }, { "user/SetPushID", SetPushID },
		{ "user/SetEventPush", SetEventPush }, { "user/SetNickName", SetNickName }, { "user/FacebookIdIsChanged", FacebookIdIsChanged },
		{ "user/UserSecession", UserSecession }, { "user/GetCashCoin", GetCashCoin }, { "user/insertNewErrorLog", InsertNewErrorLog },
		{ "game/EnterLobby", EnterLobby }, { "game/GameStart", GameStart }, { "game/GameResult", GameResult },
		{ "game/InGameRevival", InGameRevival }, { "game/GetRankingList", GetRankingList }, { "game/GetFriendRanking", GetFriendRanking },
		{ "game/GetMyRankingAll", GetMyRankingAll }, { "game/RankingRewardAll", RankingRewardAll }, { "game/RankingReward", RankingReward },
		{ "character/GetCharacterList", GetCharacterList }, { "character/ChoiceCharacter", ChoiceCharacter },
		{ "character/BuyCharacter", BuyCharacter }, { "character/EvolveCharacter", EvolveCharacter },
		{ "character/CharacterBreakLimit", CharacterBreakLimit }, { "character/EnhanceCharacterSkill", EnhanceCharacterSkill },
		{ "character/UseCharacterExpItem", UseCharacterExpItem }, { "item/GetTreasureList", GetTreasureList },
		{ "item/SellTreasure", SellTreasure }, { "item/PutOnTreasure", PutOnTreasure }, { "item/TakeOffTreasure", TakeOffTreasure },
		{ "item/EnhanceTreasure", EnhanceTreasure }, { "item/EvolveTreasure", EvolveTreasure },
		{ "item/ExtendTreasureInven", ExtendTreasureInven }, { "item/ExtendTreasureSlot", ExtendTreasureSlot },
		{ "item/Extract", Extract }, { "item/Gacha", Gacha }, { "item/GetConsumableItemList", GetConsumableItemList },
		{ "material/GetMaterialList", GetMaterialList }, { "buddy/GetBuddyList", GetBuddyList }, { "buddy/EquipBuddy", EquipBuddy },
		{ "buddy/UnEquipBuddy", UnEquipBuddy }, { "buddy/SetImPrinting", SetImPrinting }, { "buddy/UnSetImPrinting", UnSetImPrinting },
		{ "buddy/EvolveBuddy", EvolveBuddy }, { "buddy/DownEvolveBuddy", DownEvolveBuddy },
		{ "buddy/CancelEvolveBuddy", CancelEvolveBuddy }, { "buddy/DirectEvolveBuddy", DirectEvolveBuddy },
		{ "quest/GetQuestList", GetQuestList }, { "quest/UpdateQuest", UpdateQuest }, { "quest/CompleteQuest", CompleteQuest },
		{ "quest/UpdateEventQuest", UpdateEventQuest }, { "quest/CompleteEventQuest", CompleteEventQuest },
		{ "mail/GetMailList", GetMailList }, { "mail/ReceiveMail", ReceiveMail }, { "mail/ReceiveAllMail", ReceiveAllMail },
		{ "mail/UseCoupon", UseCoupon }, { "friend/GetFriendList", GetFriendList }, { "friend/ApplyGameFriend", ApplyGameFriend },
		{ "friend/AcceptFriend", AcceptFriend }, { "friend/DenyGameFriend", DenyGameFriend }, { "friend/DeleteGameFriend", DeleteGameFriend },
		{ "friend/GetRecommendFriendList", GetRecommendFriendList }, { "friend/GetRecommendFriendListRefresh", GetRecommendFriendListRefresh },
		{ "friend/SendSocialPoint", SendSocialPoint }, { "friend/LogoutFaceBook", LogoutFaceBook },
		{ "shop/BuyShopItem", BuyShopItem }, { "shop/BuyConsumableItem", BuyConsumableItem }, { "shop/BuyMaterial", BuyMaterial },
		{ "shop/MedalStore", MedalStore }, { "shop/MedalShopRefresh", MedalShopRefresh }, { "shop/BuyMedalShop", BuyMedalShop },
		{ "shop/BuyPurchaseItem", BuyPurchaseItem }, { "ad/StartAD", StartAD }, { "ad/EndAd", EndAd },
		{ "user/UpdateUserData_ForAdminHelper", UpdateUserData }, { "mail/userSendMail", UserSendMail },
		{ "item/GetAllPieceOfCharacter100", GetAllPieceOfCharacter100 }, { "item/GetAllTreasure", GetAllTreasure },
		{ "user/CheckUserCode", CheckUserCode }, { "user/deleteOldAccountForUnitTesting", DeleteOldAccountForUnitTesting },
	};

	static T Err<T>(T packet, int error) where T : HttpNetwork.Packet
	{
		packet.ERROR = error;
		return packet;
	}

	static DateTime WeekStart(DateTime day)
	{
		return day.Date.AddDays(-(((int)day.DayOfWeek + 6) % 7));
	}

	static int SecondsUntil(DateTime time)
	{
		return (int)(time - DateTime.Now).TotalSeconds;
	}

	static HttpNetwork.Packet ConnectInit(Ctx c)
	{
		return new CN.ConnectInitInfo { t = (int)GamePath.EnumServerType.Release };
	}

	static HttpNetwork.Packet CheckLogin(Ctx c)
	{
		string platform = c.Str("MainPlatformID"), client = c.Str("clientid");
		Account a = c.S.Accounts.Find(x => platform.Length > 0 ? x.PlatformId == platform : x.PlatformId.Length == 0 && x.ClientId == client);
		if (a == null)
		{
			a = new Account(c.T, c.S.NewUserId()) { PlatformId = platform, NickName = c.Str("nickname"), UserCode = TesterCode(platform) };
			c.S.Accounts.Add(a);
		}
		c.A = a;
		a.ClientId = client;
		a.PushId = c.Str("pushId");
		a.EventPush = c.Int("pushOnOff");
		List<JsonData> attendance = c.T.Rows("AttendanceReward");
		if (a.LastLogin.Date != DateTime.Today && attendance.Count > 0)
		{
			a.AttendanceCount = a.AttendanceCount % attendance.Count + 1;
			JsonData step = attendance.Find(r => Tables.I(r, "Step") == a.AttendanceCount);
			a.Grant((int)Tables.I(step, "ItemId"), Tables.I(step, "Value"));
		}
		a.LastLogin = DateTime.Now;
		CN.LoginInfo p = new CN.LoginInfo
		{
			seqnum = c.S.Roll(100000) + 1, mainplatformid = a.PlatformId, userid = a.UserId, usercode = a.UserCode,
			numchangenickname = a.NumChangeNickName, nickname = a.NickName, playerlevel = a.Level, playerexp = a.Exp,
			ExtendNumberOfTreasureInven = a.ExtendInven, treasureinvennumber = a.TreasureInven, treasureslotnumber = a.TreasureSlot,
			characterid = a.Characters.Find(x => x.u == a.CharacterUid).i, RelayCharacterId = a.Relay, facebookid = a.FacebookId,
			dailyquestids = DailyQuestIds(c), pushid = a.PushId, iap_payload = "", rankingreward = a.Medal,
			friendgiftrefreshtime = DateTime.Today.AddDays(1), randombooster = a.RandomBooster, myepisodebestscore = BestScores(a),
			freegachalist = a.FreeGacha.ToArray(), v_cnt1 = AdCount(a, 1), v_cnt2 = AdCount(a, 2), ad_btn = 1, cr_btn = c.S.CreditButton ? 1 : 0, fb_btn = c.S.FacebookConnect ? 1 : 0,
			sec = a.RewardAdTime == DateTime.MinValue ? 0 : (float)(DateTime.Now - a.RewardAdTime).TotalSeconds,
			relay_type = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_RELAY_TYPE") ?? "1"), cc = Environment.GetEnvironmentVariable("GAME_SERVER_COUNTRY") ?? "",
			attendancerewards = new[] { new CN.AttendanceRewawrdInfo { i = attendance.Count > 0 ? (int)Tables.I(attendance[0], "AttendanceId") : 0, r = a.AttendanceCount } },
		};
		CN.LobbyInfo events = c.S.Events();
		p.imagenotice = events.imagenotice;
		p.questEventInfo = events.questEventInfo;
		p.eventquestlist = EventQuests(c, events.questEventInfo);
		p.normallist = QuestList(c, "normal");
		p.dailyllist = QuestList(c, "daily");
		p.weeklyllist = QuestList(c, "weekly");
		return p;
	}

	static HttpNetwork.Packet SetPushID(Ctx c)
	{
		c.A.PushId = c.Str("pushid");
		return new CN.PushIdInfo { pushid = c.A.PushId };
	}

	static HttpNetwork.Packet SetEventPush(Ctx c)
	{
		c.A.EventPush = c.Int("m");
		return new CN.CommonPacket();
	}

	// The first change is free, later ones cost NeedCashForChangeNickName.
	static HttpNetwork.Packet SetNickName(Ctx c)
	{
		CN.ChangeNickNameData p = new CN.ChangeNickNameData();
		string name = c.Str("nickname").Trim();
		if (name.Length < c.T.Config("MinNickNameLength") || c.T.Rows("ProhibitedNickName").Exists(r => Tables.S(r, "words").Length > 0 && name.Contains(Tables.S(r, "words"))))
			return Err(p, Invalid);
		if (name == c.A.NickName)
			return Err(p, -108);
		if (c.A.NumChangeNickName > 0 && !c.A.Pay(2, c.T.Config("NeedCashForChangeNickName")))
			return Err(p, NotEnough);
		c.A.NickName = name;
		c.A.NumChangeNickName++;
		p.nickname = name;
		p.numchangenickname = c.A.NumChangeNickName;
		return p;
	}

	static HttpNetwork.Packet FacebookIdIsChanged(Ctx c)
	{
		string id = c.Str("facebookid");
		CN.CommonPacket p = new CN.CommonPacket();
		p.su = c.S.Accounts.Exists(x => x != c.A && id.Length > 0 && x.FacebookId == id) ? 1 : 0;
		if (p.su == 0)
			c.A.FacebookId = id;
		return p;
	}

	static HttpNetwork.Packet UserSecession(Ctx c)
	{
		DateTime at = c.Int("isSecession") == 1 ? DateTime.Now.AddDays(7) : DateTime.MinValue;
		return new CN.PlayerDelayQueue { userdelayqueue = new CN.PlayerDelayQueueInfo { executiondatetime = at } };
	}

	// Paid goods apart from free ones.
	static HttpNetwork.Packet GetCashCoin(Ctx c)
	{
		return new CN.CashCoinInfo { coin = c.A.Coin - c.A.CoinPay, cash = c.A.Cash - c.A.CashPay, coin_pay = c.A.CoinPay, cash_pay = c.A.CashPay };
	}

	static HttpNetwork.Packet InsertNewErrorLog(Ctx c)
	{
		Console.Error.WriteLine("client error log: " + c.Str("logstring"));
		return new CN.CommonPacket();
	}

	static HttpNetwork.Packet EnterLobby(Ctx c)
	{
		CN.LobbyInfo events = c.S.Events();
		return new CN.LobbyInfo
		{
			freegachalist = c.A.FreeGacha.ToArray(), playerlevel = c.A.Level, playerexp = c.A.Exp, rankingreward = c.A.Medal,
			friendRequest = c.A.Requests.Count > 0, mailRequest = c.A.Mails.Count > 0, buddyList = EvolvedUnseen(c),
			imagenotice = events.imagenotice, questEventInfo = events.questEventInfo,
		};
	}

	// Spends a stamina point and the lobby boosters, and opens the run that GameResult closes.
	static HttpNetwork.Packet GameStart(Ctx c)
	{
		List<long[]> costs = c.Items("useitem_json");
		costs.Add(new long[] { 10, 1 });
		if (!c.A.Pay(costs))
			return Err(new CN.GAMESTART(), NotEnough);
		c.A.PlayCode = c.S.Roll(1000000) + 1;
		return new CN.GAMESTART { PlayCode = c.A.PlayCode, DateNameOfDB = DateTime.Now.ToString("yyyyMMdd") };
	}

	// The client's report is trusted: its pickups, coin and exp are granted as sent, and the random booster it ran with is spent. Play code 0 is a tutorial run.
	static HttpNetwork.Packet GameResult(Ctx c)
	{
		Account a = c.A;
		int playCode = c.Int("playcode");
		if (playCode != 0 && playCode != a.PlayCode)
			return Err(new CN.GAMERESULT(), Invalid);
		a.PlayCode = 0;
		if (c.Int("userandomitem") != 0)
		{
			a.Pay(RandomBoosterId, 1);
			a.RandomBooster = 0;
		}
		List<long[]> pickups = c.Items("result_json");
		foreach (long[] item in pickups)
			a.Grant((int)item[0], item[1]);
		a.Coin += c.Long("coin");
		a.AddExp(c.Int("playerexp"));
		a.AddCharacterExp(a.Characters.Find(x => x.u == a.CharacterUid), c.Int("characterexp"));
		int episode = c.Int("episodeId");
		a.Scores.Add(new Account.Score { Episode = episode, Value = c.Long("score"), Distance = c.Int("distance"), Time = DateTime.Now });
		return new CN.GAMERESULT
		{
			playerlevel = a.Level, playerexp = a.Exp, randombooster = a.RandomBooster,
			myepisodebestscore = BestScores(a).Where(s => s.i == episode).ToArray(), getrewardrandomboxs = OpenBoxes(c, pickups),
		};
	}

	// Each mystery box picked up opens as the client reads InGameDropItem for an item id: the box's rows, one picked by
	// Chance out of 10000 (none past their sum), granted in a number from DropItemMinNumber to DropItemMaxNumber.
	static CN.ExtractGetItemInfo[] OpenBoxes(Ctx c, List<long[]> pickups)
	{
		List<CN.ExtractGetItemInfo> boxes = new List<CN.ExtractGetItemInfo>();
		foreach (long[] box in pickups.Where(i => Tables.S(c.T.Row("Item", "ItemId", i[0]), "InGameItemType") == "MysteryBox"))
			for (long k = 0; k < box[1]; k++)
			{
				long roll = c.S.Roll(10000);
				JsonData row = c.T.Where("InGameDropItem", "MonsterItemId", box[0]).Find(r => (roll -= Tables.I(r, "Chance")) < 0);
				long min = Tables.I(row, "DropItemMinNumber"), number = min + c.S.Roll((int)(Tables.I(row, "DropItemMaxNumber") - min + 1));
				if (row != null)
					c.A.Grant((int)Tables.I(row, "DropItemId"), number);
				boxes.Add(new CN.ExtractGetItemInfo { g = box[0].ToString(), i = row == null ? "" : Tables.S(row, "DropItemId"), c = row == null ? "" : number.ToString() });
			}
		return boxes.ToArray();
	}

	static HttpNetwork.Packet InGameRevival(Ctx c)
	{
		if (!c.A.Pay(2, c.T.Config("Relay_Dia")))
			return Err(new CN.InGameRevivalPacket(), NotEnough);
		return new CN.InGameRevivalPacket { r = 1 };
	}

	static CN.EpisodeBestScoreInfo[] BestScores(Account a)
	{
		return a.Scores.GroupBy(s => s.Episode).Select(g => new CN.EpisodeBestScoreInfo
		{
			i = g.Key, b = (int)g.Max(s => s.Value), m = g.Max(s => s.Distance), l = g.Last().Distance,
		}).ToArray();
	}

	// Best score of each player in a day or week, highest first; previous = the period before the current one.
	static List<KeyValuePair<Account, long>> Ranking(IEnumerable<Account> among, int episode, bool weekly, bool previous)
	{
		DateTime start = weekly ? WeekStart(DateTime.Now) : DateTime.Today;
		if (previous)
			start = start.AddDays(weekly ? -7 : -1);
		DateTime end = start.AddDays(weekly ? 7 : 1);
		List<KeyValuePair<Account, long>> list = new List<KeyValuePair<Account, long>>();
		foreach (Account a in among)
		{
			List<Account.Score> scores = a.Scores.FindAll(s => s.Episode == episode && s.Time >= start && s.Time < end);
			if (scores.Count > 0)
				list.Add(new KeyValuePair<Account, long>(a, scores.Max(s => s.Value)));
		}
		return list.OrderByDescending(e => e.Value).ToList();
	}

	static IEnumerable<Account> FriendsAndMe(Ctx c)
	{
		return c.S.Accounts.Where(x => x == c.A || c.A.Friends.Contains(x.UserId));
	}

	static int RankOf(Account a, List<KeyValuePair<Account, long>> ranking)
	{
		return ranking.FindIndex(e => e.Key == a) + 1;
	}

	static string RewardKey(string type)
	{
		DateTime period = type[1] == 'w' ? WeekStart(DateTime.Now).AddDays(-7) : DateTime.Today.AddDays(-1);
		return type + period.ToString("yyyyMMdd");
	}

	// The reward of the previous day (td, fd) or week (tw, fw) of the total (t) or friend (f) ranking; a claim mails it, once.
	static List<long[]> RankReward(Ctx c, string type, int episode, bool claim)
	{
		List<long[]> items = new List<long[]>();
		int rank = RankOf(c.A, Ranking(type[0] == 't' ? c.S.Accounts : FriendsAndMe(c), episode, type[1] == 'w', true));
		if (rank == 0 || c.A.Claimed.Contains(RewardKey(type)))
			return items;
		foreach (JsonData r in c.T.Rows("Ranking"))
			if (Tables.S(r, "Type") == (type[0] == 't' ? "Total" : "Friend") && Tables.S(r, "RankType") == (type[1] == 'w' ? "Weekly" : "Daily") && rank >= Tables.I(r, "MinValue") && rank <= Tables.I(r, "MaxValue"))
				foreach (JsonData reward in c.T.Where("RankingReward", "RankingId", Tables.I(r, "RankingId")))
					items.Add(new long[] { Tables.I(reward, "ItemId"), Tables.I(reward, "Number") });
		if (claim && items.Count > 0)
		{
			c.A.Claimed.Add(RewardKey(type));
			foreach (long[] item in items)
				c.A.SendMail("GM", "Ranking reward", (int)item[0], item[1]);
		}
		return items;
	}

	static CN.RankData RankList(Ctx c, IEnumerable<Account> among)
	{
		int episode = c.Int("episodeId"), page = Math.Max(1, c.Int("p"));
		bool weekly = c.Str("rankmode") == "w";
		List<KeyValuePair<Account, long>> ranking = Ranking(among, episode, weekly, false);
		int mine = RankOf(c.A, ranking);
		Func<string, string> flag = t => RankReward(c, t, episode, false).Count > 0 ? "N" : "Y";
		return new CN.RankData
		{
			ranklist = ranking.Skip((page - 1) * PageSize).Take(PageSize).Select((e, k) => e.Key.Info((page - 1) * PageSize + k + 1, e.Value)).ToArray(),
			before_rankData = Ranking(among, episode, weekly, true).Take(PageSize).Select((e, k) => e.Key.Info(k + 1, e.Value)).ToArray(),
			my_rank = new CN.MyRankData { rank = mine.ToString(), score = mine > 0 ? ranking[mine - 1].Value : 0, page = mine > 0 ? (mine - 1) / PageSize + 1 : 1 },
			rankreward = new[] { new CN.IsRankingRewardReciveData { td = flag("td"), fd = flag("fd"), tw = flag("tw"), fw = flag("fw") } },
			totalpagecount = Math.Max(1, (ranking.Count + PageSize - 1) / PageSize),
			refreshtime_d = SecondsUntil(DateTime.Today.AddDays(1)), refreshtime_w = SecondsUntil(WeekStart(DateTime.Now).AddDays(7)),
		};
	}

	static HttpNetwork.Packet GetRankingList(Ctx c)
	{
		return RankList(c, c.S.Accounts);
	}

	static HttpNetwork.Packet GetFriendRanking(Ctx c)
	{
		return RankList(c, FriendsAndMe(c));
	}

	static HttpNetwork.Packet GetMyRankingAll(Ctx c)
	{
		int episode = (int)Tables.I(c.T.Rows("Episode").FirstOrDefault(), "Id");
		Func<IEnumerable<Account>, bool, string> rank = (among, weekly) => RankOf(c.A, Ranking(among, episode, weekly, true)).ToString();
		Func<bool, string> best = weekly => Ranking(new[] { c.A }, episode, weekly, true).Select(e => e.Value.ToString()).FirstOrDefault() ?? "0";
		return new CN.RankingRewardAllData
		{
			rank = new[] { new CN.RankingRewardTypeData
			{
				total = new CN.PrevRanking { day = rank(c.S.Accounts, false), week = rank(c.S.Accounts, true) },
				friend = new CN.PrevRanking { day = rank(FriendsAndMe(c), false), week = rank(FriendsAndMe(c), true) },
				bestsc = new CN.PrevRanking { day = best(false), week = best(true) },
			} },
		};
	}

	static HttpNetwork.Packet RankingRewardAll(Ctx c)
	{
		int episode = (int)Tables.I(c.T.Rows("Episode").FirstOrDefault(), "Id");
		List<long[]> items = new List<long[]>();
		foreach (string type in new[] { "td", "fd", "tw", "fw" })
			items.AddRange(RankReward(c, type, episode, true));
		return new CN.PrevRankingReward { reward = items.Select(i => new CN.RankingRewardItemInfo { ItemId = (int)i[0], Value = (int)i[1] }).ToArray() };
	}

	static HttpNetwork.Packet RankingReward(Ctx c)
	{
		string type = c.Str("rewardType");
		if (type.Length != 2 || RankReward(c, type, c.Int("episodeId"), true).Count == 0)
			return Err(new CN.RankRweard(), Invalid);
		return new CN.RankRweard { rankingreward = c.A.Medal, rankreward = type };
	}

	// The setting GAME_SERVER_TESTERS names tester accounts and their usercode ("platformid:usercode,..."); every other account is normal (0).
	public static int TesterCode(string platform)
	{
		foreach (string entry in (Environment.GetEnvironmentVariable("GAME_SERVER_TESTERS") ?? "").Split(','))
		{
			string[] pair = entry.Split(':');
			int code;
			if (platform.Length > 0 && pair.Length == 2 && pair[0].Trim() == platform && int.TryParse(pair[1], out code))
				return code;
		}
		return 0;
	}

	// Admin and test commands: only for accounts whose usercode is at least TESTER.
	static bool IsTester(Ctx c)
	{
		return c.A != null && c.A.UserCode >= (int)NetRepo.USER_TYPE.TESTER;
	}

	static HttpNetwork.Packet UpdateUserData(Ctx c)
	{
		if (!IsTester(c))
			return Err(new CN.CommonPacket(), NotAllowed);
		c.A.Coin = c.Long("coin");
		c.A.Cash = c.Long("cash");
		c.A.Stamina = c.Int("stamina");
		return new CN.CommonPacket();
	}

	static HttpNetwork.Packet UserSendMail(Ctx c)
	{
		if (!IsTester(c))
			return Err(new CN.CommonPacket(), NotAllowed);
		c.A.SendMail("GM", "", c.Int("itemid"), c.Int("value"));
		return new CN.CommonPacket();
	}

	static HttpNetwork.Packet GetAllPieceOfCharacter100(Ctx c)
	{
		if (!IsTester(c))
			return Err(new CN.CommonPacket(), NotAllowed);
		foreach (JsonData ch in c.T.Rows("Item").Where(r => Tables.S(r, "ItemType") == "Character"))
			c.A.Grant(150000 + (int)Tables.I(ch, "ItemId"), 100);
		return new CN.CommonPacket();
	}

	static HttpNetwork.Packet GetAllTreasure(Ctx c)
	{
		if (!IsTester(c))
			return Err(new CN.CommonPacket(), NotAllowed);
		foreach (JsonData t in c.T.Rows("Item").Where(r => Tables.S(r, "ItemType") == "Treasure"))
			c.A.Grant((int)Tables.I(t, "ItemId"), 1);
		return new CN.CommonPacket();
	}

	static HttpNetwork.Packet CheckUserCode(Ctx c)
	{
		return new CN.CommonPacket { su = IsTester(c) ? 1 : 0 };
	}

	static HttpNetwork.Packet DeleteOldAccountForUnitTesting(Ctx c)
	{
		if (c.A == null)
			return new CN.LoginInfo();
		if (!IsTester(c))
			return Err(new CN.LoginInfo(), NotAllowed);
		c.S.Accounts.Remove(c.A);
		c.A = null;
		return new CN.LoginInfo();
	}
}
