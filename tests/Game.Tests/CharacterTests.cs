using System;
using RennoTro;
using UnityEngine;
using Xunit;
using static ScreenTest;

// The character screen as a player uses it: choosing, buying, evolving and breaking the level limit.
public class CharacterTests
{
	[Fact]
	public void JakeIsChosenAndBoughtInTheCurrencyHisLevelLimitOffers()
	{
		// below Jake's level limit only diamonds buy him: too few are refused, enough are charged
		Account poor = OpenCharacterScreen("char-cash", a => a.Cash = 29);
		Run("tap sp_img_CharIcon#2\nwait 1");
		Assert.Equal(102, StageSetCharacter.Instance.characterIndex);
		Assert.True(StageSetCharacter.Instance.sp_obj_BuyNowBtn.activeSelf);
		Assert.False(StageSetCharacter.Instance.sp_obj_PriceBtn.activeSelf);
		Run("tap sp_obj_BuyNowBtn\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50025, "Diamond"), PopupText());
		Run("tap Button_Cancel\nwait 1");

		poor.Cash = 30;
		Refresh(PlayerDataMgr.instance.GetCashCoin);
		Run("tap sp_obj_BuyNowBtn\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(0, poor.Cash);
		Assert.Equal(100, poor.Coin);
		Assert.Contains(poor.Characters, c => c.i == 102);
		Assert.NotNull(PlayerData.instance.GetUserCharacterInfo(102));

		// from his level limit on, coins buy him, at his coin price
		Account rich = OpenCharacterScreen("char-coin", a => { a.Level = 2; a.Coin = 450; a.Cash = 30; });
		Run("tap sp_img_CharIcon#2\nwait 1");
		Assert.True(StageSetCharacter.Instance.sp_obj_PriceBtn.activeSelf);
		Assert.False(StageSetCharacter.Instance.sp_obj_BuyNowBtn.activeSelf);
		Run("tap sp_obj_PriceBtn\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(50, rich.Coin);
		Assert.Equal(30, rich.Cash);
		Assert.Contains(rich.Characters, c => c.i == 102);
	}

	[Fact]
	public void FinnEvolvesOnceBreakingHisLimitHasRaisedHisCapToTheEvolveLevel()
	{
		Account account = OpenCharacterScreen("char-evolve", a => { a.Coin = 100; a.Grant(150101, 10); });
		CustomNetwork.ServerItemInfo finn = account.Characters[0];
		Run("tap Button_Evolution\nwait 1\ntap sp_btn_Common\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(0, finn.e);
		Assert.Equal(200, account.Coin);
		Run("tap Button_OK\nwait 1");

		finn.bl = 1;
		Run("tap sp_btn_Common\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(1, finn.e);
		AssertPaidAndSkillOpened(account, 1010, "StageCharacterEvolutionResult");
		Assert.Equal("Awakened sword", Stage<StageCharacterEvolutionResult>().sp_txt_SkillName.text);
		Run("tap Button_Confirm\nwait 1");
		Assert.Equal("StageSetCharacter", StageMgr.instance.CurPopupName);
	}

	[Fact]
	public void AwakeningIsPaidInTheCurrencyOfTheButtonPressed()
	{
		Account account = OpenCharacterScreen("char-awaken", a => { a.Coin = 200; a.Cash = 50; a.Grant(102, 1); a.Grant(150101, 10); a.Grant(150102, 10); a.Characters.ForEach(ch => ch.bl = 1); });
		long coin = account.Coin, cash = account.Cash;
		Run("tap Button_Evolution\nwait 1\ntap sp_btn_Common\nwait 1\ntap Button_OK\nwait 2\ntap Button_Confirm\nwait 1");
		Assert.Equal(new long[] { 1, coin - 200, cash }, new[] { account.Characters[0].e, account.Coin, account.Cash });

		// Jake with diamonds: his pieces and the coins stay
		Run("tap sp_img_CharIcon#2\nwait 1\ntap Button_Evolution\nwait 1\ntap sp_btn_Special\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(new long[] { 1, coin - 200, cash - 50, 10 }, new[] { account.Characters[1].e, account.Coin, account.Cash, account.Has(150102) });
		Assert.Equal("Awakened sword", Stage<StageCharacterEvolutionResult>().sp_txt_SkillName.text);
	}

	[Fact]
	public void BreakingFinnsLimitRaisesHisCapAndOpensItsSkill()
	{
		Account account = OpenCharacterScreen("char-break", a => { a.Grant(150101, 4); });
		CustomNetwork.ServerItemInfo finn = account.Characters[0];
		Assert.DoesNotContain(finn.sk, s => s.a == 1018);
		Run("tap Button_BreakLimit\nwait 1");
		StageCharacterBreakLimit screen = Stage<StageCharacterBreakLimit>();
		Assert.Equal("3", screen.sp_txt_Level.text);
		Assert.Equal("5", screen.sp_txt_BreakUpLevel.text);
		Assert.Equal("4 / 5", screen.sp_txt_ItemGaugeText.text);

		// one piece short: the game names it and sends nothing
		Run("tap sp_btn_break\nwait 1");
		Assert.Equal(LocalizationMgr.GetMessage(50044, "Finn piece"), PopupText());
		Run("tap Button_OK\nwait 1");
		Assert.Equal(0, finn.bl);

		account.Grant(150101, 1);
		Refresh(PlayerDataMgr.instance.GetMaterialList);
		Run("tap sp_btn_break\nwait 4");
		Assert.Equal(1, finn.bl);
		AssertPaidAndSkillOpened(account, 1018, "StagePopupUnlockSkill");
		Assert.Equal(LocalizationMgr.GetMessage(50027, "Hero's heart"), Stage<StagePopupUnlockSkill>().sp_txt_UnLock.text);
		Run("tap Button_Confirm\nwait 1");
		Assert.Equal("StageSetCharacter", StageMgr.instance.CurPopupName);
	}

	// Finn's coins and pieces went on the step, which opened his skill and the popup that tells of it.
	static void AssertPaidAndSkillOpened(Account account, int itemAbilityId, string popup)
	{
		Assert.Equal(0, account.Coin);
		Assert.Equal(0, account.Has(150101));
		Assert.Contains(account.Characters[0].sk, s => s.a == itemAbilityId);
		Assert.Equal(popup, StageMgr.instance.CurPopupName);
	}

	// Boots a new account that prepare sets up on the server and opens the character screen.
	static Account OpenCharacterScreen(string name, Action<Account> prepare)
	{
		Account account = NewAccount(name, 0, 0);
		prepare(account);
		Boot(account, "tap Button_Character\nwait 2");
		Assert.Equal("StageSetCharacter", StageMgr.instance.CurPopupName);
		return account;
	}

	// Has the game fetch what the test changed on the server, as it does after a purchase.
	internal static void Refresh(Action<AbstractPlayerDataStream.OnResult> fetch)
	{
		bool done = false;
		fetch((p, success) => done = success);
		TestEnv.RunUntil(() => done, 2f);
	}

	internal static T Stage<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
