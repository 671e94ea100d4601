// Stand-in for the game's server: the character, treasure, gacha, extract and buddy commands.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using ZenvoMex;
using CN = CustomNetwork;

public static partial class Handlers
{
	static CN.ServerItemInfo Character(Ctx c)
	{
		return c.A.Characters.Find(x => x.u == c.Long("uid"));
	}

	static CN.ServerItemInfo Treasure(Ctx c, string key)
	{
		return c.A.Treasures.Find(x => x.u == c.Long(key));
	}

	static CN.Buddyinfo Buddy(Ctx c)
	{
		return c.A.Buddies.Find(x => x.u == c.Long("BuddyUID"));
	}

	static bool Chance(Ctx c, long chance)
	{
		return c.S.Roll(10000) < chance;
	}

	// One row picked with the weights in column key.
	static JsonData Pick(Ctx c, List<JsonData> rows, string key)
	{
		long total = rows.Sum(r => Tables.I(r, key)), roll = c.S.Roll((int)Math.Max(1, total));
		foreach (JsonData r in rows)
			if ((roll -= Tables.I(r, key)) < 0)
				return r;
		return null;
	}

	// The cost rows of WhatNeedToEvolve: subtype 2 is the cash price (price type 1), 1 the coin and material price.
	static List<JsonData> EvolveRows(Ctx c, int itemId, int priceType)
	{
		return c.T.Where("WhatNeedToEvolve", "ItemId", itemId).FindAll(r => Tables.I(r, "SubType") == (priceType == 1 ? 2 : 1));
	}

	static List<long[]> Costs(List<JsonData> rows, string item, string number)
	{
		return rows.Select(r => new long[] { Tables.I(r, item), Tables.I(r, number) }).ToList();
	}

	static CN.ITEMLIST CharacterList(Ctx c)
	{
		return new CN.ITEMLIST { list = c.A.Characters.ToArray(), RelayCharacterId = c.A.Relay };
	}

	static CN.ITEMLIST TreasureList(Ctx c)
	{
		return new CN.ITEMLIST { list = c.A.Treasures.ToArray() };
	}

	static HttpNetwork.Packet GetCharacterList(Ctx c)
	{
		return CharacterList(c);
	}

	static HttpNetwork.Packet ChoiceCharacter(Ctx c)
	{
		CN.ServerItemInfo ch = Character(c);
		string relay = c.Str("relaycharacterid");
		if (ch == null || c.Ids("relaycharacterid").Exists(id => id != 0 && !c.A.Characters.Exists(x => x.i == id)))
			return Err(new CN.ChoiceCharacterInfo(), NotFound);
		c.A.CharacterUid = ch.u;
		if (relay.Length > 0)
			c.A.Relay = relay;
		return new CN.ChoiceCharacterInfo { characteruid = ch.u, relaycharacterids = c.A.Relay };
	}

	// Charged in the currency the client chose, from the columns it shows: CashPrices in diamonds (price type 1); else Price
	// in the character's pieces, or in coins with CoinPrices_EventFactor applied.
	static HttpNetwork.Packet BuyCharacter(Ctx c)
	{
		int id = c.Int("characterid");
		JsonData row = c.T.Row("Item", "ItemId", id);
		if (c.T.ItemType(id) != "Character" || c.A.Characters.Exists(x => x.i == id))
			return Err(new CN.CharacterDataInfo(), Invalid);
		int priceItem = (int)Tables.I(row, "PriceItemId");
		long price = Tables.I(row, "Price"), factor = Tables.I(row, "CoinPrices_EventFactor");
		bool pieces = priceItem >= 150001 && priceItem < 200001;
		if (!(c.Int("pricetype") == 1 ? c.A.Pay(2, Tables.I(row, "CashPrices")) : pieces ? c.A.Pay(priceItem, price) : c.A.Pay(1, factor == 0 ? price : price * factor / 100)))
			return Err(new CN.CharacterDataInfo(), NotEnough);
		c.A.AddCharacter(id);
		return new CN.CharacterDataInfo { list = c.A.Characters.ToArray(), RelayCharacterId = c.A.Relay };
	}

