// Stand-in for the game's server: the quest, mail, friend, shop, medal-shop, purchase and ad commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LitJson;
using ZenvoMex;
using CN = CustomNetwork;

public static partial class Handlers
{
	const int RandomBoosterId = 300004;

	// Coin, cash, stamina and exp come back in a quest's reply; it holds no other goods, so those reach the player as mail.
	static readonly string[] QuestReplyGoods = { "Coin", "Cash", "Stamina", "StaminaPoint", "Exp" };

	// A random daily quest is offered only while the last DailyQuest row (in date order) dated today or before lists it.
	static string QuestKind(Ctx c, int questId)
	{
		string type = Tables.S(c.T.Row("Quest", "Id", questId), "Type");
		if (type == "RandomDaily")
		{
			JsonData today = c.T.Rows("DailyQuest").LastOrDefault(r => DateTime.Parse(Tables.S(r, "Date"), CultureInfo.InvariantCulture) <= DateTime.Today);
			if (today == null || !Tables.S(today, "QuestIds").Split(',').Contains(questId.ToString()))
				return "";
		}
		return type == "RandomDaily" || type == "FixedDaily" ? "daily" : type == "Weekly" ? "weekly" : type == "EventBM" ? "event" : "normal";
	}

	// The account's progress on the quest of each event offer.
	static CN.QuestEventUserInfo[] EventQuests(Ctx c, CN.QuestEventInfo[] offers)
	{
		return offers.Select(e => new { e, q = c.A.Quests.Find(x => x.q == e.QuestId) }).Where(x => x.q != null)
			.Select(x => new CN.QuestEventUserInfo { UID = x.e.UID, EventUID = x.e.UID, Value = x.q.v, IsTakeReward = x.q.r }).ToArray();
	}

	// The target value of the quest's postcondition.
	static long QuestGoal(JsonData quest)
	{
		List<string[]> post = Tables.Nested(quest, "Postcondition");
		return post.Count == 0 ? 0 : long.Parse(post[0][2]);
	}

	static CN.Questinfo[] QuestList(Ctx c, string kind)
	{
		return c.A.Quests.Where(q => QuestKind(c, q.q) == kind).ToArray();
	}

	static string DailyQuestIds(Ctx c)
	{
		return string.Join(",", c.A.Quests.Where(q => QuestKind(c, q.q) == "daily").Select(q => q.q));
	}

	static CN.QUESTINFO QuestInfo(Ctx c)
	{
		return new CN.QUESTINFO
		{
			normallist = QuestList(c, "normal"), dailyllist = QuestList(c, "daily"), weeklyllist = QuestList(c, "weekly"),
			playerlevel = c.A.Level, playerexp = c.A.Exp, dailyquestids = DailyQuestIds(c),
			refreshtime_d = SecondsUntil(DateTime.Today.AddDays(1)), refreshtime_w = SecondsUntil(WeekStart(DateTime.Now).AddDays(7)),
		};
	}

	// Daily quests start over each day and weekly ones each week; complaterefresh tells the client which.
	static HttpNetwork.Packet GetQuestList(Ctx c)
	{
		int refresh = WeekStart(c.A.QuestRefresh) < WeekStart(DateTime.Now) ? 2 : c.A.QuestRefresh.Date < DateTime.Today ? 1 : 0;
		foreach (CN.Questinfo q in c.A.Quests.Where(q => refresh >= 1 && QuestKind(c, q.q) == "daily" || refresh == 2 && QuestKind(c, q.q) == "weekly"))
			q.v = q.r = 0;
		c.A.QuestRefresh = DateTime.Now;
		CN.QUESTINFO p = QuestInfo(c);
		p.complaterefresh = refresh;
		return p;
	}

	static HttpNetwork.Packet UpdateQuest(Ctx c)
	{
		foreach (JsonData update in c.List("questinfo"))
		{
			CN.Questinfo q = c.A.Quests.Find(x => x.q == Tables.I(update, "q"));
			if (q != null && q.r == 0)
				q.v = (int)Tables.I(update, "v");
		}
		return QuestInfo(c);
	}

