// Stand-in for the game's server: one player's account, the goods it holds and the fields every reply carries.
using System;
using System.Collections.Generic;
using System.Reflection;
using LitJson;
using CN = CustomNetwork;

/// <summary>
/// Keeps one player's state in memory. The constructor sets full stamina and the default treasure
/// inventory, grants the first Item row that is a Character with Price 0, and opens one Questinfo
/// per Quest row. Uid numbers come from a counter that starts at userId * 100000, so user 7's first
/// uid is 700001. Grant sorts goods by their item type in the tables. Pay checks all costs before
/// taking any, then deducts them through Grant with negative numbers. Fill first recharges stamina
/// by whole elapsed intervals, then writes currencies, timers and inventory arrays onto a reply
/// packet by reflection.
/// </summary>
public class Account
{
	public class Score
	{
		public int Episode;
		public long Value;
		public int Distance;
		public DateTime Time;
	}

	public int UserId, UserCode, NextSeq, NumChangeNickName, Level = 1, Exp, Stamina, SocialPoint, Medal, RandomBooster;
	public int PlayCode, TreasureInven, TreasureSlot, ExtendInven, AttendanceCount, AdUid, AdType, EventPush;
	public string ClientId, PlatformId = "", NickName = "", PushId = "", Relay = "0,0", FacebookId = "";
	public long Coin, Cash, CharacterUid;
	// The part of Coin and Cash bought in the store: none, as no purchase receipt is granted.
	public long CoinPay, CashPay;
	public DateTime StaminaTime = DateTime.Now, LastLogin, QuestRefresh = DateTime.Now, MedalShopTime, RewardAdTime;
	public List<CN.ServerItemInfo> Characters = new List<CN.ServerItemInfo>(), Treasures = new List<CN.ServerItemInfo>();
	public List<CN.ConsumableItemInfo> Consumables = new List<CN.ConsumableItemInfo>();
	public List<CN.MaterialInfo> Materials = new List<CN.MaterialInfo>();
	public List<CN.Buddyinfo> Buddies = new List<CN.Buddyinfo>(), Evolved = new List<CN.Buddyinfo>();
	public List<CN.Questinfo> Quests = new List<CN.Questinfo>();
	public List<CN.MailInfo> Mails = new List<CN.MailInfo>();
	public List<CN.GachaData> FreeGacha = new List<CN.GachaData>();
	public List<Score> Scores = new List<Score>();
	public List<int> Friends = new List<int>(), Requests = new List<int>();
	public Dictionary<int, DateTime> SocialSent = new Dictionary<int, DateTime>();
	public Dictionary<string, int> AdCounts = new Dictionary<string, int>();
	public List<int[]> MedalShop = new List<int[]>();
	public HashSet<string> Claimed = new HashSet<string>();
	readonly Tables T;
	long nextUid;
	int socialOfDay;
	DateTime socialDay;

	public Account(Tables tables, int userId)
	{
		T = tables;
		UserId = userId;
		nextUid = userId * 100000L;
		Stamina = T.Config("RechargeableMaxStamina");
		TreasureInven = T.Config("DefaultNumberOfTreasureInven");
		JsonData first = T.Rows("Item").Find(r => Tables.S(r, "ItemType") == "Character" && Tables.I(r, "Price") == 0);
		CharacterUid = AddCharacter((int)Tables.I(first, "ItemId")).u;
		foreach (JsonData q in T.Rows("Quest"))
			Quests.Add(new CN.Questinfo { q = (int)Tables.I(q, "Id") });
	}

	public long Uid()
	{
		return ++nextUid;
	}

	int StaminaInterval
	{
		get { return Math.Max(1, T.Config("StaminaChargingTime") * 60); }
	}

	public void Recharge()
	{
		int max = T.Config("RechargeableMaxStamina");
		int points = (int)((DateTime.Now - StaminaTime).TotalSeconds / StaminaInterval);
		if (Stamina >= max)
			StaminaTime = DateTime.Now;
		else if (points > 0)
		{
			Stamina = Math.Min(max, Stamina + points);
			StaminaTime = Stamina >= max ? DateTime.Now : StaminaTime.AddSeconds(points * StaminaInterval);
		}
	}

