using System.IO;
using RennoTro;
using Tangent.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests
{
	static TomRunnerController Runner { get { return InGameManager.Instance.GetMainCharacter(); } }

	[Fact]
	public void RunnerStartsOnTheBuiltTrackAndRunsForward()
	{
		StartRun(null);
		Vector3 start = Runner.GetPosition();
		Assert.NotNull(DynamicPlatform.Instance.GetNode(start));

		TestEnv.RunUntil(() => false, 3f);
		Vector3 now = Runner.GetPosition();
		Assert.True(now.z > start.z + 10f, start + " -> " + now);
		Assert.Equal(0f, now.y);
		Assert.NotNull(DynamicPlatform.Instance.GetNode(now + Vector3.forward * (InGameLightManager.cameraFar - 1f)));
	}

	[Fact]
	public void SwipesMoveTheRunnerOneLane()
	{
		StartRun(null);
		EngineConsole.Run(new StringReader("swipe left\nwait 0.5\n"));
		Assert.Equal(-DynamicPlatform.widthPerLine, Runner.GetPosition().x);

		EngineConsole.Run(new StringReader("swipe right\nwait 0.5\nswipe right\nwait 0.5\n"));
		Assert.Equal(DynamicPlatform.widthPerLine, Runner.GetPosition().x);
	}

	[Fact]
	public void RunningThroughACoinAddsItToTheRun()
	{
		StartRun(null);
		OngoingGameData run = OngoingGameDataMgr.instance.GetOnGoingGameData();
		TestEnv.RunUntil(() => run.Coin > 0, 10f);
		Assert.True(run.Coin > 0);

		// whichever key the run drew to hide its values, every count reads back as it was set
		for (int coin = 0; coin < 1000; coin++)
		{
			run.Coin = coin;
			Assert.Equal(coin, run.Coin);
		}
	}

	[Fact]
	public void HittingAnObstacleTakesItsAttackLessTheArmourFromHp()
	{
		StartRun("Sign");
		float hit = 0f;
		TestEnv.RunUntil(() =>
		{
			float hp = Runner.GetHP();
			EngineLoop.Step();
			hit = hp - Runner.GetHP();
			return hit > 1f;
		}, 10f);
		Assert.InRange(hit, 15f, 15.5f);
	}

	// A longer invincibility asked for while a shorter one runs covers the runner for its whole length.
	[Fact]
	public void ALongerInvincibilityAskedForWhileAShorterOneRunsCoversTheSignAhead()
	{
		StartRun("Sign");
		TestEnv.RunUntil(() => Runner.running, 10f);
		Runner.SetInvincibleTime(1f);
		TestEnv.RunUntil(() => false, 0.5f);
		Runner.SetInvincibleTime(30f);
		float start = Runner.GetPosition().z;
		TestEnv.RunUntil(() =>
		{
			float hp = Runner.GetHP();
			bool invincible = Runner.isInvincible;
			EngineLoop.Step();
			Assert.True(hp - Runner.GetHP() < 1f, "hit at z=" + Runner.GetPosition().z + " inv=" + invincible);
			return false;
		}, 20f);
		Assert.True(Runner.GetPosition().z > start + 100f);
	}

	[Fact]
	public void BattlePortalSwitchesToBattleModeAndTheExitPortalBack()
	{
		StartRun("Portal");
		ATBattleManager battle = BattleManager.Instance;
		TestEnv.RunUntil(() => battle.GetMode() == ATBattleManager.MODE.BATTLE, 10f);
		Assert.Equal(ATBattleManager.MODE.BATTLE, battle.GetMode());

		TestEnv.RunUntil(() => battle.GetMode() == ATBattleManager.MODE.NORMAL, 15f);
		Assert.Equal(ATBattleManager.MODE.NORMAL, battle.GetMode());
		float z = Runner.GetPosition().z;
		TestEnv.RunUntil(() => false, 5f);
		Assert.True(Runner.GetPosition().z > z + 10f);
	}

	[Fact]
	public void ReachingTheEndShowsTheResultWithTheRunsScoreAndGoesBackToTheLobby()
	{
		StartRun(null);
		StageMgr stages = MonoSingleton<StageMgr>.instance;
		TestEnv.RunUntil(() => stages.CurStageName == "StageResult", 90f);
		Assert.Equal("StageResult", stages.CurStageName);
		string score = (OngoingGameDataMgr.instance.GetScore() + OngoingGameDataMgr.instance.GetHpBunus()).ToString("#,##0");
		Text shown = null;
		TestEnv.RunUntil(() => (shown = Object.FindObjectOfType<StageResult>().sp_txt_ScoreDigit) != null && shown.text == score, 10f);
		Assert.Equal(score, shown.text);

		EngineConsole.Run(new StringReader(TestEnv.ResultOK + "wait 3\n"));
		Assert.Equal("StageLobby", stages.CurStageName);
	}

	[Fact]
	public void PauseHoldsTheRunnerAndContinueResumesTheRunAfterTheCountdown()
	{
		StartRun(null);
		StageMgr stages = MonoSingleton<StageMgr>.instance;
		EngineConsole.Run(new StringReader("tap Button_Pause\nwait 1\n"));
		Assert.Equal("StageInGamePause", stages.CurStageName);
		float z = Runner.GetPosition().z;

		// The back key during the countdown is ignored, here in the launch's first run too.
		EngineConsole.Run(new StringReader("wait 1\ntap Button_Continue\nwait 1\nkey Escape\n"));
		Assert.Equal("StageInGameTimeCount", stages.CurStageName);
		Assert.Equal(z, Runner.GetPosition().z);
		TestEnv.RunUntil(() => stages.CurStageName == "StageInGame", 10f);
		TestEnv.RunUntil(() => false, 2f);
		Assert.True(Runner.GetPosition().z > z + 10f);
	}

	// The player quits mid-run: the device's pause and quit save the run as it stands, and the next launch sends its score.
	[Fact]
	public void QuitMidRunSavesTheRunAndTheNextLaunchSendsItsScore()
	{
		string player = StartRun(null);
		TestEnv.RunUntil(() => false, 4f);
		long score = OngoingGameDataMgr.instance.GetScore();
		EngineConsole.Quit();

		TestEnv.Reset(true);
		TestEnv.BootToLobby(player);
		TestEnv.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StageResult", 10f);
		EngineConsole.Run(new StringReader("tap Button_OK\nwait 2\n"));
		Account account = TestEnv.Server.Accounts.Find(a => a.PlatformId == player);
		Assert.Equal(score, account.Scores[account.Scores.Count - 1].Value);
	}

	// A run left over from more than a week ago is dropped on the next launch, and the lobby's popups go on: the back key asks to quit.
	[Fact]
	public void QuitMidRunOverAWeekAgoIsDroppedAndTheLobbyStillAnswersTheBackKey()
	{
		string player = StartRun(null);
		TestEnv.RunUntil(() => false, 4f);
		OngoingGameDataMgr.instance.GetOnGoingGameData().StartSaveTime = System.DateTime.Now.AddDays(-8);
		EngineConsole.Quit();

		TestEnv.Reset(true);
		TestEnv.BootToLobby(player);
		EngineConsole.Run(new StringReader("tap Close\nwait 2\nkey Escape\nwait 1\n"));
		Assert.Equal("StageBasicPopup", MonoSingleton<StageMgr>.instance.CurPopupName);
		Assert.Equal(LocalizationMgr.GetMessage(50008), Object.FindObjectOfType<StageBasicPopup>().sp_txt_text.text);
		Assert.False(OngoingGameDataMgr.instance.GetOnGoingGameData().IsValid);
	}

	[Fact]
	public void BattleWaveSpawnsAMobThatTheRunnersShotsKill()
	{
		StartRun("Portal");
		ATBattleManager battle = BattleManager.Instance;
		InGameObject mob = null;
		TestEnv.RunUntil(() => (mob = battle.GetAllEnemies().Find(e => e is ATMob)) != null, 15f);
		Assert.NotNull(mob);
		TestEnv.RunUntil(() => mob.IsDead(), 15f);
		Assert.True(mob.IsDead());
	}

	// Boots to the lobby as player/Program.cs does, then starts a run as a player does: closes the
	// attendance popup, opens the run lobby, closes its ranking-reward notice and taps run;
	// startPattern, when set, overrides the patterns placed; playerId, when set, signs in as that player.
	// Returns the player's id.
	internal static string StartRun(string startPattern, string playerId = null)
	{
		string player = playerId ?? "run-" + System.Guid.NewGuid().ToString("N");
		TestEnv.Reset();
		TestEnv.BootToLobby(player);

		TomInGameManager.SetStartPattern(startPattern);
		EngineConsole.Run(new StringReader("tap Close\nwait 1\ntap Button_Run\nwait 3\ntap Button_OK\ntap Button_AdventureRun\n"));
		TestEnv.RunUntil(() => InGameManager.Instance != null && InGameManager.Instance.isPlaying, 10f);
		Assert.True(InGameManager.Instance.isPlaying);
		return player;
	}
}
