using System.Linq;
using RennoTro;
using Xunit;
using static ScreenTest;

// The shop's medal tab and the boxes opened after a run, as a player reaches them; the server's account shows what each job did.
public class ShopTests
{
	[Fact]
	public void MedalItemIsBoughtWithMedalsAndRefusedWhenTheyAreTooFew()
	{
		Account account = NewAccount("medal", 0, 10);
		account.Medal = 15;
		Boot(account, "tap Button_Shop\nwait 2\ntap Btn_MedalTab\nwait 3");
		StageShop shop = UnityEngine.Object.FindObjectOfType<StageShop>();
		ListItemMedalShop item = shop.sp_obj_medalHolder.GetComponentInChildren<ListItemMedalShop>();
		Assert.Equal("Mystic material", item.sp_txt_ShopItemName.text);
		Assert.NotEqual("", shop.sp_txt_RemainmTimeDigit.text);

		Run("tap sp_obj_DrawItem\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(5, account.Medal);
		Assert.Equal(5, account.Materials.Single(m => m.i == 12).n);
		Assert.Equal("5", shop.sp_txt_SocialpointDigit.text);
		Assert.True(item.sp_obj_SoldOut_Shop.activeSelf);

		Run("tap Button_Refresh\nwait 1\ntap Button_OK\nwait 2\ntap sp_obj_DrawItem\nwait 1");
		Assert.Equal(0, account.Cash);
		Assert.Equal(LocalizationMgr.GetMessage(50044, ItemTableMgr.instance.GetItemData(11).Name), PopupText());
		Assert.Equal(5, account.Medal);
	}

	[Fact]
	public void MysteryBoxOfARunOpensAfterItsResultWithWhatTheServerGranted()
	{
		Account account = NewAccount("box", 0, 0);
		account.Level = TestEnv.Server.Tables.Config("MaxPlayerLevel");
		Boot(account, "tap Button_Run\nwait 3\ntap Button_OK\ntap Button_AdventureRun");
		TestEnv.RunUntil(() => StageMgr.instance.CurStageName == "StageInGame", 20f);
		OngoingGameDataMgr.instance.GainItem(200014, 1);
		TestEnv.RunUntil(() => StageMgr.instance.CurStageName == "StageResult", 90f);
		long coin = account.Coin + OngoingGameDataMgr.instance.GetOnGoingGameData().Coin, cash = account.Cash;

		Run("wait 5\ntap Button_OK\nwait 6");
		Assert.Equal("StagePopupResultBoxOpen", StageMgr.instance.CurPopupName);
		ListItemResultRewardItem reward = UnityEngine.Object.FindObjectsOfType<ListItemResultRewardItem>().Single();
		string expected = account.Cash > cash ? LocalizationMgr.GetMessage(11108, ItemTableMgr.instance.GetItemData(2).Name, account.Cash - cash) : LocalizationMgr.GetMessage(11108, ItemTableMgr.instance.GetItemData(1).Name, account.Coin - coin);
		Assert.Equal(expected, reward.sp_txt_ItemNameAndCount01.text);
		Assert.True(account.Cash == cash || account.Coin == coin);

		Run("tap sp_btn_ConfirmBtn\nwait 3");
		Assert.Equal("StageLobby", StageMgr.instance.CurStageName);
		Assert.Equal(account.Cash, PlayerData.instance.Cash);
		Assert.Equal(account.Coin, PlayerData.instance.Coin);
	}
}