	// The shared fields of every reply; inventory lists always go out whole, other lists as [] rather than null.
	public void Fill(CN.CommonPacket p)
	{
		Recharge();
		p.ci = Coin;
		p.cs = Cash;
		p.st = Stamina;
		p.sts = Stamina < T.Config("RechargeableMaxStamina") ? StaminaInterval - (int)(DateTime.Now - StaminaTime).TotalSeconds : 0;
		p.mst = Math.Max(0, (int)(MedalShopTime - DateTime.Now).TotalSeconds);
		p.sp = SocialPoint;
		p.sdt = DateTime.Now;
		foreach (FieldInfo f in p.GetType().GetFields())
		{
			object v = null;
			switch (f.Name)
			{
				case "characterlist": v = Characters.ToArray(); break;
				case "treasurelist": v = Treasures.ToArray(); break;
				case "materiallist": v = Materials.ToArray(); break;
				case "consumableItemList":
				case "consumableitemlist": v = Consumables.ToArray(); break;
				case "buddyList": v = f.GetValue(p) == null ? Buddies.ToArray() : null; break;
			}
			if (v == null && f.FieldType.IsArray && f.GetValue(p) == null)
				v = Array.CreateInstance(f.FieldType.GetElementType(), 0);
			if (v != null)
				f.SetValue(p, v);
		}
	}

	public CN.ServerItemInfo AddCharacter(int itemId)
	{
		CN.ServerItemInfo c = new CN.ServerItemInfo { u = Uid(), i = itemId, l = 1, n = 1, sk = new CN.ItemSkill[0] };
		OpenSkills(c);
		Characters.Add(c);
		return c;
	}

	// Gives the character, at their default level, the abilities it has opened: a skill opens at its
	// OpenLevel of break limits, and after evolving if it is OpenIfEvolved.
	public void OpenSkills(CN.ServerItemInfo ch)
	{
		List<CN.ItemSkill> skills = new List<CN.ItemSkill>(ch.sk);
		foreach (JsonData a in T.Where("ItemAbility", "ItemId", ch.i))
		{
			int id = (int)Tables.I(a, "ItemAbilityId");
			bool open = Tables.S(a, "EnhanceType") != "SkillLevel" || Tables.I(a, "OpenLevel") <= ch.bl && Tables.I(a, "OpenIfEvolved") <= ch.e;
			if (open && !skills.Exists(s => s.a == id))
				skills.Add(new CN.ItemSkill { u = Uid(), a = id, l = (int)Tables.I(a, "DefaultLevel") });
		}
		ch.sk = skills.ToArray();
	}

	public int MaxLevel(CN.ServerItemInfo ch)
	{
		return T.Config("DefaultCharacterMaxLevel") + ch.bl * T.Config("PlusCharacterMaxLevelPerBreakLimit");
	}

	public long Has(int itemId)
	{
		switch (T.ItemType(itemId))
		{
			case "Coin": return Coin;
			case "Cash": return Cash;
			case "Medal": return Medal;
			case "Stamina": return Stamina;
		}
		CN.MaterialInfo m = Materials.Find(x => x.i == itemId);
		CN.ConsumableItemInfo ci = Consumables.Find(x => x.i == itemId);
		return m != null ? m.n : ci != null ? ci.n : 0;
	}

	// Takes every cost {itemId, number} or, if one is short, nothing.
	public bool Pay(List<long[]> costs)
	{
		foreach (long[] cost in costs)
			if (cost[1] < 0 || Has((int)cost[0]) < cost[1])
				return false;
		foreach (long[] cost in costs)
			Grant((int)cost[0], -cost[1]);
		return true;
	}

	public bool Pay(int itemId, long number)
	{
		return Pay(new List<long[]> { new long[] { itemId, number } });
	}

