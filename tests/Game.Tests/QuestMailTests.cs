/*
 * Tests quest claims and mail collection end to end against the in-process server. Taps go through
 * EngineConsole, while claims call PlayerDataMgr.CompleteQuest directly and step frames until the
 * callback answers. Checks read both the client's PlayerData and the server's Account, whose
 * Quests and Mails lists the tests also edit in place to set up a case. Some tests reboot with the
 * same PlatformId to see what a relaunch loads back.
 */
using System;
using System.IO;
using System.Linq;
using RennoTro;
using UnityEngine;
using Xunit;

public class QuestMailTests
{
	[Fact]
	public void DailyQuestFinishedInARunIsClaimedOnceAndItsBoosterMailed()
	{
		Account account = Boot("quest-daily");
		RunToTheEnd();
		EngineConsole.Run(new StringReader("tap Button_Quest\nwait 2\n"));
		// QuestRow's Single fails the test unless exactly one ListItemQuest is found, so the daily
		// tab must show only quest 101's row.
		Assert.Equal("1/1", QuestRow().sp_txt_QuestCount.text);
		// the weekly tab, filled while the daily one shows, holds the weekly quest
		StageQuest quests = UnityEngine.Object.FindObjectOfType<StageQuest>();
		Assert.Equal("Weekly score", quests.sp_obj_WeeklyQuestHolder.GetComponentsInChildren<ListItemQuest>(true).Single().sp_txt_QuestName.text);

		EngineConsole.Run(new StringReader("tap sp_btn_GetReward\nwait 1\n"));
		Assert.Equal("StageQuestGetReward", StageMgr.instance.CurStageOrPopup);
		Assert.Equal(1, PlayerData.instance.GetQuestData(101).IsTakeReward);
		Assert.Equal(300001, account.Mails.Single().g[0].i);

		// a second claim is refused and mails nothing more
		Assert.False(Claim(101));
		// Single on the server's list shows the refused second claim added no mail.
		Assert.Single(account.Mails);
	}

	[Fact]
	public void ServerRefusesAQuestShortOfItsGoal()
	{
		Account account = Boot("quest-short");
		long coin = PlayerData.instance.Coin;
		Assert.False(Claim(201));
		// Coin was read before the claim, so the quest's r flag staying 0, no mail and unchanged
		// coin show the refusal wrote nothing on either side.
		Assert.Equal(0, account.Quests.Find(q => q.q == 201).r);
		Assert.Empty(account.Mails);
		Assert.Equal(coin, PlayerData.instance.Coin);
	}

	[Fact]
	public void QuestRewardMailIsReceivedOneByOneThenAllAtOnceAndKeptAtTheNextLaunch()
	{
		Account account = Boot("quest-mail");
		RunToTheEnd();
		// The non-short-circuit & makes all three claims run even if one answers false or null,
		// and a null result makes the whole expression null, which fails Assert.True.
		Assert.True(Claim(101) & Claim(201) & Claim(301));
		Assert.Equal(3, account.Mails.Count);

		EngineConsole.Run(new StringReader("tap Button_Mail\nwait 2\ntap sp_btn_Collect\nwait 2\n"));
		// One sp_btn_Collect tap takes a single mail: three become two, both on the server and in
		// the list's rows.
		Assert.Equal(2, account.Mails.Count);
		Assert.Equal(2, MailRows());
		EngineConsole.Run(new StringReader("tap Button_Confirm\nwait 1\ntap sp_btn_CollectBtn\nwait 2\n"));
		Assert.Empty(account.Mails);
		Assert.Equal(0, MailRows());
		Assert.Equal(10, PlayerData.instance.GetUserMaterialInfo(12).Number);

		// Reset without keepData points RUNNER_DATA_PATH at a new folder, so the counts checked
		// after this boot come from the server account, not from local saves.
		TestEnv.Reset();
		TestEnv.BootToLobby(account.PlatformId);
		Assert.Equal(10, PlayerData.instance.GetUserMaterialInfo(12).Number);
		Assert.Equal(1, PlayerData.instance.GetUserConsumableInfo_Id(300001).Number);
		Assert.Equal(1, PlayerData.instance.GetUserConsumableInfo_Id(300002).Number);
	}

