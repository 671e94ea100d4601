/*
 * Each test boots a fresh account to the lobby, starts play through console taps, then steps
 * engine frames with TestEnv.RunUntil and checks the battle mode and stage reached. RunUntil only
 * stops stepping when its time runs out, so the Assert after it is what fails a test that stalls.
 */
using System.IO;
using RennoTro;
using Tangent.Game;
using UnityEngine;
using Xunit;

// The portal modes of a run started from the lobby: each entered through its portal and left at its end
// back to the normal run, and the gold episode's coin wave.
public class PortalModeTests
{
	[Theory]
	[InlineData("Escape", ATBattleManager.MODE.CHASE)]
	[InlineData("Rush", ATBattleManager.MODE.RUSH)]
	[InlineData("Water", ATBattleManager.MODE.WATERLINE)]
	public void APortalLeadsIntoItsModeWhoseEndLeadsBackToTheNormalRun(string portalPattern, ATBattleManager.MODE mode)
	{
		// StartRun sets this pattern name as the start pattern before tapping run, so the run
		// begins with that portal placed.
		RunTests.StartRun(portalPattern);
		ATBattleManager battle = BattleManager.Instance;
		TestEnv.RunUntil(() => battle.GetMode() == mode, 10f);
		Assert.Equal(mode, battle.GetMode());

		// Waiting for any mode but this one, then asserting NORMAL, also fails a mode that ends
		// into something other than the normal run.
		TestEnv.RunUntil(() => battle.GetMode() != mode, 40f);
		Assert.Equal(ATBattleManager.MODE.NORMAL, battle.GetMode());
		Assert.False(battle.GetMain().IsDead());
		Assert.Equal("StageInGame", MonoSingleton<StageMgr>.instance.CurStageName);
	}

	[Fact]
	public void TheGoldEpisodeRunsTheCoinWaveToItsResult()
	{
		TestEnv.Reset();
		TestEnv.BootToLobby("gold-" + System.Guid.NewGuid().ToString("N"));
		// The gold episode is opened from the lobby's episode list instead of through StartRun, so
		// no start pattern is set.
		EngineConsole.Run(new StringReader("tap Close\nwait 1\ntap Button_Episode\nwait 2\ntap Image_ListItemGoldMapEpisode\nwait 3\ntap Button_OK\ntap Button_AdventureRun\n"));
		TestEnv.RunUntil(() => InGameManager.Instance != null && InGameManager.Instance.isPlaying, 10f);
		Assert.Equal(ATBattleManager.MODE.COIN, BattleManager.Instance.GetMode());

		StageMgr stages = MonoSingleton<StageMgr>.instance;
		TestEnv.RunUntil(() => stages.CurStageName == "StageResult", 60f);
		Assert.Equal("StageResult", stages.CurStageName);
		Assert.True(OngoingGameDataMgr.instance.GetOnGoingGameData().Coin > 0);
	}
}
