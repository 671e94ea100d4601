/*
 * Sets server options through environment variables, starts a run or boots to the lobby for a new
 * account, and drives the continue screen and the lobby's ad button with console taps. xUnit calls
 * Dispose after each test, clearing both variables so they do not carry into later tests.
 */
using System;
using System.IO;
using System.Linq;
using RennoTro;
using Tangent.Game;
using UnityEngine;
using Xunit;

// Continuing a run after death and the lobby's ad reward, through the game's buttons.
public class ContinueAndAdTests : IDisposable
{
	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_RELAY_TYPE", null);
		Environment.SetEnvironmentVariable("GAME_SERVER_COUNTRY", null);
	}

	// The server's relay type picks the continue button: 0 the paid one, 1 the ad, shown by Unity Ads or, in JP, by FreeWheel.
	[Theory]
	[InlineData("0", "", "sp_btn_CollectReward", 90)]
	[InlineData("1", "", "sp_btn_AdRevival", 100)]
	[InlineData("1", "JP", "sp_btn_AdRevival", 100)]
	public void AContinueAfterDeathRevivesTheRunnerWhoRunsOn(string relayType, string country, string button, long cashLeft)
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_RELAY_TYPE", relayType);
		Environment.SetEnvironmentVariable("GAME_SERVER_COUNTRY", country);
		Account account = NewAccount(100);
		RunTests.StartRun(null, account.PlatformId);
		TomRunnerController runner = InGameManager.Instance.GetMainCharacter();
		// Taking away exactly the runner's HP through BattleManager kills him, which must bring up
		// the continue screen within five seconds.
		BattleManager.Instance.UpdateHP(-runner.GetHP(), runner);
		TestEnv.RunUntil(() => StageMgr.instance.CurStageName == "StageInGameContinue", 5f);
		Assert.Equal("StageInGameContinue", StageMgr.instance.CurStageName);

		EngineConsole.Run(new StringReader("tap " + button + "\n"));
		TestEnv.RunUntil(() => !runner.IsDead(), 10f);
		float z = runner.GetPosition().z;
		TestEnv.RunUntil(() => false, 2f);
		Assert.Equal("StageInGame", StageMgr.instance.CurStageName);
		// A revived runner comes back with between 40 % and 50 % of his max HP.
		Assert.InRange(runner.GetHP(), runner.GetMaxHP() * 0.4f, runner.GetMaxHP() * 0.5f);
		Assert.True(runner.GetPosition().z > z + 10f);
		// A time scale of 1 shows the game was left unpaused after the continue screen.
		Assert.Equal(1f, Time.timeScale);
		// From 100 cash, the paid continue leaves 90, so it costs 10; the ad continue is free and
		// leaves 100.
		Assert.Equal(cashLeft, account.Cash);
	}

	// The lobby offers the ad once the guide quests' rewards are taken.
	[Fact]
	public void TheLobbysAdRewardAddsItsDiamondsOnceADay()
	{
		Account account = NewAccount(0);
		// Guide quests are marked rewarded (r = 1) because the lobby offers the ad only after
		// their rewards are taken; the server's Quest table gives each quest's Type.
		foreach (CustomNetwork.Questinfo quest in account.Quests.Where(q => Tables.S(TestEnv.Server.Tables.Row("Quest", "Id", q.q), "Type") == "Guide"))
		{
			quest.r = 1;
		}
		TestEnv.Reset();
		TestEnv.BootToLobby(account.PlatformId);
		// The expected diamonds come from the client's config table rather than a fixed number.
		int reward = ConfigTableMgr.instance.GetConfigData("Adreward_Value_Global");
		EngineConsole.Run(new StringReader("tap Close\nwait 1\ntap sp_btn_AdReward\nwait 2\n"));
		Assert.Equal(reward, account.Cash);
		Assert.Equal(reward, PlayerData.instance.Cash);

		string errors = "";
		// Exceptions logged during the second tap are collected, so the test fails if the refused
		// ad throws, not only if it pays twice.
		Application.LogCallback collect = (text, trace, type) => errors += type == LogType.Exception ? text + "\n" : "";
		Application.logMessageReceived += collect;
		try
		{
			EngineConsole.Run(new StringReader("tap Button_OK\nwait 1\ntap sp_btn_AdReward\nwait 2\n"));
		}
		finally
		{
			Application.logMessageReceived -= collect;
		}
		// A second tap the same day leaves the lobby with no popup and the cash at a single
		// reward.
		Assert.Equal("StageLobby", StageMgr.instance.CurStageOrPopup);
		Assert.Equal(reward, account.Cash);
		Assert.Equal("", errors);
	}

	static Account NewAccount(long cash)
	{
		TestEnv.StartServer();
		Account account = new Account(TestEnv.Server.Tables, TestEnv.Server.NewUserId()) { PlatformId = "ad-" + Guid.NewGuid().ToString("N"), Cash = cash };
		TestEnv.Server.Accounts.Add(account);
		return account;
	}
}