	static HttpNetwork.Packet CompleteQuest(Ctx c)
	{
		int id = c.Int("questid");
		JsonData quest = c.T.Row("Quest", "Id", id);
		CN.Questinfo q = c.A.Quests.Find(x => x.q == id);
		if (q == null || q.r != 0 || QuestKind(c, id) == "" || q.v < QuestGoal(quest))
			return Err(new CN.QUESTINFO(), Invalid);
		q.r = 1;
		foreach (JsonData reward in c.T.Where("QuestReward", "QuestId", id))
		{
			int item = (int)Tables.I(reward, "ItemId");
			if (QuestReplyGoods.Contains(c.T.ItemType(item)))
				c.A.Grant(item, Tables.I(reward, "Number"));
			else
				c.A.SendMail(Tables.S(quest, "Name"), Tables.S(quest, "Description"), item, Tables.I(reward, "Number"));
		}
		return QuestInfo(c);
	}

	// The tables define no event quests, so there is nothing to update or complete.
	static HttpNetwork.Packet UpdateEventQuest(Ctx c)
	{
		return QuestInfo(c);
	}

	static HttpNetwork.Packet CompleteEventQuest(Ctx c)
	{
		return Err(new CN.QUESTINFO(), NotFound);
	}

	// Mail past its time is gone.
	static CN.MailList MailList(Ctx c, List<CN.MailInfo> received)
	{
		c.A.Mails.RemoveAll(m => m.c < DateTime.Now);
		List<OngoingGameData.ItemInfo> gifts = received.SelectMany(m => m.g).ToList();
		return new CN.MailList
		{
			socialofday = c.A.SocialToday, maillist = c.A.Mails.ToArray(), playerlevel = c.A.Level, playerexp = c.A.Exp,
			getitemlist = new CN.ExtractGetItemInfo { g = "", c = string.Join(",", gifts.Select(g => g.n)), i = string.Join(",", gifts.Select(g => g.i)), n = gifts.Sum(g => g.n) },
		};
	}

	static HttpNetwork.Packet GetMailList(Ctx c)
	{
		return MailList(c, new List<CN.MailInfo>());
	}

	static HttpNetwork.Packet Receive(Ctx c, List<CN.MailInfo> mails)
	{
		foreach (CN.MailInfo m in mails)
		{
			foreach (OngoingGameData.ItemInfo gift in m.g)
				c.A.Grant(gift.i, gift.n);
			c.A.Mails.Remove(m);
		}
		return MailList(c, mails);
	}

	static HttpNetwork.Packet ReceiveMail(Ctx c)
	{
		CN.MailInfo mail = c.A.Mails.Find(m => m.u == c.Long("messageuid"));
		return mail == null ? Err(new CN.MailList(), NotFound) : Receive(c, new List<CN.MailInfo> { mail });
	}

	static HttpNetwork.Packet ReceiveAllMail(Ctx c)
	{
		return Receive(c, c.A.Mails.ToList());
	}

	// No table holds coupons, so every code is refused.
	// The stand-in's own coupons: code -> {item id, number}; each code is taken once per account.
	public static readonly Dictionary<string, long[]> Coupons = new Dictionary<string, long[]>
	{
		{ "WELCOME", new long[] { 1, 1000 } }, { "DIAMOND10", new long[] { 2, 10 } },
	};

	static HttpNetwork.Packet UseCoupon(Ctx c)
	{
		string code = c.Str("couponcode");
		long[] goods;
		if (!Coupons.TryGetValue(code, out goods) || !c.A.Claimed.Add("coupon:" + code))
			return Err(new CN.CouponReward(), BadCoupon);
		c.A.Grant((int)goods[0], goods[1]);
		return new CN.CouponReward { rewarditemlist = new[] { new CN.MaterialInfo { i = (int)goods[0], n = (int)goods[1] } } };
	}

	static Account ById(Ctx c, long userId)
	{
		return c.S.Accounts.Find(x => x.UserId == userId);
	}

