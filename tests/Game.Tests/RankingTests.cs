/*
 * Makes two accounts friends on the in-process server and seeds their scores there. It then boots
 * as the first account and checks the run lobby's friend ranking and the ranking reward flow. The
 * first account earns its own score by playing a run, while the friend's scores are written
 * straight to the server.
 */
using System;
using System.Linq;
using RennoTro;
using UnityEngine;
using Xunit;

// The run lobby's rankings and the ranking reward screen as a player reaches them, with a friend on the same server.
public class RankingTests
{
	[Fact]
	public void FriendRankingListsBothFriendsWithTheirRunsBestScores()
	{
		Account a = FriendTests.NewAccount("rank-a"), b = FriendTests.NewAccount("rank-b");
		FriendTests.MakeFriends(a, b);
		// `b` never plays; this row is its only score.
		b.Scores.Add(new Account.Score { Episode = 1, Value = 4321, Time = DateTime.Now });
		FriendTests.BootAs(a);
		ScreenTest.Run("tap Button_Run\nwait 3\ntap Button_OK\ntap Button_AdventureRun");
		TestEnv.RunUntil(() => StageMgr.instance.CurStageName == "StageResult", 90f);
		ScreenTest.Run("wait 5\n" + TestEnv.ResultOK + "wait 3");
		Assert.Equal("StageLobby", StageMgr.instance.CurStageName);
		// `Single` requires exactly one score from the one run.
		long best = a.Scores.Single().Value;

		// Clearing episode 1 moves the player on to episode 2: episode 1's run lobby is chosen on the map.
		FriendTests.Tap("Button_Confirm", "Button_Close", "Button_Episode", "Image_ListItemEpisode");
		FriendTests.Tap("FriendRankingTab");
		StageAdventureRunLobby lobby = StageAdventureRunLobby.Instance;
		ListItemRanking[] rows = lobby.sp_obj_FriendRankingHolder.GetComponentsInChildren<ListItemRanking>();
		// Sorting the names makes the check independent of the row order.
		Assert.Equal(new[] { "rank-a", "rank-b" }, rows.Select(r => r.sp_txt_NickName.text).OrderBy(n => n));
		// `#,##0` adds thousands separators, e.g. 4321 becomes "4,321".
		Assert.Equal(best.ToString("#,##0"), rows.Single(r => r.sp_txt_NickName.text == "rank-a").sp_txt_Score.text);
		Assert.Equal("4,321", rows.Single(r => r.sp_txt_NickName.text == "rank-b").sp_txt_Score.text);
		// With the friend tab chosen, the total ranking stays hidden.
		Assert.False(lobby.sp_obj_TotalRankingHolder.activeInHierarchy);
	}

	[Fact]
	public void YesterdaysRankRewardIsCollectedOnceIntoTheMailbox()
	{
		Account a = FriendTests.NewAccount("reward-a"), b = FriendTests.NewAccount("reward-b");
		FriendTests.MakeFriends(a, b);
		// Noon yesterday keeps both scores well inside the previous day. `a`'s 900 beats `b`'s
		// 800.
		DateTime yesterday = DateTime.Today.AddDays(-1).AddHours(12);
		a.Scores.Add(new Account.Score { Episode = 1, Value = 900, Time = yesterday });
		b.Scores.Add(new Account.Score { Episode = 1, Value = 800, Time = yesterday });
		FriendTests.BootAs(a);
		OpenRunLobby();
		// The exclamation mark shows that a reward is waiting.
		Assert.True(StageAdventureRunLobby.Instance.sp_obj_ExclamMark.activeSelf);

		FriendTests.Tap("sp_obj_RewardBtn", "Button_CollectReward");
		Assert.Equal("StagePopupRankingReward", StageMgr.instance.CurStageOrPopup);
		int mails = a.Mails.Count;
		// The reward of 1000 of item 1 is already in the mailbox when the popup opens.
		Assert.Contains(a.Mails.SelectMany(m => m.g), g => g.i == 1 && g.n == 1000);
		Assert.Equal("1,000", UnityEngine.Object.FindObjectOfType<StagePopupRankingReward>().sp_txt_RewardCount1.text);

		// Two `Button_CollectReward` objects are active here; `TapTop` taps the popup's one.
		ScreenTest.TapTop("Button_CollectReward");
		ScreenTest.Run("wait 2");
		Assert.Equal("StageMail", StageMgr.instance.CurStageOrPopup);
		ScreenTest.Run("key Escape\nwait 2");
		// Collecting a second time shows the ranking basic popup instead, and no mail is added.
		FriendTests.Tap("sp_obj_RewardBtn", "Button_CollectReward");
		Assert.Equal("StageRankingBasicPopUp", StageMgr.instance.CurStageOrPopup);
		Assert.Equal(mails, a.Mails.Count);
	}

	// The run lobby opens with the notice of the ranking's refresh, which a player closes.
	static void OpenRunLobby()
	{
		FriendTests.Tap("Button_Run", "Button_OK");
	}
}