	// A character evolves once its break limits have raised its level cap to LevelAbleToCharacterEvolve, as the
	// break-limit screen shows; evolving opens its skills that need it.
	static HttpNetwork.Packet EvolveCharacter(Ctx c)
	{
		CN.ServerItemInfo ch = Character(c);
		if (ch == null || ch.e != 0 || c.A.MaxLevel(ch) < c.T.Config("LevelAbleToCharacterEvolve"))
			return Err(new CN.ITEMLIST(), Invalid);
		List<JsonData> rows = EvolveRows(c, ch.i, c.Int("pricetype"));
		if (rows.Count == 0 || !c.A.Pay(Costs(rows, "SourceItemId", "ItemValue")))
			return Err(new CN.ITEMLIST(), NotEnough);
		if (Chance(c, Tables.I(rows[0], "Chance")))
			ch.e = 1;
		c.A.OpenSkills(ch);
		return CharacterList(c);
	}

	static HttpNetwork.Packet CharacterBreakLimit(Ctx c)
	{
		CN.ServerItemInfo ch = Character(c);
		List<JsonData> rows = ch == null ? new List<JsonData>() : c.T.Where("WhatNeedToBreakLimit", "ItemId", ch.i).FindAll(r => Tables.I(r, "Step") == ch.bl + 1);
		if (rows.Count == 0)
			return Err(new CN.ITEMLIST(), Invalid);
		if (!c.A.Pay(Costs(rows, "SourceItemId", "ItemValue")))
			return Err(new CN.ITEMLIST(), NotEnough);
		ch.bl++;
		c.A.OpenSkills(ch);
		return CharacterList(c);
	}

	static HttpNetwork.Packet EnhanceCharacterSkill(Ctx c)
	{
		CN.ServerItemInfo ch = Character(c);
		int abilityId = c.Int("abilityid");
		CN.ItemSkill skill = ch == null ? null : ch.sk.FirstOrDefault(s => s.a == abilityId);
		JsonData row = skill == null ? null : c.T.Where("WhatNeedToSkillEnhance", "ItemAbilityId", abilityId).Find(r => Tables.I(r, "EnhanceLevel") == skill.l + 1);
		if (row == null || skill.l >= Tables.I(c.T.Row("ItemAbility", "ItemAbilityId", abilityId), "MaxLevel"))
			return Err(new CN.CharacterDataInfo(), Invalid);
		if (!c.A.Pay((int)Tables.I(row, "ResourceItemId"), Tables.I(row, "ResourceItemNumber")))
			return Err(new CN.CharacterDataInfo(), NotEnough);
		skill.l++;
		return new CN.CharacterDataInfo { list = c.A.Characters.ToArray(), RelayCharacterId = c.A.Relay };
	}

	// Each potion gives the Value2 of its ability as character exp.
	static HttpNetwork.Packet UseCharacterExpItem(Ctx c)
	{
		CN.ServerItemInfo ch = Character(c);
		int itemId = c.Int("itemid"), count = c.Int("usecount");
		JsonData ability = c.T.Row("ItemAbility", "ItemId", itemId);
		JsonData value = ability == null ? null : c.T.Row("ItemAbilityValue", "ItemAbilityId", Tables.I(ability, "ItemAbilityId"));
		if (ch == null || value == null || count <= 0)
			return Err(new CN.UseCharacterExpItemInfo(), Invalid);
		if (!c.A.Pay(itemId, count))
			return Err(new CN.UseCharacterExpItemInfo(), NotEnough);
		c.A.AddCharacterExp(ch, (int)Tables.I(value, "Value2") * count);
		return new CN.UseCharacterExpItemInfo { list = c.A.Characters.ToArray() };
	}

	static HttpNetwork.Packet GetTreasureList(Ctx c)
	{
		return TreasureList(c);
	}

	static HttpNetwork.Packet SellTreasure(Ctx c)
	{
		CN.ServerItemInfo t = Treasure(c, "uid");
		if (t == null || t.sn > 0)
			return Err(new CN.ITEMLIST(), Invalid);
		c.A.Treasures.Remove(t);
		c.A.Coin += Tables.I(c.T.Row("Item", "ItemId", t.i), "SalePrices");
		return TreasureList(c);
	}

	// Slots count from 1 up to the number the account has opened.
	static HttpNetwork.Packet PutOnTreasure(Ctx c)
	{
		CN.ServerItemInfo t = Treasure(c, "treasureuid");
		int slot = c.Int("slotnumber");
		if (t == null || slot < 1 || slot > c.A.TreasureSlot)
			return Err(new CN.ITEMLIST(), Invalid);
		foreach (CN.ServerItemInfo other in c.A.Treasures.Where(x => x.sn == slot))
			other.sn = 0;
		t.sn = slot;
		return TreasureList(c);
	}

