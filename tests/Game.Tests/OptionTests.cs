/*
 * Drives the nickname and coupon popups from the lobby's option menu through the `ScreenTest`
 * helpers. Each test prepares an account on the in-process server, then asserts the server's
 * account and the client's `PlayerData`, so a change has to reach both.
 */
using RennoTro;
using Xunit;
using static ScreenTest;

// The options' popups as a player drives them from the lobby.
public class OptionTests
{
	[Fact]
	public void TheNicknameChangesFreeOnceThenForDiamondsAndEmptyTooLongOrProhibitedNamesAreRefused()
	{
		Account account = NewAccount("nick", 0, 0);
		// The price comes from the server's config table. Cash is set to exactly one price, so a
		// paid change must leave 0.
		int price = TestEnv.Server.Tables.Config("NeedCashForChangeNickName");
		account.Cash = price;
		account.NickName = "Runner";
		Boot(account, "tap Button_Option\nwait 2\ntap Button_Change\nwait 2");

		// Nothing follows the field name, so an empty name is typed and refused with message -106.
		Run("type InputField_NickName \ntap Button_Confirm\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(-106), PopupText());
		Run("tap Button_OK\ntype InputField_NickName Averyveryverylongname\ntap Button_Confirm\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50043), PopupText());
		Run("tap Button_OK\ntype InputField_NickName Myadminname\ntap Button_Confirm\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50076), PopupText());
		// None of the three refused names reached the server.
		Assert.Equal("Runner", account.NickName);

		Run("tap Button_OK\ntype InputField_NickName Runnerjoe\ntap Button_Confirm\nwait 1");
		Assert.Equal("Runnerjoe", account.NickName);
		Assert.Equal("Runnerjoe", PlayerData.instance.m_NickName);
		// The first change is free, so cash stays at the price.
		Assert.Equal(price, account.Cash);

		// The second change costs the price: price minus price leaves 0.
		Run("tap Button_Change\nwait 2\ntype InputField_NickName Runnerjane\ntap Button_Confirm\nwait 1");
		Assert.Equal("Runnerjane", account.NickName);
		Assert.Equal(0, account.Cash);
	}

	[Fact]
	public void ACouponGrantsItsGoodsOnceAndEmptyUnknownOrUsedCodesAreRefused()
	{
		Account account = NewAccount("coupon", 0, 0);
		Boot(account, "tap Button_Option\nwait 2\ntap sp_obj_Button_Coupon\nwait 2");
		// `welcome` is entry 1 of the `WELCOME` coupon's array, compared below as its coin amount.
		long coin = account.Coin, welcome = Handlers.Coupons["WELCOME"][1];

		Run("tap Button_Confirm\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(-205), PopupText());
		// An unknown code opens a basic popup and leaves coins unchanged; its text is not checked.
		Run("tap Button_OK\ntype InputField_Coupon NOPE\ntap Button_Confirm\nwait 1");
		Assert.Equal("StageBasicPopup", StageMgr.instance.CurPopupName);
		Assert.Equal(coin, account.Coin);
		Run("tap Button_OK\ntype InputField_Coupon WEL-COME\ntap Button_Confirm\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50095), PopupText());
		Assert.Equal(coin, account.Coin);

		Run("tap Button_OK\ntype InputField_Coupon WELCOME\ntap Button_Confirm\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50028), PopupText());
		Assert.Equal(coin + welcome, account.Coin);
		Assert.Equal(coin + welcome, PlayerData.instance.Coin);

		// Reusing `WELCOME` brings up a popup again and grants nothing more.
		Run("tap Button_OK\ntap sp_obj_Button_Coupon\nwait 2\ntype InputField_Coupon WELCOME\ntap Button_Confirm\nwait 1");
		Assert.Equal("StageBasicPopup", StageMgr.instance.CurPopupName);
		Assert.Equal(coin + welcome, account.Coin);
	}
}
