/*
 * Runs two or three accounts on one test server and switches the client between them with BootAs,
 * which resets and boots as the given account. Requests, friendships and social points are read
 * straight from the server's Account objects. Some setup, such as MakeFriends or SocialSent, is
 * written there before booting so the client fetches it. Tap sends each name as a console tap
 * followed by a one-second wait.
 */
using System;
using System.Linq;
using RennoTro;
using UnityEngine;
using Xunit;

// The friend screen as a player drives it from the lobby, with a second account on the same server.
public class FriendTests
{
	[Fact]
	public void RequestAcceptedThroughTheScreenLetsTheFriendsSendSocialPointsOncePerCoolDown()
	{
		Account a = NewAccount("friend-a"), b = NewAccount("friend-b");
		BootAs(b);
		Tap("Button_AddFriend", "Btn_RecommendedTab");
		// The row is found by the account it shows, so invoking its button's onClick picks this
		// row among the others.
		ListItemFriend row = UnityEngine.Object.FindObjectsOfType<ListItemFriend>().First(r => r.m_FriendsInfo != null && r.m_FriendsInfo.UserId == a.UserId);
		row.sp_btn_Request.onClick.Invoke();
		// The request must reach a's list on the server within two seconds.
		TestEnv.RunUntil(() => a.Requests.Contains(b.UserId), 2f);
		Assert.Contains(b.UserId, a.Requests);

		BootAs(a);
		Tap("Button_AddFriend", "Btn_RecommendedTab", "sp_btn_Accept", "Btn_FriendsTab");
		Assert.Contains(a.UserId, b.Friends);
		Assert.Contains(b.UserId, a.Friends);
		Assert.Equal(b.UserId, PlayerData.instance.GetAllFriendList().Single().UserId);

		int points = a.SocialPoint;
		Tap("sp_btn_Send");
		// One send adds SocialPointFromSending to the sender and turns the row's button off for
		// the cool-down.
		Assert.Equal(points + ConfigTableMgr.instance.GetConfigData("SocialPointFromSending"), a.SocialPoint);
		Assert.False(UnityEngine.Object.FindObjectOfType<ListItemFriend>().sp_btn_Send.interactable);
		// With no friend left to reach, send to all opens a basic popup and adds no points.
		Tap("Button_SendToAll");
		Assert.Equal("StageBasicPopup", StageMgr.instance.CurStageOrPopup);
		Assert.Equal(points + ConfigTableMgr.instance.GetConfigData("SocialPointFromSending"), a.SocialPoint);
	}

	[Fact]
	public void APlayerWhoAskedYouIsNeitherRecommendedNorAskedBackAndBecomesYourFriendOnce()
	{
		Account a = NewAccount("friend-once-a"), b = NewAccount("friend-once-b");
		BootAs(a);
		Tap("Button_AddFriend", "Btn_RecommendedTab");
		ListItemFriend row = UnityEngine.Object.FindObjectsOfType<ListItemFriend>().First(r => r.m_FriendsInfo != null && r.m_FriendsInfo.UserId == b.UserId);
		// b's request to a is put on the server after the screen has loaded, so a's request tap
		// meets a player who has already asked; no reverse request may be stored.
		a.Requests.Add(b.UserId);
		row.sp_btn_Request.onClick.Invoke();
		Tap("Btn_RecommendedTab");
		Assert.DoesNotContain(a.UserId, b.Requests);
		Assert.DoesNotContain(PlayerData.instance.GetRecommendFriendList(), f => f.UserId == b.UserId);

		Tap("sp_btn_Accept");
		// Accepting leaves exactly one entry on each side, not a duplicate.
		Assert.Equal(new[] { b.UserId }, a.Friends);
		Assert.Equal(new[] { a.UserId }, b.Friends);
	}

	[Fact]
	public void SendingToAllCountsTheFriendsReachedAndGivesTheSenderThePointsThePopupNames()
	{
		Account a = NewAccount("friend-all-a"), b = NewAccount("friend-all-b"), c = NewAccount("friend-all-c");
		MakeFriends(a, b);
		MakeFriends(a, c);
		// b was sent to just now and is still in cool-down, so send to all reaches only c, and the
		// popup reports one friend and one share of points.
		a.SocialSent[b.UserId] = DateTime.Now;
		BootAs(a);
		Tap("Button_AddFriend", "Btn_FriendsTab", "Button_SendToAll");
		int points = ConfigTableMgr.instance.GetConfigData("SocialPointFromSending");
		Assert.Equal(LocalizationMgr.GetMessage(50036, 1, points), ScreenTest.PopupText());
		Assert.Equal(points, a.SocialPoint);
		Assert.Equal(points, PlayerData.instance.m_SocialPoint);
		// The receiving friend gains nothing; only the sender is credited.
		Assert.Equal(0, c.SocialPoint);
	}

	[Fact]
	public void DeletingAFriendAfterTheConfirmationRemovesItOnBothSides()
	{
		Account a = NewAccount("friend-del-a"), b = NewAccount("friend-del-b");
		MakeFriends(a, b);
		BootAs(a);
		Tap("Button_AddFriend", "Btn_FriendsTab", "sp_btn_Delete");
		// Delete first opens a confirmation, and until OK the friendship is kept.
		Assert.Equal("StageBasicPopup", StageMgr.instance.CurStageOrPopup);
		Assert.Contains(b.UserId, a.Friends);

		Tap("Button_OK");
		Assert.DoesNotContain(b.UserId, a.Friends);
		Assert.DoesNotContain(a.UserId, b.Friends);
		Assert.Empty(PlayerData.instance.GetAllFriendList());
		// No active list row may still show a friend after the delete.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<ListItemFriend>(), r => r.gameObject.activeInHierarchy && r.m_FriendsInfo != null);
	}

	// A new account with its name shown to others, placed first on the server so that the other one finds it among its first recommendations.
	internal static Account NewAccount(string name)
	{
		Account account = ScreenTest.NewAccount(name, 0, 0);
		account.NickName = name;
		// The lock makes the remove and the insert at index 0 one step against other users of the
		// shared list.
		lock (TestEnv.Server.Accounts)
		{
			TestEnv.Server.Accounts.Remove(account);
			TestEnv.Server.Accounts.Insert(0, account);
		}
		return account;
	}

	internal static void MakeFriends(Account a, Account b)
	{
		a.Friends.Add(b.UserId);
		b.Friends.Add(a.UserId);
	}

	internal static void BootAs(Account account)
	{
		TestEnv.Reset();
		ScreenTest.Boot(account, "");
	}

	internal static void Tap(params string[] names)
	{
		// Each name becomes a tap and a one-second wait, in order.
		ScreenTest.Run(string.Concat(names.Select(n => "tap " + n + "\nwait 1\n")));
	}
}