	static HttpNetwork.Packet TakeOffTreasure(Ctx c)
	{
		CN.ServerItemInfo t = Treasure(c, "treasureuid");
		if (t == null)
			return Err(new CN.ITEMLIST(), NotFound);
		t.sn = 0;
		return TreasureList(c);
	}

	// The first WhatNeedToEnhance row of the treasure's grade whose level passes the given one, as the client reads the table.
	static JsonData EnhanceRow(Ctx c, CN.ServerItemInfo t, int level)
	{
		long grade = Tables.I(c.T.Row("Item", "ItemId", t.i), "Grade");
		return c.T.Rows("WhatNeedToEnhance").Find(r => Tables.S(r, "ItemType") == "Treasure" && Tables.I(r, "Grade") == grade && Tables.I(r, "EnhanceLevel") > level);
	}

	// A new treasure is at level 0; a step costs the next level's price, and its great-success chance is that level's; a great success raises two levels.
	static HttpNetwork.Packet EnhanceTreasure(Ctx c)
	{
		CN.ServerItemInfo t = Treasure(c, "treasureuid");
		int max = c.T.Config("MaxTreasureEnhanceStep");
		JsonData cost = t == null || t.l >= max ? null : EnhanceRow(c, t, t.l);
		if (cost == null)
			return Err(new CN.UpgradeTreasure(), Invalid);
		long grade = Tables.I(c.T.Row("Item", "ItemId", t.i), "Grade"), level = Tables.I(cost, "EnhanceLevel");
		JsonData chance = c.T.Rows("ChanceOfGreatSuccess").Find(r => Tables.S(r, "ItemType") == "Treasure" && Tables.I(r, "Grade") == grade && Tables.I(r, "Level") == level);
		bool cash = c.Int("pricetype") == 1;
		if (!c.A.Pay(cash ? 2 : 1, Tables.I(cost, cash ? "CashPrices" : "CoinPrices")))
			return Err(new CN.UpgradeTreasure(), NotEnough);
		bool great = Chance(c, Tables.I(chance, cash ? "ChanceFromCash" : "ChanceFromCoin"));
		t.l = Math.Min(max, t.l + (great ? 2 : 1));
		return new CN.UpgradeTreasure { isGreatSuccess = great ? 1 : 0, list = c.A.Treasures.ToArray() };
	}

	// Paid as the evolve screen shows it: the price of the enhance row past MaxTreasureEnhanceStep in coins or cash, and the
	// materials of the coin rows; the chance is that of the rows of the price type.
	static HttpNetwork.Packet EvolveTreasure(Ctx c)
	{
		CN.ServerItemInfo t = Treasure(c, "treasureuid");
		List<JsonData> materials = t == null || t.e != 0 ? new List<JsonData>() : EvolveRows(c, t.i, 0);
		if (materials.Count == 0)
			return Err(new CN.ITEMLIST(), Invalid);
		bool cash = c.Int("pricetype") == 1;
		List<long[]> costs = Costs(materials, "SourceItemId", "ItemValue");
		costs.Add(new long[] { cash ? 2 : 1, Tables.I(EnhanceRow(c, t, c.T.Config("MaxTreasureEnhanceStep")), cash ? "CashPrices" : "CoinPrices") });
		if (!c.A.Pay(costs))
			return Err(new CN.ITEMLIST(), NotEnough);
		List<JsonData> rows = EvolveRows(c, t.i, cash ? 1 : 0);
		if (Chance(c, rows.Count == 0 ? 0 : rows.Min(r => Tables.I(r, "Chance"))))
			t.e = 1;
		return TreasureList(c);
	}

	// Each extension costs FactorA + FactorB per earlier extension in cash, capped, and adds FactorB places.
	static HttpNetwork.Packet ExtendTreasureInven(Ctx c)
	{
		int b = c.T.Config("ExtendTreasureInvenCostFactorB");
		int cost = Math.Min(c.T.Config("ExtendTreasureInvenCostFactorA") + c.A.ExtendInven * b, c.T.Config("MaxExtendTreasureInvenCost"));
		if (!c.A.Pay(2, cost))
			return Err(new CN.ExtendInven(), NotEnough);
		c.A.TreasureInven += b;
		c.A.ExtendInven++;
		return new CN.ExtendInven { ExtendInvenNumber = c.A.ExtendInven, InvenNumber = c.A.TreasureInven, TreasureSlotNumber = c.A.TreasureSlot };
	}

