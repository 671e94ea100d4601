using System;
using System.IO;
using RennoTro;
using UnityEngine;
using Xunit;
using ZenvoMex;

public class NetworkTests
{
	[Fact]
	public void LoginFillsPlayerDataFromTheNewAccount()
	{
		Boot("net-login", 0);
		PlayerData pd = PlayerData.instance;
		Assert.True(pd.m_UserId > 0);
		Assert.Equal(GamePath.EnumServerType.Release, pd.ServerType);
		// a new account starts with the first free character, full stamina and the first attendance reward (100 coins)
		Assert.Equal(101, pd.GetCurCharacterID());
		Assert.Single(pd.GetUserCharacterList());
		Assert.Equal(ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina"), pd.Stamina);
		Assert.Equal(100, pd.Coin);
		Assert.Equal(0, pd.Cash);
	}

	[Fact]
	public void GachaDrawAddsTheDrawnItem()
	{
		Boot("net-gacha", (int)NetRepo.USER_TYPE.TESTER);
		GachaInfo gacha = GachaTableMgr.instance.GetGachaInfo(1);
		Assert.Equal(ItemTableMgr.ItemInfo_ItemType.Coin, gacha.PriceType);
		Assert.True(Send(r => PlayerDataMgr.instance.UpdateUserData(gacha.PriceApplyEventFactor, 0, PlayerData.instance.Stamina, r)));
		int treasures = PlayerData.instance.GetUserTreasureList().Count;

		Assert.True(Send(r => PlayerDataMgr.instance.Gacha(1, 1, r)));
		Assert.Equal(0, PlayerData.instance.Coin);
		// read as ListItemShop reads it: a treasure id in g, anything else in i
		CustomNetwork.ExtractGetItemInfo got = ((CustomNetwork.ExtractTreasureData)reply).getitemlist;
		if (got.g.Length > 0)
		{
			Assert.Equal(treasures + 1, PlayerData.instance.GetUserTreasureList().Count);
			Assert.Contains(PlayerData.instance.GetUserTreasureList(), t => t.ItemId == int.Parse(got.g));
		}
		else
			Assert.Equal(got.n, PlayerData.instance.GetUserMaterialInfo(int.Parse(got.i)).Number);
	}

	[Fact]
	public void GameErrorOpensTheErrorPopupAndChangesNothing()
	{
		Boot("net-poor", 0);
		CloseAttendance();
		Assert.False(Send(r => PlayerDataMgr.instance.BuyCharacter(102, (int)ItemTableMgr.ItemInfo_ItemType.Coin, r)));
		Assert.Null(reply);
		TestEnv.RunUntil(() => StageMgr.instance.CurStageOrPopup == "StageBasicPopup", 2f);
		Assert.Equal("StageBasicPopup", StageMgr.instance.CurStageOrPopup);
		Assert.Equal(100, PlayerData.instance.Coin);
		Assert.Null(PlayerData.instance.GetUserCharacterInfo(102));
	}

	[Fact]
	public void WrongSeqnumIsRefusedAndSendsThePlayerBackToLogin()
	{
		Boot("net-seq", 0);
		CloseAttendance();
		Assert.True(Send(r => PlayerDataMgr.instance.GetCashCoin(r)));
		ServerManager.instance.seqNum--;
		Assert.Null(Send(r => PlayerDataMgr.instance.GetCashCoin(r)));
		TestEnv.RunUntil(() => StageMgr.instance.CurStageOrPopup == "StageBasicPopup", 2f);
		Assert.Equal(GameDefine.PopupErrorTextSeqnum, PopupText());
		// OK loads ReLoginScene, which starts the game over from the splash
		EngineConsole.Run(new StringReader("tap Button_OK\nquit\n"));
		TestEnv.RunUntil(() => StageMgr.instance.CurStageOrPopup == "StageCI", 2f);
		Assert.Equal("StageCI", StageMgr.instance.CurStageOrPopup);
	}

	[Fact]
	public void ARequestIsStillAnsweredAfterAnEarlierCallbackThrew()
	{
		Boot("net-throw", 0);
		CloseAttendance();
		// The throw also skips the seqnum step that follows the callback, so the server is told not to check it here.
		ServerManager.instance.checkSeqNum = false;
		Assert.Null(Send(r => PlayerDataMgr.instance.GetCashCoin((p, success) => throw new InvalidOperationException())));
		Assert.True(Send(r => PlayerDataMgr.instance.GetCashCoin(r)));
	}

	[Fact]
	public void NonAsciiTextSurvivesTheEncryptedRoundTrip()
	{
		Boot("net-name", 0);
		const string name = "러너 & Finn";
		Assert.True(Send(r => PlayerDataMgr.instance.SetNickName(name, 0, r)));
		Assert.Equal(name, ((CustomNetwork.ChangeNickNameData)reply).nickname);
		Assert.Equal(name, PlayerData.instance.m_NickName);
	}

	[Fact]
	public void StorePurchasesGrantNothing()
	{
		Boot("net-iap", 0);
		CloseAttendance();
		IAP_Helper iap = NativeHelperContainer.iapHelper;
		Assert.True(iap.initialized);

		// unpaid: the game shows its purchase-failed popup
		iap.PurchaseProduct("1");
		TestEnv.RunUntil(() => StageMgr.instance.CurStageOrPopup == "StageBasicPopup" && PopupText() != "", 2f);
		Assert.Equal(LocalizationMgr.GetMessage(-303), PopupText());
		EngineConsole.Run(new StringReader("tap Button_OK\nquit\n"));

		// paid: the receipt fails validation and is not sent
		UnityEngine.Purchasing.StandinStore.CompleteNextPurchase("1");
		iap.PurchaseProduct("1");
		TestEnv.RunUntil(() => false, 0.5f);
		Assert.Equal("StageLobby", StageMgr.instance.CurStageOrPopup);

		// sent without validation (the passBuy path): the server refuses it and the game shows the error
		InAppPurchaseTableMgr.IAPPayLoad payload = new InAppPurchaseTableMgr.IAPPayLoad { orderId = "test1", productId = "diamond_100", purchaseToken = "t" };
		iap.SendBuyPurchaseItem(payload, "t", "", "{}", "t", 1);
		TestEnv.RunUntil(() => StageMgr.instance.CurStageOrPopup == "StageBasicPopup", 2f);
		Assert.Equal("StageBasicPopup", StageMgr.instance.CurStageOrPopup);
		Assert.True(Send(r => PlayerDataMgr.instance.GetCashCoin(r)));
		Assert.Equal(0, PlayerData.instance.Cash);
	}

	static HttpNetwork.Packet reply;

	// Sends one request through the game's own call and steps frames until it answers; null when it never calls back.
	static bool? Send(Action<AbstractPlayerDataStream.OnResult> call)
	{
		bool? result = null;
		reply = null;
		call((p, success) =>
		{
			reply = p;
			result = success;
		});
		TestEnv.RunUntil(() => result != null, 1f);
		return result;
	}

	static void CloseAttendance()
	{
		EngineConsole.Run(new StringReader("tap Close\nquit\n"));
		TestEnv.RunUntil(() => StageMgr.instance.CurStageOrPopup == "StageLobby", 2f);
	}

	static string PopupText()
	{
		return StageMgr.instance.GetStageObj("StageBasicPopup").transform.Find("sp_txt_text").GetComponent<UnityEngine.UI.Text>().text;
	}

	// Starts the game as the player does, as a new account of the given usercode, and passes the age gate to the lobby.
	static void Boot(string playerId, int userCode)
	{
		TestEnv.Reset();
		TestEnv.StartServer();
		playerId += "-" + Guid.NewGuid().ToString("N");
		TestEnv.Server.Accounts.Add(new Account(TestEnv.Server.Tables, TestEnv.Server.NewUserId()) { PlatformId = playerId, UserCode = userCode });
		TestEnv.BootToLobby(playerId);
	}
}
