/*
 * Drives the treasure and item screens from a booted lobby and checks what each job did on the
 * in-process server's Account, and in some tests on the client's PlayerData. Each test makes a new
 * account with the statically imported ScreenTest helpers and grants items before Boot, so the
 * client sees them when it signs in. Prices are read back from the screens' own texts, not from
 * the tables, and compared with the change in the account's balance. Shortages are checked by
 * comparing the popup text with message 50025 filled with the name of item 1 or item 2.
 */
using System.Globalization;
using RennoTro;
using Xunit;
using static ScreenTest;

// The treasure and item screens as a player drives them from the lobby; the server's account shows what each job did.
public class TreasureTests
{
	[Fact]
	public void EnhancingWithCoinsChargesThePriceShownAndTooFewCoinsAreNamedAsCoins()
	{
		Account account = NewAccount("enhance", 0, 0);
		// Granted before Boot so the treasure is already in the account when the client signs in.
		account.Grant(500001, 1);
		Boot(account, "tap Button_Treasure\nwait 2\ntap Button_Upgrade\nwait 2\ntap Button_EmptySlot\nwait 2");
		TapTop("sp_obj_ActiveInven");
		Run("tap sp_btn_SelectBtn\nwait 1");
		StageEnhanceTreasure screen = UnityEngine.Object.FindObjectOfType<StageEnhanceTreasure>();
		// The shown price may carry thousands separators, as in 1,200, so it is parsed with the
		// invariant culture and AllowThousands.
		long price = long.Parse(screen.sp_txt_CommonUpGrageCoinDigit.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
		long coin = account.Coin;

		Run("tap sp_btn_CoinBtn\nwait 4");
		Assert.Equal("StageEnhanceTreasureResult", StageMgr.instance.CurPopupName);
		Assert.Equal(coin - price, account.Coin);
		// An enhance may reach level 1 or 2, so only that range is fixed. The client's copy must
		// then equal the server's level.
		Assert.InRange(account.Treasures[0].l, 1, 2);
		Assert.Equal(account.Treasures[0].l, PlayerData.instance.GetUserTreasureList()[0].EnhanceLevel);

		TapTop("Button_Close");
		// A second enhance must fail for want of coins, shown by message 50025 with item 1's name.
		Run("wait 1\ntap sp_btn_CoinBtn\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50025, ItemTableMgr.instance.GetItemData(1).Name), PopupText());
	}

	[Fact]
	public void EvolvingWithMaterialsAndDiamondsSpendsThemAndEvolvesTheTreasure()
	{
		Account account = NewAccount("evolve", 0, 5);
		account.Grant(500001, 1);
		account.Grant(12, 5);
		Boot(account, "tap Button_Treasure\nwait 2\ntap Button_Evolve\nwait 2\ntap Button_EmptyTreasure\nwait 2");
		TapTop("sp_obj_ActiveInven");
		Run("tap sp_btn_SelectBtn\nwait 1");
		StageEvolveTreasure screen = UnityEngine.Object.FindObjectOfType<StageEvolveTreasure>();
		// The coin price shown is above the account's coins, so the coin button must give the
		// shortage popup and leave evolution e at 0.
		Assert.True(long.Parse(screen.sp_txt_CoinBtnDigit.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture) > account.Coin);

		Run("tap sp_btn_CoinBtn\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50025, ItemTableMgr.instance.GetItemData(1).Name), PopupText());
		Run("tap Button_Cancel\nwait 1");
		Assert.Equal(0, account.Treasures[0].e);

		// The diamond price shown equals the whole Cash of 5, so evolving leaves Cash at 0 and
		// uses up all five of item 12.
		Assert.Equal(account.Cash.ToString(), screen.sp_txt_CashBtnDigit.text);
		Run("tap sp_btn_CashBtn\nwait 5");
		Assert.Equal("StagePopupEvolveSuccess", StageMgr.instance.CurPopupName);
		Assert.Equal(1, account.Treasures[0].e);
		Assert.Equal(0, account.Cash);
		Assert.Equal(0, account.Has(12));
	}

	[Fact]
	public void SellingFromTheDetailScreenPaysTheSalePrice()
	{
		Account account = NewAccount("sell", 0, 0);
		account.Grant(500001, 1);
		Boot(account, "tap Button_Treasure\nwait 2\ntap sp_obj_ActiveInven\nwait 2\ntap Button_Sell\nwait 2");
		// The sale price is read from the sell screen before the sale is confirmed.
		long price = long.Parse(UnityEngine.Object.FindObjectOfType<StageTreasureSell>().sp_txt_Cost.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
		long coin = account.Coin;

		TapTop("Button_Sell");
		Run("wait 1\ntap Button_OK\nwait 1");
		Assert.Empty(account.Treasures);
		Assert.Equal(coin + price, account.Coin);
		Assert.Empty(PlayerData.instance.GetUserTreasureList());
		// After the sale the set-treasure screen is showing again, with the inventory empty on
		// both the server and the client.
		Assert.Equal("StageSetTreasure", StageMgr.instance.CurStageOrPopup);
	}

	[Fact]
	public void ExtendingTheInventoryTakesItsDiamondPriceAndTooFewAreNamedAsDiamonds()
	{
		Account account = NewAccount("extend", 0, 15);
		Boot(account, "tap Button_Treasure\nwait 2\ntap sp_btn_InvenExpand\nwait 2");
		StageTreasureExtendInven screen = UnityEngine.Object.FindObjectOfType<StageTreasureExtendInven>();
		int places = account.TreasureInven;
		// The after-count shown must be the current places plus config
		// ExtendTreasureInvenCostFactorB; 30 places and a factor of 5 give 35.
		Assert.Equal((places + ConfigTableMgr.instance.GetConfigData("ExtendTreasureInvenCostFactorB")).ToString(), screen.sp_txt_AfterInvenCount.text);
		long price = long.Parse(screen.sp_txt_CashDigit.text);

		Run("tap Button_Buy\nwait 1");
		// The first purchase out of 15 diamonds must succeed. The second must show the shortage
		// popup naming item 2 and leave Cash unchanged.
		Assert.Equal(15 - price, account.Cash);
		Assert.Equal(screen.sp_txt_CurrentInvenCount.text, account.TreasureInven.ToString());
		Assert.True(account.TreasureInven > places);

		Run("tap Button_Buy\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50025, ItemTableMgr.instance.GetItemData(2).Name), PopupText());
		Assert.Equal(15 - price, account.Cash);
	}

	[Fact]
	public void ExtractingMaterialsFromTheItemScreenTakesTheChosenCount()
	{
		Account account = NewAccount("extract", 0, 0);
		account.Grant(150101, 5);
		Boot(account, "tap Button_Item\nwait 2\ntap ListItemItemInvenCell(Clone)\nwait 1\ntap Button_Extract\nwait 2\ntap Button_Plus\ntap Button_Plus");
		TapTop("Button_Extract");
		Run("wait 1\ntap Button_OK\nwait 1");
		// Two taps on Button_Plus raise the chosen count to 3. Extracting 3 of the 5 items 150101
		// leaves 2 and gives 3 of item 12.
		Assert.Equal(2, account.Has(150101));
		Assert.Equal(3, account.Has(12));
		Assert.Equal(2, PlayerData.instance.GetUserMaterialInfo(150101).Number);
	}
}