	// Adds goods by their item type; in-game pickups and unknown ids change nothing.
	public void Grant(int itemId, long number)
	{
		switch (T.ItemType(itemId))
		{
			case "Coin": Coin += number; break;
			case "Cash": Cash += number; break;
			case "Medal": Medal += (int)number; break;
			case "Stamina":
			case "StaminaPoint": Stamina += (int)number; break;
			case "Exp": AddExp((int)number); break;
			case "Character":
				if (number > 0 && Characters.Find(x => x.i == itemId) == null)
					AddCharacter(itemId);
				break;
			case "Treasure":
				for (int k = 0; k < number; k++)
					Treasures.Add(new CN.ServerItemInfo { u = Uid(), i = itemId, n = 1, sk = new CN.ItemSkill[0] });
				break;
			case "Buddy":
				// A buddy comes with its base ability, the [buddy, ability item] entry of BuddyEvolve's step 0.
				string[] ability = Tables.Nested(T.Row("BuddyEvolve", "BuddyEvolveStep", 0), "GainAbilityItemId").Find(x => x[0] == itemId.ToString());
				for (int k = 0; k < number; k++)
					Buddies.Add(new CN.Buddyinfo { u = Uid(), ui = UserId, i = itemId, a0 = ability == null ? 0 : int.Parse(ability[1]), ud = DateTime.UtcNow, ed = "" });
				break;
			case "ConsumableItem":
			case "ExpPotion":
			case "TiketGacha":
				CN.ConsumableItemInfo ci = Consumables.Find(x => x.i == itemId);
				if (ci == null)
					Consumables.Add(ci = new CN.ConsumableItemInfo { u = Uid(), i = itemId });
				ci.n += (int)number;
				if (ci.n <= 0)
					Consumables.Remove(ci);
				break;
			case "Material":
			case "Resource":
			case "OnlyGacha":
				CN.MaterialInfo m = Materials.Find(x => x.i == itemId);
				if (m == null)
					Materials.Add(m = new CN.MaterialInfo { i = itemId });
				m.n += (int)number;
				if (m.n <= 0)
					Materials.Remove(m);
				break;
		}
	}

	// The one place where mail is added: one gift a mail, kept for seven days.
	public void SendMail(string sender, string text, int itemId, long number)
	{
		Mails.Add(new CN.MailInfo { u = Uid(), n = sender, t = text, c = DateTime.Now.AddDays(7), g = new[] { new OngoingGameData.ItemInfo { u = Uid(), i = itemId, n = (int)number } } });
	}

	// Player exp with the level-ups and level-up rewards of PlayerLevelUpInfo, up to MaxPlayerLevel.
	public void AddExp(int exp)
	{
		Exp += exp;
		while (Level < T.Config("MaxPlayerLevel"))
		{
			JsonData next = T.Row("PlayerLevelUpInfo", "Level", Level + 1);
			if (next == null || Exp < Tables.I(next, "NeedExp"))
				break;
			Exp -= (int)Tables.I(next, "NeedExp");
			Level++;
			foreach (string[] reward in Tables.Nested(next, "LevelUpReward_Json"))
				Grant(int.Parse(reward[0]), long.Parse(reward[1]));
		}
	}

	// Character exp with the level-ups of CharacterNeedExpForLevelUp, up to the level its break limits allow.
	public void AddCharacterExp(CN.ServerItemInfo ch, int exp)
	{
		ch.x += exp;
		while (ch.l < MaxLevel(ch))
		{
			JsonData next = T.Row("CharacterNeedExpForLevelUp", "Level", ch.l + 1);
			if (next == null || ch.x < Tables.I(next, "Exp"))
				break;
			ch.x -= (int)Tables.I(next, "Exp");
			ch.l++;
		}
	}

	public int SocialToday
	{
		get { return socialDay == DateTime.Today ? socialOfDay : 0; }
	}

	// Social points earned by sending hearts, within the daily and total caps.
	public void AddSocial(int points)
	{
		int gain = Math.Max(0, Math.Min(points, T.Config("MaxSocialpointDaily") - SocialToday));
		socialOfDay = SocialToday + gain;
		socialDay = DateTime.Today;
		SocialPoint = Math.Min(T.Config("MaxSocialPoint"), SocialPoint + gain);
	}

	public CN.FriendInfo Info(int rank, long score)
	{
		CN.ServerItemInfo c = Characters.Find(x => x.u == CharacterUid);
		return new CN.FriendInfo { ui = UserId, fu = UserId, p = PlatformId, n = NickName, l = Level, ld = LastLogin, r = rank, bs = score, i = c == null ? 0 : c.i, st = DateTime.MinValue, rc = "", ei = "", el = "", ev = "", b = "", cc = "" };
	}
}