	// The next TreasureSlot step of ExtendInven; pricetype 1 pays its cash price, 0 its coin price.
	static HttpNetwork.Packet ExtendTreasureSlot(Ctx c)
	{
		JsonData row = c.T.Rows("ExtendInven").Find(r => Tables.S(r, "Type") == "TreasureSlot" && Tables.I(r, "Step") == c.A.TreasureSlot + 1);
		if (row == null)
			return Err(new CN.ExtendInven(), Invalid);
		bool cash = c.Int("pricetype") == 1;
		if (!c.A.Pay(cash ? 2 : 1, Tables.I(row, cash ? "CashPrices" : "CoinPrices")))
			return Err(new CN.ExtendInven(), NotEnough);
		c.A.TreasureSlot += (int)Math.Max(1, Tables.I(row, "PlusInvenNumberWithExtending"));
		return new CN.ExtendInven { ExtendInvenNumber = c.A.ExtendInven, InvenNumber = c.A.TreasureInven, TreasureSlotNumber = c.A.TreasureSlot };
	}

	// Breaks the items up: an entry with a uid is a treasure, one without is one piece of a material. Each Extract row of an
	// item yields its output with its chance, in a number picked from ExtractNumber.
	static HttpNetwork.Packet Extract(Ctx c)
	{
		List<long> ids = c.Ids("itemid"), uids = c.Ids("itemuid");
		if (ids.Count == 0 || ids.Count != uids.Count)
			return Err(new CN.ExtractTreasureData(), Invalid);
		List<CN.ServerItemInfo> treasures = uids.Where(uid => uid != 0).Select(uid => c.A.Treasures.Find(x => x.u == uid)).ToList();
		List<long> pieces = ids.Where((id, k) => uids[k] == 0).ToList();
		if (treasures.Exists(t => t == null || t.sn > 0) || pieces.Exists(id => c.T.Where("Extract", "SourceItemId", id).Count == 0))
			return Err(new CN.ExtractTreasureData(), Invalid);
		if (!c.A.Pay(pieces.GroupBy(id => id).Select(g => new long[] { g.Key, g.Count() }).ToList()))
			return Err(new CN.ExtractTreasureData(), NotEnough);
		List<string> got = new List<string>();
		int total = 0;
		foreach (CN.ServerItemInfo t in treasures)
			c.A.Treasures.Remove(t);
		foreach (long id in treasures.Select(t => (long)t.i).Concat(pieces))
		{
			foreach (JsonData row in c.T.Where("Extract", "SourceItemId", id).Where(r => Chance(c, Tables.I(r, "Chance"))))
			{
				int number = (int)Tables.I(Pick(c, c.T.Where("ExtractNumber", "ExtractId", Tables.I(row, "Id")), "Chance"), "Number");
				c.A.Grant((int)Tables.I(row, "OutputItemId"), number);
				got.Add(Tables.S(row, "OutputItemId"));
				total += number;
			}
		}
		return new CN.ExtractTreasureData { getitemlist = new CN.ExtractGetItemInfo { g = "", c = "", i = string.Join(",", got), n = total } };
	}

	// buytype 0 is the free draw once FreeCoolTime has passed; otherwise the price is paid. Owned characters are not drawn again.
	static HttpNetwork.Packet Gacha(Ctx c)
	{
		int id = c.Int("gachaid");
		JsonData row = c.T.Row("Gacha", "GachaId", id);
		CN.GachaData free = c.A.FreeGacha.Find(x => x.g == id);
		if (row == null)
			return Err(new CN.ExtractTreasureData(), NotFound);
		if (c.Int("buytype") == 0)
		{
			if (Tables.I(row, "FreeCoolTime") <= 0 || free != null && free.t.AddSeconds(Tables.I(row, "FreeCoolTime")) > DateTime.Now)
				return Err(new CN.ExtractTreasureData(), Invalid);
			if (free == null)
				c.A.FreeGacha.Add(free = new CN.GachaData { g = id });
			free.t = DateTime.Now;
		}
		else
		{
			long price = Tables.I(row, "Price"), factor = Tables.I(row, "Prices_SaleFactor");
			JsonData currency = c.T.Rows("Item").Find(r => Tables.S(r, "ItemType") == Tables.S(row, "PriceType"));
			if (!c.A.Pay((int)Tables.I(currency, "ItemId"), factor > 0 ? price * factor / 100 : price))
				return Err(new CN.ExtractTreasureData(), NotEnough);
		}
		List<JsonData> items = c.T.Where("GachaItem", "GachaId", id).FindAll(r => !c.A.Characters.Exists(x => x.i == Tables.I(r, "ItemId")));
		JsonData pick = Pick(c, items, "ChanceIfBuyGlobal");
		CN.ExtractGetItemInfo got = new CN.ExtractGetItemInfo { g = "", i = "", c = "" };
		if (pick != null)
		{
			int itemId = (int)Tables.I(pick, "ItemId");
			c.A.Grant(itemId, Tables.I(pick, "Number"));
			string type = c.T.ItemType(itemId);
			if (type == "Treasure")
				got.g = itemId.ToString();
			else if (type == "Character")
				got.c = itemId.ToString();
			else
				got.i = itemId.ToString();
			got.n = (int)Tables.I(pick, "Number");
		}
		return new CN.ExtractTreasureData { getitemlist = got, GachaCreateTime = free == null ? DateTime.MinValue : free.t };
	}

