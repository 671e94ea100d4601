/*
 * Drives the adventure run through console scripts against the in-process test server, then checks
 * both the server's Account and the client's stage and in-game state. Each test reaches a run
 * either through RunTests.StartRun or by booting to the lobby and tapping Button_Run, Button_OK
 * and Button_AdventureRun. It then waits with TestEnv.RunUntil under a time limit before it
 * asserts anything.
 */
using System.IO;
using RennoTro;
using UnityEngine;
using Xunit;

// The adventure run from the lobby's buttons: after a restart, one run after another, with a relay runner.
public class AdventureRunTests
{
	/// <summary>
	/// Shortcut to the stage manager singleton; every test here reads the current stage or popup
	/// name from it.
	/// </summary>
	static StageMgr Stages { get { return MonoSingleton<StageMgr>.instance; } }

	[Fact]
	public void ARunLeftUnfinishedSendsItsResultAtTheNextLaunch()
	{
		// The returned platform id is what finds the server account below.
		string player = RunTests.StartRun(null);
		EngineConsole.Run(new StringReader("wait 5\ntap Button_Pause\nwait 1\n"));
		Account account = TestEnv.Server.Accounts.Find(a => a.PlatformId == player);
		// Pausing five seconds in leaves the run open, so no score has reached the server yet.
		Assert.Empty(account.Scores);

		TestEnv.Reset(true);
		Program.Start();
		// After the client is reset and started again, the test expects StageResult for the
		// unfinished run within 30 seconds, and OK on it must record exactly one positive score.
		TestEnv.RunUntil(() => Stages.CurPopupName == "StageResult", 30f);
		Assert.Equal("StageResult", Stages.CurPopupName);
		EngineConsole.Run(new StringReader("wait 1\ntap Button_OK\nwait 3\n"));
		Assert.True(Assert.Single(account.Scores).Value > 0);
		Assert.Equal("StageLobby", Stages.CurStageName);
	}

	[Fact]
	public void ASecondRunInTheSameSessionReachesItsResult()
	{
		RunTests.StartRun(null);
		// Up to 150 seconds for the first run to end by itself at its result.
		TestEnv.RunUntil(() => Stages.CurStageName == "StageResult", 150f);
		// ResultOK closes the result screen; Button_Confirm and then Button_AdventureRun start a
		// second run in the same session.
		EngineConsole.Run(new StringReader(TestEnv.ResultOK + "wait 3\ntap Button_Confirm\nwait 3\ntap Button_AdventureRun\nwait 5\n"));
		Assert.Equal("StageInGame", Stages.CurStageName);

		TestEnv.RunUntil(() => Stages.CurStageName == "StageResult", 150f);
		Assert.Equal("StageResult", Stages.CurStageName);
	}

	[Fact]
	public void ARandomBoosterBoughtInTheRunLobbyFillsTheTagMeterOfTheNextRunWhichSpendsIt()
	{
		Account account = ScreenTest.NewAccount("random-booster", 300, 0);
		ScreenTest.Boot(account, "tap Button_Run\nwait 3\ntap Button_OK\ntap BoosterRandom\nwait 1\ntap sp_btn_BuyBtn\nwait 3");
		StageAdventureRunLobby lobby = Object.FindObjectOfType<StageAdventureRunLobby>();
		// The title names the booster the random pick gave; the test expects the tag booster with
		// a count of one.
		Assert.Equal("Random boost: Tag booster", lobby.sp_txt_RamdomBoostMarkTitle.text);
		Assert.Equal("1", lobby.sp_txt_RandomBoostCount.text);

		ScreenTest.Run("tap Button_AdventureRun");
		TestEnv.RunUntil(() => InGameManager.Instance != null && InGameManager.Instance.isPlaying, 10f);
		ScreenTest.Run("wait 1");
		TomInGameManager run = (TomInGameManager)InGameManager.Instance;
		// A tag booster shows as a full charging meter at the run's start: above zero and equal to
		// MaxSkillMeter.
		Assert.True(run.GetCharacterChargingMeter() > 0f);
		Assert.Equal(run.MaxSkillMeter, run.GetCharacterChargingMeter());

		// Quitting through the pause menu ends the run at its result; back in the run lobby the
		// booster must be spent on the server (RandomBooster 0, item 300004 held 0) and the count
		// text must read 0.
		ScreenTest.Run("tap Button_Pause\nwait 1\ntap Button_Quit\nwait 1\ntap Button_OK");
		TestEnv.RunUntil(() => Stages.CurStageName == "StageResult", 10f);
		ScreenTest.Run("wait 3\n" + TestEnv.ResultOK + "wait 3\ntap Button_Run\nwait 3");
		Assert.Equal(0, account.RandomBooster);
		Assert.Equal(0, account.Has(300004));
		Assert.Equal("0", lobby.sp_txt_RandomBoostCount.text);
	}

	[Fact]
	public void JakeInTheSecondSlotRunsOnAfterFinnDies()
	{
		// A unique id keeps this account apart from those earlier tests left on the server.
		string player = "relay-" + System.Guid.NewGuid().ToString("N");
		TestEnv.Reset();
		TestEnv.StartServer();
		Account account = new Account(TestEnv.Server.Tables, TestEnv.Server.NewUserId()) { PlatformId = player, Level = 3 };
		account.AddCharacter(102);
		TestEnv.Server.Accounts.Add(account);
		TestEnv.BootToLobby(player);
		// The script puts the second character into the second tag slot, which the server stores
		// as the relay "102,0".
		EngineConsole.Run(new StringReader("tap Close\nwait 1\ntap sp_img_TagPlusBtnObj2\nwait 1\ntap sp_img_CharIcon#2\nwait 1\ntap Button_SelectCharacterClose\nwait 2\n"));
		Assert.Equal("102,0", account.Relay);

		TomInGameManager.SetStartPattern("Sign");
		EngineConsole.Run(new StringReader("tap Button_Run\nwait 3\ntap Button_OK\ntap Button_AdventureRun\n"));
		// The first runner, 101, must die within 30 seconds of the start pattern set above.
		TestEnv.RunUntil(() => InGameManager.Instance != null && InGameManager.Instance.isPlaying && InGameManager.Instance.GetMainCharacter().IsDead(), 30f);
		Assert.Equal(101, InGameManager.Instance.GetMainCharacter().GetID());
		TestEnv.RunUntil(() => InGameManager.Instance.GetMainCharacter().GetID() == 102, 10f);
		TomRunnerController jake = InGameManager.Instance.GetMainCharacter();
		Assert.Equal(102, jake.GetID());
		float z = jake.GetPosition().z;
		// The condition never holds, so this only lets two seconds of game time pass.
		TestEnv.RunUntil(() => false, 2f);
		// More than 10 units forward in those two seconds shows the relay runner keeps running.
		Assert.True(jake.GetPosition().z > z + 10f);
		Assert.Equal("StageInGame", Stages.CurStageName);
	}
}