	static CN.FriendInfo[] Infos(Ctx c, IEnumerable<int> userIds)
	{
		List<CN.FriendInfo> infos = new List<CN.FriendInfo>();
		foreach (Account f in userIds.Select(id => ById(c, id)).Where(f => f != null))
		{
			CN.FriendInfo info = f.Info(0, f.Scores.Count == 0 ? 0 : f.Scores.Max(s => s.Value));
			DateTime sent;
			if (c.A.SocialSent.TryGetValue(f.UserId, out sent))
				info.st = sent;
			infos.Add(info);
		}
		return infos.ToArray();
	}

	static CN.FriendList FriendList(Ctx c, int sent = 0)
	{
		return new CN.FriendList
		{
			socialofday = c.A.SocialToday, friendlist = Infos(c, c.A.Friends), issuccess = true, totalpagecount = 1, totaldfcount = c.A.Friends.Count,
			sendfriendcount = sent,
		};
	}

	static CN.FriendInfo[] Recommended(Ctx c)
	{
		return Infos(c, c.S.Accounts.Where(x => x != c.A && !c.A.Friends.Contains(x.UserId) && !x.Requests.Contains(c.A.UserId) && !c.A.Requests.Contains(x.UserId)).Take(10).Select(x => x.UserId));
	}

	static CN.RecommendFriendList RecommendList(Ctx c, int done, int failed)
	{
		return new CN.RecommendFriendList { recommendfriends = Recommended(c), waitingfriends = Infos(c, c.A.Requests), sucCnt = done, failCnt = failed };
	}

	static HttpNetwork.Packet GetFriendList(Ctx c)
	{
		return FriendList(c);
	}

	static HttpNetwork.Packet ApplyGameFriend(Ctx c)
	{
		foreach (Account f in c.Ids("applyid").Select(id => ById(c, id)))
			if (f != null && f != c.A && !f.Friends.Contains(c.A.UserId) && !f.Requests.Contains(c.A.UserId) && !c.A.Requests.Contains(f.UserId) && f.Requests.Count < c.T.Config("MaxWaitingFriendNumber"))
				f.Requests.Add(c.A.UserId);
		return new CN.RecommendFriendRefresh { recommendfriends = Recommended(c) };
	}

	static HttpNetwork.Packet AcceptFriend(Ctx c)
	{
		int done = 0, failed = 0;
		foreach (long id in c.Ids("acceptfriends"))
		{
			Account f = ById(c, id);
			if (f != null && c.A.Requests.Remove(f.UserId) && !c.A.Friends.Contains(f.UserId) && c.A.Friends.Count < c.T.Config("MaxGameFriendNumber"))
			{
				c.A.Friends.Add(f.UserId);
				f.Friends.Add(c.A.UserId);
				done++;
			}
			else
				failed++;
		}
		return RecommendList(c, done, failed);
	}

	static HttpNetwork.Packet DenyGameFriend(Ctx c)
	{
		foreach (long id in c.Ids("denyfriendid"))
			c.A.Requests.Remove((int)id);
		return RecommendList(c, 0, 0);
	}

	static HttpNetwork.Packet DeleteGameFriend(Ctx c)
	{
		Account f = ById(c, c.Long("deleteuserid"));
		if (f == null || !c.A.Friends.Remove(f.UserId))
			return Err(new CN.FriendList(), NotFound);
		f.Friends.Remove(c.A.UserId);
		return FriendList(c);
	}

	static HttpNetwork.Packet GetRecommendFriendList(Ctx c)
	{
		return RecommendList(c, 0, 0);
	}

	static HttpNetwork.Packet GetRecommendFriendListRefresh(Ctx c)
	{
		return new CN.RecommendFriendRefresh { recommendfriends = Recommended(c) };
	}