	static HttpNetwork.Packet GetConsumableItemList(Ctx c)
	{
		return new CN.ConsumableItemList();
	}

	static HttpNetwork.Packet GetMaterialList(Ctx c)
	{
		return new CN.MaterialList();
	}

	// An evolution that has run its time gains the next level and one ability of BuddyEvolve; the lobby
	// shows it once.
	static void FinishEvolve(Ctx c, CN.Buddyinfo b)
	{
		c.A.Evolved.Add(b);
		JsonData row = c.T.Row("BuddyEvolve", "BuddyEvolveStep", b.l + 1);
		List<string[]> abilities = Tables.Nested(row, "GainAbilityItemId"), chances = Tables.Nested(row, "Chance");
		long roll = c.S.Roll(Math.Max(1, chances.Sum(x => int.Parse(x[0]))));
		int k = 0;
		while (k < chances.Count - 1 && (roll -= int.Parse(chances[k][0])) >= 0)
			k++;
		int ability = abilities.Count > k ? int.Parse(abilities[k][0]) : 0;
		b.l++;
		if (b.l == 1) b.a1 = ability;
		if (b.l == 2) b.a2 = ability;
		if (b.l == 3) b.a3 = ability;
		b.e = 0;
		b.et = 0;
	}

	static CN.BuddyEvolveInfo BuddyChanged(Ctx c, CN.Buddyinfo b, int paidItem)
	{
		string type = c.T.ItemType(paidItem);
		bool counted = type == "Material" || type == "ConsumableItem";
		CN.MaterialInfo[] paid = counted ? new[] { new CN.MaterialInfo { i = paidItem, n = (int)c.A.Has(paidItem) } } : new CN.MaterialInfo[0];
		return new CN.BuddyEvolveInfo { bd_tf = 1, buddy_info = new[] { b }, material_info = paid };
	}

	static void FinishDueEvolves(Ctx c)
	{
		foreach (CN.Buddyinfo b in c.A.Buddies.Where(x => x.e != 0 && x.ud.AddSeconds(x.et) <= DateTime.UtcNow))
			FinishEvolve(c, b);
	}

	// The buddies whose evolution finished since the lobby last showed them.
	static CN.Buddyinfo[] EvolvedUnseen(Ctx c)
	{
		FinishDueEvolves(c);
		CN.Buddyinfo[] evolved = c.A.Evolved.ToArray();
		c.A.Evolved.Clear();
		return evolved;
	}

	// Type 1 lists every buddy, type 2 those whose evolution finished unseen.
	static HttpNetwork.Packet GetBuddyList(Ctx c)
	{
		FinishDueEvolves(c);
		return new CN.BuddyList { buddyList = c.Int("type") == 2 ? EvolvedUnseen(c) : null };
	}

	// The diamonds that finish an evolution now, as the evolve screen shows them: between the
	// EvolveSteptime/EvolveStepDia points around the time left (below the first, from 1 at 60 s).
	static long InstantEvolvePrice(Ctx c, CN.Buddyinfo b)
	{
		double left = (b.ud.AddSeconds(b.et) - DateTime.UtcNow).TotalSeconds;
		int k = 1;
		while (k < 4 && left > c.T.Config("EvolveSteptime" + k))
			k++;
		double minTime = k == 1 ? 60 : c.T.Config("EvolveSteptime" + (k - 1)), minDia = k == 1 ? 1 : c.T.Config("EvolveStepDia" + (k - 1));
		double maxTime = c.T.Config("EvolveSteptime" + k), maxDia = c.T.Config("EvolveStepDia" + k);
		return left <= 0 ? 0 : (long)Math.Round((maxDia - minDia) / (maxTime - minTime) * (left - maxTime) + maxDia, 0);
	}

