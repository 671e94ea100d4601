using RennoTro;
using UnityEngine;
using Xunit;
using static ScreenTest;
using static CharacterTests;

// Buddies as a player gets and uses them: the shop, the item screen, the character screen and the lobby.
public class BuddyTests
{
	[Fact]
	public void ABuddyBoughtInTheShopIsImprintedToFinnAndEquippedFromTheCharacterScreen()
	{
		Account account = NewAccount("buddy-buy", 300, 0);
		Boot(account, "");
		Run("tap Button_Shop\nwait 2\ntap Btn_BuddyTab\nwait 1\ntap sp_btn_ItemBuy\nwait 1\ntap Button_OK\nwait 3");
		Assert.Single(account.Buddies);
		CustomNetwork.Buddyinfo gunter = account.Buddies[0];
		Assert.Equal(1000001, gunter.a0);
		Assert.Equal(100, account.Coin);
		Assert.Equal("StageGachaAndUnLockResult", StageMgr.instance.CurPopupName);
		Assert.Contains("Coin bonus 5 %", Stage<StageGachaAndUnLockResult>().sp_txt_CharInfo.text);

		// the soulmate plug costs diamonds the player lacks: refused, nothing sent
		Run("tap Button_CharConfirm\nwait 1\ntap Btn_BuddyItemTab\nwait 1\ntap sp_btn_ItemBuy#2\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50025, "Diamond"), PopupText());
		Run("tap Button_Cancel\nwait 1\ntap Button_Close\nwait 2");
		Assert.Equal(0, account.Has(1001002));

		// imprinted to Finn in the item screen's buddy tab, without equipping it there
		Run("tap Button_Item\nwait 2\ntap BuddyTab_Off\nwait 2\ntap sp_img_BuddyIcon\nwait 1\ntap Button_CarvChar\nwait 1\ntap sp_img_CharIcon\nwait 1\n"
			+ "tap sp_btn_BuddyEquip\nwait 1\ntap Button_OK\nwait 2\ntap Button_OK\nwait 1\ntap Button_Cancel\nwait 1");
		Assert.Equal(101, gunter.ci);
		Assert.Equal(account.Characters[0].u, gunter.cu);
		Assert.Equal(0, gunter.eq);

		Run("tap Button_Close\nwait 2\ntap Button_Character\nwait 2\ntap Btn_Buddy_Equip\nwait 1\ntap sp_img_BuddyIcon\nwait 2");
		Assert.Equal(1, gunter.eq);
		Run("tap sp_img_BuddyIcon\nwait 2");
		Assert.Equal(0, gunter.eq);
	}

	[Fact]
	public void AnEvolutionIsStartedCancelledRestartedAndFinishedAndTheLobbyShowsItOnce()
	{
		Account account = NewAccount("buddy-evolve", 0, 0);
		account.Grant(1000001, 1);
		CustomNetwork.Buddyinfo gunter = account.Buddies[0];
		account.Grant(1001001, 2);
		Boot(account, "tap Button_Item\nwait 2\ntap BuddyTab_Off\nwait 2\ntap sp_img_BuddyIcon\nwait 1\ntap sp_btn_BuddyEvolve\nwait 1\ntap sp_btn_Upgrade\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(1, gunter.e);
		Assert.Equal(1, account.Has(1001001));
		Run("tap sp_btn_Cancel\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(0, gunter.e);
		Run("tap sp_btn_Upgrade\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(1, gunter.e);
		Assert.Equal(0, account.Has(1001001));

		// finishing at once costs the diamonds the screen shows: refused without them
		Run("tap sp_btn_InstantlyUpgrade\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50025, "Diamond"), PopupText());
		Run("tap Button_Cancel\nwait 1");
		account.Cash = 5;
		Refresh(PlayerDataMgr.instance.GetCashCoin);
		string price = Stage<StageBuddyEvolve>().sp_txt_InstantlyDigit.text;
		Run("tap sp_btn_InstantlyUpgrade\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(0, gunter.e);
		Assert.Equal(1, gunter.l);
		Assert.Equal(1000001, gunter.a1);
		Assert.Equal(5 - long.Parse(price), account.Cash);

		Run("tap Button_Close\nwait 1\ntap Button_Close\nwait 4");
		Assert.Equal("StageEvolveCompleteBuddy", StageMgr.instance.CurPopupName);
		Assert.Equal("Gunter", Stage<StageEvolveCompleteBuddy>().sp_txt_BuddyName.text);
		Run("tap Button_OK\nwait 2\ntap Button_Quest\nwait 2\ntap Button_Close\nwait 4");
		Assert.Equal("StageLobby", StageMgr.instance.CurStageOrPopup);
	}
}
