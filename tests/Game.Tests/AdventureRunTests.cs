using System.IO;
using RennoTro;
using UnityEngine;
using Xunit;

// The adventure run from the lobby's buttons: after a restart, one run after another.
public class AdventureRunTests
{
	static StageMgr Stages { get { return MonoSingleton<StageMgr>.instance; } }

	[Fact]
	public void ARunLeftUnfinishedSendsItsResultAtTheNextLaunch()
	{
		string player = RunTests.StartRun(null);
		EngineConsole.Run(new StringReader("wait 5\ntap Button_Pause\nwait 1\n"));
		Account account = TestEnv.Server.Accounts.Find(a => a.PlatformId == player);
		Assert.Empty(account.Scores);

		TestEnv.Reset(true);
		Program.Start();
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
		TestEnv.RunUntil(() => Stages.CurStageName == "StageResult", 60f);
		EngineConsole.Run(new StringReader("tap Button_OK\nwait 3\ntap Button_Confirm\nwait 3\ntap Button_AdventureRun\nwait 5\n"));
		Assert.Equal("StageInGame", Stages.CurStageName);

		TestEnv.RunUntil(() => Stages.CurStageName == "StageResult", 60f);
		Assert.Equal("StageResult", Stages.CurStageName);
	}
}