	static HttpNetwork.Packet EquipBuddy(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		CN.ServerItemInfo ch = c.A.Characters.Find(x => x.u == c.Long("CharUID"));
		if (b == null || ch == null)
			return Err(new CN.BuddyBehaviorinfo(), NotFound);
		foreach (CN.Buddyinfo other in c.A.Buddies.Where(x => x.cu == ch.u && x.eq != 0))
			other.eq = 0;
		b.eq = 1;
		b.cu = ch.u;
		b.ci = ch.i;
		return new CN.BuddyBehaviorinfo { bd_tf = 1 };
	}

	static HttpNetwork.Packet UnEquipBuddy(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		if (b == null)
			return Err(new CN.BuddyBehaviorinfo(), NotFound);
		b.eq = 0;
		return new CN.BuddyBehaviorinfo { bd_tf = 1 };
	}

	static HttpNetwork.Packet SetImPrinting(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		CN.ServerItemInfo ch = c.A.Characters.Find(x => x.u == c.Long("CharUID"));
		if (b == null || ch == null)
			return Err(new CN.BuddyEvolveInfo(), NotFound);
		b.s = 1;
		b.cu = ch.u;
		b.ci = ch.i;
		return BuddyChanged(c, b, 0);
	}

	// Undoing the soul mate uses a soul mate plug (1001002), as the client counts.
	static HttpNetwork.Packet UnSetImPrinting(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		if (b == null || b.s == 0)
			return Err(new CN.BuddyBehaviorinfo(), Invalid);
		if (!c.A.Pay(1001002, 1))
			return Err(new CN.BuddyBehaviorinfo(), NotEnough);
		b.s = b.eq = b.ci = 0;
		b.cu = 0;
		return new CN.BuddyBehaviorinfo { bd_tf = 1 };
	}

	static HttpNetwork.Packet EvolveBuddy(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		JsonData row = b == null || b.e != 0 ? null : c.T.Row("BuddyEvolve", "BuddyEvolveStep", b.l + 1);
		if (row == null)
			return Err(new CN.BuddyEvolveInfo(), Invalid);
		int priceItem = (int)Tables.I(row, "EvolvePriceItemId");
		if (!c.A.Pay(priceItem, Tables.I(row, "EvolvePriceValue")))
			return Err(new CN.BuddyEvolveInfo(), NotEnough);
		b.e = 1;
		b.ud = DateTime.UtcNow;
		b.et = (int)Tables.I(row, "EvolveTime");
		b.ed = b.ud.AddSeconds(b.et).ToString("yyyy-MM-dd HH:mm:ss");
		return BuddyChanged(c, b, priceItem);
	}

	static HttpNetwork.Packet DirectEvolveBuddy(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		if (b == null || b.e == 0)
			return Err(new CN.BuddyEvolveInfo(), Invalid);
		if (!c.A.Pay(2, InstantEvolvePrice(c, b)))
			return Err(new CN.BuddyEvolveInfo(), NotEnough);
		FinishEvolve(c, b);
		return BuddyChanged(c, b, 0);
	}

	static HttpNetwork.Packet CancelEvolveBuddy(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		if (b == null || b.e == 0)
			return Err(new CN.BuddyEvolveInfo(), Invalid);
		b.e = b.et = 0;
		return BuddyChanged(c, b, 0);
	}

	// Going back one level uses a blue potion (1001001); the client takes it off its own count.
	static HttpNetwork.Packet DownEvolveBuddy(Ctx c)
	{
		CN.Buddyinfo b = Buddy(c);
		if (b == null || b.l == 0 || b.e != 0)
			return Err(new CN.BuddyEvolveInfo(), Invalid);
		if (!c.A.Pay(1001001, 1))
			return Err(new CN.BuddyEvolveInfo(), NotEnough);
		if (b.l == 1) b.a1 = 0;
		if (b.l == 2) b.a2 = 0;
		if (b.l == 3) b.a3 = 0;
		b.l--;
		return BuddyChanged(c, b, 0);
	}
}