	// The sender gets SocialPointFromSending for each friend past the cool-down, within its daily limit; the reply counts the friends reached.
	static HttpNetwork.Packet SendSocialPoint(Ctx c)
	{
		int points = c.T.Config("SocialPointFromSending"), cooldown = c.T.Config("CoolTime_SendSocialPointToFriend"), reached = 0;
		foreach (long id in c.Ids("frienduserid"))
		{
			Account f = ById(c, id);
			DateTime sent;
			if (f == null || !c.A.Friends.Contains(f.UserId) || c.A.SocialSent.TryGetValue(f.UserId, out sent) && sent.AddSeconds(cooldown) > DateTime.Now)
				continue;
			c.A.SocialSent[f.UserId] = DateTime.Now;
			c.A.AddSocial(points);
			reached++;
		}
		return FriendList(c, reached);
	}

	static HttpNetwork.Packet LogoutFaceBook(Ctx c)
	{
		c.A.FacebookId = "";
		return FriendList(c);
	}

	static int Currency(Ctx c, string itemType)
	{
		return (int)Tables.I(c.T.Rows("Item").Find(r => Tables.S(r, "ItemType") == itemType), "ItemId");
	}

	static long SalePrice(JsonData row)
	{
		long price = Tables.I(row, "Price"), factor = Tables.I(row, "Prices_SaleFactor");
		return factor > 0 ? price * factor / 100 : price;
	}

	static HttpNetwork.Packet BuyShopItem(Ctx c)
	{
		JsonData row = c.T.Row("Shop", "ShopId", c.Int("shopid"));
		if (row == null)
			return Err(new CN.BuyShopInfo(), NotFound);
		if (!c.A.Pay(Currency(c, Tables.S(row, "PriceType")), SalePrice(row)))
			return Err(new CN.BuyShopInfo(), NotEnough);
		int before = c.A.Buddies.Count;
		c.A.Grant((int)Tables.I(row, "ItemId"), Tables.I(row, "Number"));
		return new CN.BuyShopInfo { buddy_info = c.A.Buddies.Skip(before).Select(b => new CN.BuyShopBuddyInfo { i = b.i, a0 = b.a0 }).ToArray() };
	}

	// A random booster draws an InGameRandomItem row by its Chance, which the next run applies; buying it again (randombuycount 2) is discounted and draws again in its place.
	static HttpNetwork.Packet BuyConsumableItem(Ctx c)
	{
		int id = c.Int("itemid"), count = Math.Max(1, c.Int("count"));
		JsonData row = c.T.Row("Item", "ItemId", id);
		long price = Tables.I(row, "Price") * count;
		if (c.T.ItemType(id) != "ConsumableItem" || price <= 0)
			return Err(new CN.BuyItemInfo(), Invalid);
		if (id == RandomBoosterId && c.Int("randombuycount") == 2 && c.A.RandomBooster != 0)
			price = price * (100 - c.T.Config("RandomBoosterDiscountRateWhenBuyAgain")) / 100;
		if (!c.A.Pay((int)Tables.I(row, "PriceItemId"), price))
			return Err(new CN.BuyItemInfo(), NotEnough);
		if (id != RandomBoosterId || c.A.RandomBooster == 0)
			c.A.Grant(id, count);
		CN.BuyItemInfo p = new CN.BuyItemInfo();
		if (id == RandomBoosterId)
		{
			c.A.RandomBooster = (int)Tables.I(Pick(c, c.T.Rows("InGameRandomItem"), "Chance"), "InGameRandomItemId");
			p.randomItem = true;
			p.ranodItemId = c.A.RandomBooster;
		}
		return p;
	}

	// pricetype is the paying item: diamonds (2) at CashPrices, or mystic material at ExtractsPrices.
	static HttpNetwork.Packet BuyMaterial(Ctx c)
	{
		int id = c.Int("buyitemid"), number = c.Int("number"), payWith = c.Int("pricetype");
		long unit = Tables.I(c.T.Row("Item", "ItemId", id), payWith == 2 ? "CashPrices" : "ExtractsPrices");
		if (unit <= 0 || number <= 0)
			return Err(new CN.BuyMaterialInfo(), Invalid);
		if (!c.A.Pay(payWith, unit * number))
			return Err(new CN.BuyMaterialInfo(), NotEnough);
		c.A.Grant(id, number);
		return new CN.BuyMaterialInfo();
	}

