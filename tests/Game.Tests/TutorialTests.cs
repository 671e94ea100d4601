using System;
using System.IO;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The first launch's tutorial: the tutorial run, then the lobby's guided steps through the draw and the characters.
public class TutorialTests
{
	const int TutorialQuest = 9001;

	[Fact]
	public void FreshInstallRunsTheTutorialRunThenTheLobbyStepsAndClearsTheQuest()
	{
		string playerId = Launch();
		Account account = TestEnv.Server.Accounts.Find(a => a.PlatformId == playerId);
		Assert.Equal(PlayerData.Gamemode.AdventureRunTutorial, PlayerData.instance.CurGamemode);
		StageInGame inGame = StageMgr.instance.GetStageObj("StageInGame").GetComponent<StageInGame>();
		Assert.True(inGame.sp_obj_Tutorial.activeSelf);
		Assert.Equal("Swipe up to jump over the sign!", inGame.sp_txt_tutorialTextBox.text);

		EngineConsole.Run(new StringReader("swipe up\nwait 5\n"));
		Assert.Equal("StageLobby", StageMgr.instance.CurStageName);
		Assert.Equal("StageOutGameTutorial", StageMgr.instance.CurPopupName);

		// the lobby's own buttons are blocked; the guide's shop button opens the shop on its draw tab
		EngineConsole.Run(new StringReader("tap Button_Shop\nwait 1\n"));
		Assert.Equal("StageOutGameTutorial", StageMgr.instance.CurPopupName);
		EngineConsole.Run(new StringReader("tap sp_obj_ShopBtn\nwait 1\ntap sp_obj_ShopDraw\nwait 2\n"));
		Assert.Equal("StageGachaAndUnLockResult", StageMgr.instance.CurPopupName);
		Assert.Equal(TutorialQuest, PlayerPrefs.GetInt("OngoingTutorialQuestId"));
		Assert.Equal(1, account.FreeGacha.Count);

		EngineConsole.Run(new StringReader("tap sp_obj_DrawOpen02\nwait 1\ntap sp_obj_ShopCloseBtn\nwait 1\ntap sp_obj_CharacterBtn\nwait 2\n"));
		Assert.Equal("StageSetCharacter", StageMgr.instance.CurPopupName);
		Assert.Equal(0, account.Quests.Find(q => q.q == TutorialQuest).r);

		EngineConsole.Run(new StringReader("tap sp_obj_Tutorial\nwait 3\n"));
		Assert.Null(TutorialMgr.instance.GetCurTutorialInfo());
		Assert.Equal(1, account.Quests.Find(q => q.q == TutorialQuest).r);
		Assert.Equal("StageLobby", StageMgr.instance.CurStageName);
		Assert.Equal(0, PlayerPrefs.GetInt("OngoingTutorialQuestId"));
	}

	[Fact]
	public void InstallStoppedAfterTheDrawCompletesTheSavedQuestAtTheNextLaunch()
	{
		string playerId = Launch();
		EngineConsole.Run(new StringReader("swipe up\nwait 5\ntap sp_obj_ShopBtn\nwait 1\ntap sp_obj_ShopDraw\nwait 2\n"));
		Assert.Equal(TutorialQuest, PlayerPrefs.GetInt("OngoingTutorialQuestId"));

		// the same install starts again: no tutorial, the lobby, and the quest completed on the server
		string data = Environment.GetEnvironmentVariable("RUNNER_DATA_PATH");
		TestEnv.Reset();
		Environment.SetEnvironmentVariable("RUNNER_DATA_PATH", data);
		Program.Start();
		TestEnv.RunUntil(() => StageMgr.instance.CurStageName == "StageLobby", 30f);
		TestEnv.RunUntil(() => false, 2f);
		Assert.Null(TutorialMgr.instance.GetCurTutorialInfo());
		Assert.Equal(1, TestEnv.Server.Accounts.Find(a => a.PlatformId == playerId).Quests.Find(q => q.q == TutorialQuest).r);
	}

	// A fresh install of a new player, through the terms and age popups and the login until its first run plays.
	static string Launch()
	{
		TestEnv.Reset();
		TestEnv.StartServer();
		string playerId = "tutorial-" + Guid.NewGuid().ToString("N");
		Environment.SetEnvironmentVariable("RUNNER_PLAYER_ID", playerId);
		Program.Start();
		EngineConsole.Run(new StringReader(TestEnv.FirstLaunch));
		TestEnv.RunUntil(() => InGameManager.Instance != null && InGameManager.Instance.isPlaying, 40f);
		return playerId;
	}
}