	[Fact]
	public void CollectingAllMailCountsTheMedalsOfEveryMail()
	{
		Account account = Boot("mail-medal");
		account.SendMail("GM", "coins", 1, 100);
		account.SendMail("GM", "medals", 11, 5);
		int medals = PlayerData.instance.rankingReward;

		EngineConsole.Run(new StringReader("tap Button_Mail\nwait 2\ntap sp_btn_CollectBtn\nwait 2\n"));
		Assert.Empty(account.Mails);
		// Of the two mails only item 11 carries medals, so rankingReward must rise by exactly its
		// 5.
		Assert.Equal(medals + 5, PlayerData.instance.rankingReward);
	}

	[Fact]
	public void CollectingAllCancelledAtTheDailyHeartCapLeavesEachMailAsItWas()
	{
		Account account = Boot("mail-cap");
		account.SendMail("GM", "coins", 1, 100);
		account.SendMail("GM", "coins", 1, 50);
		// One heart above MaxSocialpointDaily makes collecting all of them go over the daily cap.
		account.SendMail("GM", "hearts", 10, ConfigTableMgr.instance.GetConfigData("MaxSocialpointDaily") + 1);

		EngineConsole.Run(new StringReader("tap Button_Mail\nwait 2\ntap sp_btn_CollectBtn\nwait 1\ntap Button_Cancel\nwait 1\n"));
		Assert.Equal(3, account.Mails.Count);
		// Summing the coin gifts still listed on the client, 100 + 50 = 150, shows neither coin
		// mail was taken out by the cancelled collect.
		Assert.Equal(150, PlayerData.instance.GetMailList().Where(m => m.giftList[0].ItemId == 1).Sum(m => m.giftList[0].Number));
	}

	[Fact]
	public void AClaimedQuestsAchievementShowsInTheLobbyAfterTheNextLaunch()
	{
		Account account = Boot("quest-achievement");
		Assert.Equal("Achievements: none", ShowAchievements());
		// Quest 1's progress is raised to 100 on the server account before the claim.
		account.Quests.Find(q => q.q == 1).v = 100;
		Assert.True(Claim(1));

		// Reset(true) keeps the saved data folder, so this relaunch reads the same device data.
		TestEnv.Reset(true);
		TestEnv.BootToLobby(account.PlatformId);
		Assert.Equal("Achievements: ach_first_run 10", ShowAchievements());
	}

	// What the lobby's Button_Google shows.
	static string ShowAchievements()
	{
		StringWriter shown = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is captured only around the tap and restored before parsing; Single needs
		// exactly one line starting with Achievements.
		Console.SetOut(shown);
		EngineConsole.Run(new StringReader("tap Button_Google\n"));
		Console.SetOut(console);
		return shown.ToString().Split('\n').Single(l => l.StartsWith("Achievements")).Trim();
	}

	// A new player at the lobby, the attendance popup closed; the server's account of that player.
	static Account Boot(string name)
	{
		// The GUID suffix gives every test a new PlatformId, so the server, started once and
		// shared, never hands back an earlier test's account.
		string player = name + "-" + Guid.NewGuid().ToString("N");
		TestEnv.Reset();
		TestEnv.BootToLobby(player);
		EngineConsole.Run(new StringReader("tap Close\nwait 1\n"));
		return TestEnv.Server.Accounts.Find(a => a.PlatformId == player);
	}

	// A run from the lobby to its result and back, as the player starts and ends one.
	static void RunToTheEnd()
	{
		EngineConsole.Run(new StringReader("tap Button_Run\nwait 3\ntap Button_OK\ntap Button_AdventureRun\n"));
		TestEnv.RunUntil(() => StageMgr.instance.CurStageName == "StageResult", 90f);
		EngineConsole.Run(new StringReader("wait 3\n" + TestEnv.ResultOK + "wait 3\n"));
		Assert.Equal("StageLobby", StageMgr.instance.CurStageName);
	}

	static bool? Claim(int questId)
	{
		bool? result = null;
		// The quest's table Type is sent as text with its id; result stays null when no callback
		// comes within 2 seconds, so a missing answer also fails Assert.False.
		PlayerDataMgr.instance.CompleteQuest(QuestTableMgr.instance.GetQuestInfo(questId).Type.ToString(), questId, (p, success) => result = success);
		TestEnv.RunUntil(() => result != null, 2f);
		return result;
	}

	static ListItemQuest QuestRow()
	{
		return UnityEngine.Object.FindObjectsOfType<ListItemQuest>().Single();
	}

	static int MailRows()
	{
		return UnityEngine.Object.FindObjectsOfType<ListItemMail>().Length;
	}
}