	// One offer per slot, drawn again each day or on a paid refresh.
	static CN.MedalShopItemData MedalShopOffer(Ctx c, bool renew)
	{
		if (renew || c.A.MedalShopTime <= DateTime.Now)
		{
			c.A.MedalShop = c.T.Rows("MedalShop").GroupBy(r => Tables.I(r, "SlotId")).Select(g => new[] { (int)Tables.I(g.ElementAt(c.S.Roll(g.Count())), "MedalShopId"), 1 }).ToList();
			c.A.MedalShopTime = DateTime.Today.AddDays(1);
		}
		return new CN.MedalShopItemData { shopitemid = string.Join(",", c.A.MedalShop.Select(o => o[0])), itemAvailable = string.Join(",", c.A.MedalShop.Select(o => o[1])) };
	}

	static HttpNetwork.Packet MedalStore(Ctx c)
	{
		return MedalShopOffer(c, false);
	}

	static HttpNetwork.Packet MedalShopRefresh(Ctx c)
	{
		if (!c.A.Pay(2, c.T.Config("NeedCashForRefreshingMedalShop")))
			return Err(new CN.MedalShopItemData(), NotEnough);
		return MedalShopOffer(c, true);
	}

	static HttpNetwork.Packet BuyMedalShop(Ctx c)
	{
		int id = c.Int("medalshopid");
		int[] offer = c.A.MedalShop.Find(o => o[0] == id && o[1] == 1);
		JsonData row = c.T.Row("MedalShop", "MedalShopId", id);
		if (offer == null || row == null)
			return Err(new CN.MedalShopBuyInfo(), Invalid);
		if (!c.A.Pay((int)Tables.I(row, "PriceItemId"), Tables.I(row, "Price")))
			return Err(new CN.MedalShopBuyInfo(), NotEnough);
		c.A.Grant((int)Tables.I(row, "ItemId"), Tables.I(row, "Number"));
		offer[1] = 0;
		return new CN.MedalShopBuyInfo { rankingreward = c.A.Medal };
	}

	// The server holds no store key and cannot verify a receipt, so no purchase is ever granted.
	static HttpNetwork.Packet BuyPurchaseItem(Ctx c)
	{
		return Err(new CN.IAPInfo { marketorder = new CN.MarketOrder[0] }, PurchaseFailed);
	}

	static string AdKey(int type)
	{
		return DateTime.Today.ToString("yyyyMMdd") + ":" + type;
	}

	static int AdCount(Account a, int type)
	{
		int n;
		return a.AdCounts.TryGetValue(AdKey(type), out n) ? n : 0;
	}

	// Type 1 is the reward ad, type 2 the revival ad, each within its daily count.
	static HttpNetwork.Packet StartAD(Ctx c)
	{
		int type = c.Int("type");
		int max = c.T.Config(type == 1 ? "Adreward_DailyMaxCount_Global" : "AdviewRelay_DailyMaxCount_Global");
		if (type < 1 || type > 2 || AdCount(c.A, type) >= max)
			return Err(new CN.CommonPacket(), NotAllowed);
		c.A.AdUid = c.S.Roll(1000000) + 1;
		c.A.AdType = type;
		return new CN.CommonPacket { uid = c.A.AdUid };
	}

	static HttpNetwork.Packet EndAd(Ctx c)
	{
		int type = c.Int("type");
		if (c.A.AdUid == 0 || c.Int("uid") != c.A.AdUid || type != c.A.AdType)
			return Err(new CN.CommonPacket(), Invalid);
		c.A.AdUid = 0;
		c.A.AdCounts[AdKey(type)] = AdCount(c.A, type) + 1;
		if (type == 1)
		{
			c.A.Grant(2, c.T.Config("Adreward_Value_Global"));
			c.A.RewardAdTime = DateTime.Now;
		}
		return new CN.CommonPacket { v_cnt = AdCount(c.A, type) };
	}
}
