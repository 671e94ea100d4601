using System.Collections.Generic;
using System.Reflection;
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
		// imprinting makes him Finn's soulmate, not a master: the soulmate's bonus alone raises 5 % to 6 %
		Assert.Equal("Coin bonus 6 %", Stage<StageItemInven>().sp_txt_BuddySkillDesc.text);
		Assert.False(Object.FindObjectOfType<ListItemBuddy>().sp_obj_MasterIcon.activeSelf);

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
		account.Grant(1001001, 5);
		Boot(account, "tap Button_Item\nwait 2\ntap BuddyTab_Off\nwait 2\ntap sp_img_BuddyIcon\nwait 1\ntap sp_btn_BuddyEvolve\nwait 1\ntap sp_btn_Upgrade\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(1, gunter.e);
		Assert.Equal(4, account.Has(1001001));
		Run("tap sp_btn_Cancel\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(0, gunter.e);
		Run("tap sp_btn_Upgrade\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(1, gunter.e);
		Assert.Equal(3, account.Has(1001001));

		// the price runs by the UTC clock, as the server's times do, also on a clock ahead of UTC (as in Seoul)
		object zones = typeof(System.TimeZoneInfo).GetField("s_cachedData", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		zones.GetType().GetField("_localTimeZone", BindingFlags.NonPublic | BindingFlags.Instance)
			.SetValue(zones, System.TimeZoneInfo.CreateCustomTimeZone("UTC+9", System.TimeSpan.FromHours(9), "UTC+9", "UTC+9"));
		try
		{
			Assert.Equal(9, System.Math.Round((System.DateTime.Now - System.DateTime.UtcNow).TotalHours));
			// finishing at once costs the diamonds the screen shows: refused without them
			Run("tap sp_btn_InstantlyUpgrade\nwait 1");
			Assert.Equal(LocalizationMgr.GetMessage(50025, "Diamond"), PopupText());
			Run("tap Button_Cancel\nwait 1");
			account.Cash = 10;
			Refresh(PlayerDataMgr.instance.GetCashCoin);
			string price = Stage<StageBuddyEvolve>().sp_txt_InstantlyDigit.text;
			Run("tap sp_btn_InstantlyUpgrade\nwait 1\ntap Button_OK\nwait 2");
			Assert.Equal(0, gunter.e);
			Assert.Equal(1, gunter.l);
			Assert.Equal(1100001, gunter.a1);
			Assert.Equal(10 - long.Parse(price), account.Cash);
			Assert.False(Stage<StageBuddyEvolve>().sp_obj_MaxLevel.activeSelf);
		}
		finally
		{
			System.TimeZoneInfo.ClearCachedData();
		}

		// two more evolutions reach the top level, with its skill, the master's max-level mark and no level badge
		string evolve = "tap sp_btn_Upgrade\nwait 1\ntap Button_OK\nwait 2\ntap sp_btn_InstantlyUpgrade\nwait 1\ntap Button_OK\nwait 2\n";
		Run(evolve + evolve);
		Assert.Equal(3, gunter.l);
		Assert.Equal("Lv.3 special skill: Buddy heal +10 %", Stage<StageBuddyEvolve>().sp_txt_level3Ability.text);
		Assert.True(Stage<StageBuddyEvolve>().sp_obj_MaxLevel.activeSelf);
		Assert.False(Stage<StageBuddyEvolve>().sp_obj_Evolve.activeSelf);

		Run("tap Button_Close\nwait 1\ntap Button_Close\nwait 4");
		Assert.Equal("StageEvolveCompleteBuddy", StageMgr.instance.CurPopupName);
		Assert.Equal("Gunter", Stage<StageEvolveCompleteBuddy>().sp_txt_BuddyName.text);
		Run("tap Button_OK\nwait 2\ntap Button_Quest\nwait 2\ntap Button_Close\nwait 4");
		Assert.Equal("StageLobby", StageMgr.instance.CurStageOrPopup);
	}

	// Of two buddies the first evolves, and runs out of time while the evolve screen is open, which locks its
	// buttons. Closed, the screen's buddy moves to the end of the list, and the pick follows him there;
	// reopened for his next evolution, the screen's cancel button works again.
	[Fact]
	public void ThePickFollowsAnEvolvedBuddyAndHisNextEvolutionCanBeCancelled()
	{
		Account account = NewAccount("buddy-evolve-again", 0, 0);
		account.Grant(1000001, 2);
		CustomNetwork.Buddyinfo gunter = account.Buddies[0];
		account.Grant(1001001, 5);
		string evolve = "tap sp_btn_BuddyEvolve\nwait 1\ntap sp_btn_Upgrade\nwait 1\ntap Button_OK\nwait 2";
		Boot(account, "tap Button_Item\nwait 2\ntap BuddyTab_Off\nwait 2\ntap sp_img_BuddyIcon\nwait 1\n" + evolve);
		gunter.ud = gunter.ud.AddSeconds(-600);
		PlayerData.UserBuddyItem shown = PlayerData.instance.GetBuddyDataByUID(gunter.u);
		shown.Evolve_sDate = shown.Evolve_sDate.AddSeconds(-600);
		Run("wait 2");
		Assert.False(Stage<StageBuddyEvolve>().sp_btn_Cancel.interactable);

		TapTop("Button_Close");
		Run("wait 1");
		Assert.Equal(gunter.u, StageItemInven.SelectUserBuddySell.GetSelectBuddyInfo().UID);
		Assert.Single(Object.FindObjectsOfType<ListItemBuddy>(), cell => cell.sp_obj_SeletImg.activeSelf);

		Run("tap ItemTab_Off\nwait 1\ntap BuddyTab_Off\nwait 2\ntap sp_img_BuddyIcon\nwait 1\n" + evolve);
		Assert.Equal(1, gunter.l);
		Assert.Equal(1, gunter.e);
		Run("tap sp_btn_Cancel\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(0, gunter.e);
	}

	// Finn runs with Gunter at level 3, his soulmate and master: the buddy gauge fills to MAX, a tap on
	// Buddy_Bg heals Finn by the skill's 10 HP, and the run's coins gain the 7 % that the item screen shows.
	[Fact]
	public void ALevelThreeBuddysSkillFiresFromTheBuddyButtonInARun()
	{
		Account account = NewAccount("buddy-skill", 0, 0);
		account.Grant(1000001, 1);
		CustomNetwork.Buddyinfo gunter = account.Buddies[0];
		gunter.l = 3;
		gunter.a1 = 1100001;
		gunter.a2 = 1100002;
		gunter.a3 = 1100003;
		gunter.s = gunter.eq = 1;
		gunter.cu = account.Characters[0].u;
		gunter.ci = 101;
		RunTests.StartRun(null, account.PlatformId);
		StageInGame hud = Stage<StageInGame>();
		TestEnv.RunUntil(() => hud.sp_txt_BuddyMax.gameObject.activeSelf, 10f);
		Assert.True(hud.sp_txt_BuddyMax.gameObject.activeSelf);

		TomRunnerController finn = InGameManager.Instance.GetMainCharacter();
		float hp = finn.GetHP();
		Run("tap Buddy_Bg");
		Assert.InRange(finn.GetHP() - hp, 9.5f, 10f);

		List<OngoingGameDataMgr.ResultAccount> coinBonus = null;
		TestEnv.RunUntil(() => (coinBonus = OngoingGameDataMgr.instance.GetResultAccountList(OngoingGameDataMgr.ResultAccountType.Coin)) != null, 90f);
		int bonus = coinBonus.Find(a => a.ItemId == 1000001).Value;
		int picked = OngoingGameDataMgr.instance.GetOnGoingGameData().Coin - bonus;
		Assert.Equal(picked * 7 / 100, bonus);
	}
}
