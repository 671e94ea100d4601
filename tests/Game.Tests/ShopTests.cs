/*
 * Checks the shop's medal and draw tabs and the mystery boxes opened after a run, reached by
 * console scripts from the lobby. The server's account records what each purchase spent and
 * granted. Each test compares that record with the screen text and the client's `PlayerData`.
 */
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
		// The account starts with 10 cash and 15 medals.
		Account account = NewAccount("medal", 0, 10);
		account.Medal = 15;
		Boot(account, "tap Button_Shop\nwait 2\ntap Btn_MedalTab\nwait 3");
		StageShop shop = UnityEngine.Object.FindObjectOfType<StageShop>();
		ListItemMedalShop item = shop.sp_obj_medalHolder.GetComponentInChildren<ListItemMedalShop>();
		Assert.Equal("Mystic material", item.sp_txt_ShopItemName.text);
		Assert.NotEqual("", shop.sp_txt_RemainmTimeDigit.text);

		// The purchase takes 15 medals down to 5 and grants 5 of material 12.
		Run("tap sp_obj_DrawItem\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(5, account.Medal);
		Assert.Equal(5, account.Materials.Single(m => m.i == 12).n);
		Assert.Equal("5", shop.sp_txt_SocialpointDigit.text);
		Assert.True(item.sp_obj_SoldOut_Shop.activeSelf);

		// The refresh spends all 10 cash. The second draw, with 5 medals, is refused with message
		// 50044 built from item 11's name, and the medals stay at 5.
		Run("tap Button_Refresh\nwait 1\ntap Button_OK\nwait 2\ntap sp_obj_DrawItem\nwait 1");
		Assert.Equal(0, account.Cash);
		Assert.Equal(LocalizationMgr.GetMessage(50044, ItemTableMgr.instance.GetItemData(11).Name), PopupText());
		Assert.Equal(5, account.Medal);
	}

	[Fact]
	public void BackKeyOnADrawsResultClosesOnlyTheResult()
	{
		// The draw tab's fourth box, the rare box, always gives a treasure: no character or buddy overlay on its result.
		Account account = NewAccount("draw-back", 0, 30);
		// The fourth box costs all 30 cash.
		Boot(account, "tap Button_Shop\nwait 2\ntap Btn_DrawTab\nwait 2\ntap sp_btn_ItemBuy#4\nwait 1\ntap Button_OK\nwait 2");
		Assert.Equal(0, account.Cash);
		Assert.Equal("StageGachaAndUnLockResult", StageMgr.instance.CurPopupName);

		// `Escape` returns to the shop rather than the lobby.
		Run("key Escape\nwait 1");
		Assert.Equal("StageShop", StageMgr.instance.CurPopupName);
	}

	[Fact]
	public void MysteryBoxesOfARunOpenAfterItsResultWithWhatTheServerGranted()
	{
		Account account = NewAccount("box", 0, 0);
		Boot(account, "tap Button_Run\nwait 3\ntap Button_OK\ntap Button_AdventureRun");
		// The run may take up to 150 s to reach its result.
		TestEnv.RunUntil(() => StageMgr.instance.CurStageName == "StageResult", 150f);
		Assert.True(OngoingGameDataMgr.instance.GetMysteryBoxCount() > 0);
		long cash = account.Cash;

		Run("wait 5\ntap Button_OK\nwait 6");
		Assert.Equal("StagePopupResultBoxOpen", StageMgr.instance.CurPopupName);
		string[] shown = UnityEngine.Object.FindObjectsOfType<ListItemResultRewardItem>().Select(r => r.sp_txt_ItemNameAndCount01.text).OrderBy(t => t).ToArray();
		// Each pair is an item id and how much the account gained: the count of item 150101, and
		// cash gained since before opening. Only positive gains are expected on screen, each
		// formatted with message 11108. Both lists are sorted so order does not matter.
		long[][] gains = { new[] { 150101, account.Has(150101) }, new[] { 2, account.Cash - cash } };
		string[] granted = gains.Where(g => g[1] > 0).Select(g => LocalizationMgr.GetMessage(11108, ItemTableMgr.instance.GetItemData((int)g[0]).Name, g[1])).OrderBy(t => t).ToArray();
		Assert.NotEmpty(shown);
		Assert.Equal(granted, shown);

		Run("tap sp_btn_ConfirmBtn\nwait 3");
		Assert.Equal("StageLobby", StageMgr.instance.CurStageName);
		Assert.Equal(account.Cash, PlayerData.instance.Cash);
		// The client may split the item over several entries, so their counts are summed.
		Assert.Equal(account.Has(150101), PlayerData.instance.GetUserMaterialList().Where(m => m.ItemId == 150101).Sum(m => m.Number));
	}
}
