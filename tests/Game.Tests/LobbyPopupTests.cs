/*
 * Boots the game against the in-process test server and checks which lobby popups appear, and in
 * what order. Console scripts of taps, holds, keys and waits drive it the way a player would.
 * Accounts are prepared on `TestEnv.Server` before the boot that logs into them, so the login
 * reads that data. `GAME_SERVER_EVENTS` turns the server's event file on for two tests, and
 * `Dispose` clears it again. Screen state is read from `StageMgr`'s current stage and popup names
 * and from the UI text of the popup objects.
 */
using System;
using System.IO;
using RennoTro;
using UnityEngine;
using Xunit;

// The lobby's notices and small popups, through the game's buttons.
public class LobbyPopupTests : IDisposable
{
	/// <summary>
	/// Reads the singleton on every access rather than caching it, so it follows whatever instance
	/// exists after a reset or restart.
	/// </summary>
	static StageMgr Stages { get { return MonoSingleton<StageMgr>.instance; } }

	/// <summary>
	/// xUnit disposes the class after each test, so events turned on by one test never reach the
	/// next.
	/// </summary>
	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_EVENTS", null);
	}

	static Account NewAccount()
	{
		// The server must be running before its `Tables` and `NewUserId` are used, and the account
		// is added before any boot so the login finds it.
		TestEnv.StartServer();
		// The Guid suffix makes each `PlatformId` unique, so a test never logs into another test's
		// account.
		Account account = new Account(TestEnv.Server.Tables, TestEnv.Server.NewUserId()) { PlatformId = "popup-" + Guid.NewGuid().ToString("N") };
		TestEnv.Server.Accounts.Add(account);
		return account;
	}

	[Fact]
	public void TheServersNoticeAndOfferShowAfterLoginUntilNotTodayIsTicked()
	{
		// This is set before the reset and boot, so the login already sees the events.
		Environment.SetEnvironmentVariable("GAME_SERVER_EVENTS", "Events.json");
		TestEnv.Reset();
		TestEnv.BootToLobby(NewAccount().PlatformId);
		Assert.Equal("StageImgNotice", Stages.CurPopupName);

		EngineConsole.Run(new StringReader("tap Button_CheckBg\nwait 3\n"));
		Assert.Equal("StageBM", Stages.CurPopupName);
		Assert.Equal("Starter pack", UnityEngine.Object.FindObjectOfType<StageBM>().sp_txt_BMName.text);
		// Ticking `sp_obj_ToggleOff` closes the offer, and the attendance popup follows it.
		EngineConsole.Run(new StringReader("tap sp_obj_ToggleOff\nwait 2\n"));
		Assert.Equal("StageAttendance", Stages.CurPopupName);
		EngineConsole.Run(new StringReader("tap Close\nwait 1\n"));

		// `RUNNER_DATA_PATH` is read before the reset and written back after it, so the second
		// launch runs on the same data path as the first. `Program.Start` then boots the game
		// again as the player does.
		string data = Environment.GetEnvironmentVariable("RUNNER_DATA_PATH");
		TestEnv.Reset();
		Environment.SetEnvironmentVariable("RUNNER_DATA_PATH", data);
		Program.Start();
		TestEnv.RunUntil(() => Stages.CurStageName == "StageLobby", 30f);
		EngineLoop.RunFor(3f);
		// `CurStageOrPopup` being the lobby means the notice, the offer and attendance all stayed
		// closed on the second launch.
		Assert.Equal("StageLobby", Stages.CurStageOrPopup);
	}

	// An offer whose quest the account has cleared (bought) is not shown.
	[Fact]
	public void AnOfferAlreadyBoughtIsNotShown()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_EVENTS", "Events.json");
		Account account = NewAccount();
		// `Find` gives null if the account has no quest 3, so the new account must hold one.
		account.Quests.Find(q => q.q == 3).r = 1;
		TestEnv.Reset();
		TestEnv.BootToLobby(account.PlatformId);
		// With the offer skipped, closing the notice goes straight to attendance.
		EngineConsole.Run(new StringReader("tap Button_Close\nwait 3\n"));
		Assert.Equal("StageAttendance", Stages.CurPopupName);
	}

	// After the run's result, the level-up popup and the run lobby, the back key first closes the guide that opens by itself.
	[Fact]
	public void BackInTheLobbyAfterARunTheBackKeyAsksToQuit()
	{
		// `StartRun` resets and boots by itself.
		RunTests.StartRun(null);
		TestEnv.RunUntil(() => Stages.CurStageName == "StageResult", 90f);
		EngineConsole.Run(new StringReader(TestEnv.ResultOK + "wait 3\ntap Button_Confirm\nwait 3\ntap Button_Close\nwait 2\nkey Escape\nwait 1\n"));
		Assert.Equal("StageLobby", Stages.CurStageOrPopup);
		EngineConsole.Run(new StringReader("key Escape\nwait 1\n"));
		// The second `Escape` opens a basic popup whose text must be message 50008.
		Assert.Equal("StageBasicPopup", Stages.CurPopupName);
		Assert.Equal(LocalizationMgr.GetMessage(50008), UnityEngine.Object.FindObjectOfType<StageBasicPopup>().sp_txt_text.text);
	}

	[Fact]
	public void HoldingAnItemShowsItsTooltipUntilReleased()
	{
		Account account = NewAccount();
		account.Grant(150101, 3);
		TestEnv.Reset();
		TestEnv.BootToLobby(account.PlatformId);
		EngineConsole.Run(new StringReader("tap Close\nwait 1\ntap Button_Item\nwait 2\n"));

		// The tooltip closes on release, so `look` samples it on every frame while `hold` runs,
		// and `shown` keeps the last text seen.
		string shown = null;
		Action look = () =>
		{
			StageToolTip tip = UnityEngine.Object.FindObjectOfType<StageToolTip>();
			if (Stages.CurPopupName == "StageToolTip")
				shown = tip.sp_txt_ItemName.text + ", " + tip.sp_txt_typeName.text;
		};
		EngineLoop.FrameDone += look;
		// `finally` unhooks `look` even if the hold throws, so later frames are not sampled.
		try
		{
			EngineConsole.Run(new StringReader("hold ListItemItemInvenCell(Clone) 1\n"));
		}
		finally
		{
			EngineLoop.FrameDone -= look;
		}
		Assert.Equal("Finn piece, Material", shown);
		// After the release, the item inventory is back on top.
		Assert.Equal("StageItemInven", Stages.CurPopupName);
	}

	// Growth popup A: the top level, enough coins and no second character; its Yes shows the next character to get.
	[Fact]
	public void AfterARunThatReachesItsThresholdTheGrowUpPopupLeadsToTheNextCharacter()
	{
		Account account = NewAccount();
		account.Level = 3;
		account.Coin = 800;
		RunTests.StartRun(null, account.PlatformId);
		TestEnv.RunUntil(() => Stages.CurStageName == "StageResult", 90f);
		EngineConsole.Run(new StringReader(TestEnv.ResultOK + "wait 3\n"));
		Assert.Equal("StagePopupGrowUp", Stages.CurPopupName);
		// The popup text must match entry 10000 of the `GrowthPopUp` table.
		Assert.Equal(ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10000, 0), UnityEngine.Object.FindObjectOfType<StagePopupGrowUp>().sp_txt_text.text);

		EngineConsole.Run(new StringReader("tap Button_OK\nwait 2\n"));
		Assert.Equal("StageSetCharacter", Stages.CurPopupName);
		Assert.Equal(102, UnityEngine.Object.FindObjectOfType<StageSetCharacter>().characterIndex);
	}

	[Fact]
	public void TheMailDotLightsForNewMailAndGoesOffOnceItIsCollected()
	{
		Account account = NewAccount();
		// The mail gives 10 of item 1 and expires in seven days. It is added before the boot, so
		// the lobby's mail alarm is lit on arrival.
		account.Mails.Add(new CustomNetwork.MailInfo { u = account.Uid(), t = "", n = "GM", c = DateTime.Now.AddDays(7), g = new[] { new OngoingGameData.ItemInfo { i = 1, n = 10 } } });
		TestEnv.Reset();
		TestEnv.BootToLobby(account.PlatformId);
		EngineConsole.Run(new StringReader("tap Close\nwait 1\n"));
		Assert.True(StageLobby.instance.sp_obj_MailAlarm.activeSelf);

		// Opens the mail, collects, confirms and closes. The server's list must empty and the
		// alarm must go off.
		EngineConsole.Run(new StringReader("tap Button_Mail\nwait 2\ntap sp_btn_CollectBtn\nwait 2\ntap Button_Confirm\nwait 1\ntap Button_Close\nwait 2\n"));
		Assert.Empty(account.Mails);
		Assert.False(StageLobby.instance.sp_obj_MailAlarm.activeSelf);
	}
}
